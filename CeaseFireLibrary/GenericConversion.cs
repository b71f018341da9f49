using System;
using System.Globalization;

namespace CeaseFireLibrary
{
    public static class GenericConversion
    {
        /// <summary>
        /// Guid.Empty when the text is no Guid.
        /// </summary>
        public static Guid ConvertToGUID(string value)
        {
            Guid result;
            return Guid.TryParse(value, out result) ? result : Guid.Empty;
        }

        /// <summary>
        /// 0 when the text is no whole number.
        /// </summary>
        public static int ConvertToInt32(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }

        /// <summary>
        /// Reads a dd/MM/yyyy date; DateTime.MinValue when the text is no such date.
        /// </summary>
        public static DateTime ConvertToDateTime(string value)
        {
            DateTime result;
            return DateTime.TryParseExact((value ?? string.Empty).Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
        }

        /// <summary>
        /// An empty string for null and DBNull.
        /// </summary>
        public static string ConvertToString(object value)
        {
            return (value == null || value == DBNull.Value) ? string.Empty : value.ToString();
        }
    }
}
