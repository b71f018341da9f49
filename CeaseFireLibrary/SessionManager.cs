/*
 * Typed properties over HttpContext.Current.Session, so they work only during a request that has
 * session state. A missing key never throws: CompanyName gives an empty string, the IDs give
 * Guid.Empty and IsHeadOffice gives false.
 */
using System;
using System.Web;

namespace CeaseFireLibrary
{
    /// <summary>
    /// The signed-in user's company, office and employee, kept in the ASP.NET session.
    /// </summary>
    public static class SessionManager
    {
        private static object Get(string key)
        {
            return HttpContext.Current.Session[key];
        }

        private static void Set(string key, object value)
        {
            HttpContext.Current.Session[key] = value;
        }

        public static string CompanyName
        {
            get { return GenericConversion.ConvertToString(Get("CompanyName")); }
            set { Set("CompanyName", value); }
        }

        public static Guid OfficeID
        {
            // The Guid is read back through its string form, so a stored value that is not a Guid
            // also gives Guid.Empty.
            get { return GenericConversion.ConvertToGUID(GenericConversion.ConvertToString(Get("OfficeID"))); }
            set { Set("OfficeID", value); }
        }

        public static bool IsHeadOffice
        {
            // as bool? gives null for a missing or non-bool value, and null == true is false.
            get { return Get("IsHeadOffice") as bool? == true; }
            set { Set("IsHeadOffice", value); }
        }

        public static Guid EmployeeID
        {
            get { return GenericConversion.ConvertToGUID(GenericConversion.ConvertToString(Get("EmployeeID"))); }
            set { Set("EmployeeID", value); }
        }
    }
}
