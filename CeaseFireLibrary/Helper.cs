using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;

namespace CeaseFireLibrary
{
    public static class Helper
    {
        private static DataRow GetMenuRow(string parentMenuName)
        {
            DataSet ds = DataAccess.GetDataSet("SELECT m.\"MenuName\", p.\"MenuName\" AS \"ParentMenuName\" FROM \"MenuMaster\" m JOIN \"MenuMaster\" p ON p.\"MenuID\" = m.\"ParentMenuID\" WHERE lower(m.\"PageName\") = lower(@page) AND p.\"MenuName\" = @parent",
                "page", VirtualPathUtility.GetFileName(HttpContext.Current.Request.AppRelativeCurrentExecutionFilePath), "parent", parentMenuName);
            return ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0] : null;
        }

        /// <summary>
        /// The menu name of the current page under the given parent menu; "" when there is none.
        /// </summary>
        public static string GetMenuName(string parentMenuName)
        {
            DataRow row = GetMenuRow(parentMenuName);
            return row == null ? string.Empty : row["MenuName"].ToString();
        }

        /// <summary>
        /// "PARENT > MENU" for the current page under the given parent menu; "" when there is none.
        /// </summary>
        public static string GetMenuNameWithParentMenuName(string parentMenuName)
        {
            DataRow row = GetMenuRow(parentMenuName);
            return row == null ? string.Empty : row["ParentMenuName"] + " > " + row["MenuName"];
        }

        /// <summary>
        /// The code in a "CODE - NAME" text, trimmed; the whole text when it has no " - ".
        /// </summary>
        public static string GetCode(string text)
        {
            text = text ?? string.Empty;
            int index = text.IndexOf(" - ", StringComparison.Ordinal);
            return (index < 0 ? text : text.Substring(0, index)).Trim();
        }

        public static bool ValidateEmail(string email)
        {
            return Regex.IsMatch(email ?? string.Empty, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// A mobile number has 10 digits; an empty one passes unless it is required.
        /// </summary>
        public static bool ValidateMobleNo(string mobileNo, bool isRequired)
        {
            if (string.IsNullOrEmpty(mobileNo))
            {
                return !isRequired;
            }
            return Regex.IsMatch(mobileNo, @"^\d{10}$");
        }

        /// <summary>
        /// Both dates are valid and the first is not after the second.
        /// </summary>
        public static bool ValidateFromDateAndTodate(string fromDate, string toDate)
        {
            DateTime from = GenericConversion.ConvertToDateTime(fromDate);
            DateTime to = GenericConversion.ConvertToDateTime(toDate);
            return from != DateTime.MinValue && to != DateTime.MinValue && from <= to;
        }

        /// <summary>
        /// A valid date that is not after today.
        /// </summary>
        public static bool ValidateDateByCurrentDate(string date)
        {
            DateTime value = GenericConversion.ConvertToDateTime(date);
            return value != DateTime.MinValue && value <= DateTime.Now.Date;
        }

        public static void DeleteColumn(DataTable dt, string columnName)
        {
            if (dt.Columns.Contains(columnName))
            {
                dt.Columns.Remove(columnName);
            }
        }
    }
}
