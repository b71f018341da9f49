/*
 * Builds an HTML table from a DataTable and sends it as the whole response with an Excel content
 * type, so the browser downloads it as an .xls file. The header row is the column names. Each cell
 * goes through ConvertToString, so null and DBNull become empty cells, and all text is
 * HTML-encoded.
 */
using System.Data;
using System.Text;
using System.Web;

namespace CeaseFireLibrary
{
    public static class ExportToExcel
    {
        /// <summary>
        /// Sends the table as an .xls download named after fileName, with the title above it when
        /// one is given.
        /// </summary>
        public static void ConvertDtToExcel(DataTable dt, string fileName, string title)
        {
            StringBuilder html = new StringBuilder();
            if (!string.IsNullOrEmpty(title))
            {
                html.Append("<h3>").Append(HttpUtility.HtmlEncode(title)).Append("</h3>");
            }
            html.Append("<table border=\"1\"><tr>");
            foreach (DataColumn column in dt.Columns)
            {
                html.Append("<th>").Append(HttpUtility.HtmlEncode(column.ColumnName)).Append("</th>");
            }
            html.Append("</tr>");
            foreach (DataRow row in dt.Rows)
            {
                html.Append("<tr>");
                foreach (object value in row.ItemArray)
                {
                    html.Append("<td>").Append(HttpUtility.HtmlEncode(GenericConversion.ConvertToString(value))).Append("</td>");
                }
                html.Append("</tr>");
            }
            html.Append("</table>");

            // Clear drops any page output already buffered. After the Flush, SuppressContent stops
            // further page output, and CompleteRequest skips ahead to the end of the request, so
            // only the table reaches the client.
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xls");
            response.Write(html.ToString());
            response.Flush();
            response.SuppressContent = true;
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }
    }
}
