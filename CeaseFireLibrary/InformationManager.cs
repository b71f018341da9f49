/*
 * Builds the SQL for the pages' lists and records and runs it through DataAccess, returning
 * DataSets whose display columns already carry their captions. The Stage and Employee fragments
 * and ShowDate are spliced into several queries, so any query that uses them must alias the stage
 * master as m and the employee master as e. Office scoping follows one pattern: a boolean head
 * office parameter is ORed with an office ID match, so the head office sees every office's rows.
 * ID columns without spaces come back alongside the display columns.
 */
using System;
using System.Data;

namespace CeaseFireLibrary
{
    /// <summary>
    /// The lists and records that the pages show. Display columns are named with spaces, dates are
    /// shown as dd/MM/yyyy and people and stages as "CODE - NAME".
    /// </summary>
    public static class InformationManager
    {
        /// <summary>
        /// PostgreSQL's || yields null when either part is null, so rows where the LEFT JOINed
        /// stage is missing show a null Stage.
        /// </summary>
        private const string Stage = "m.\"StageCode\" || ' - ' || m.\"StageDescription\"";
        private const string Employee = "e.\"EmployeeCode\" || ' - ' || e.\"EmployeeName\"";

        /// <summary>
        /// This formats the date in SQL, so the column comes back as text. For example, the 5th of
        /// March becomes 05/03 followed by the four-digit year, which ConvertToDateTime reads back
        /// with its dd/MM/yyyy pattern.
        /// </summary>
        private static string ShowDate(string column)
        {
            return "to_char(" + column + ", 'DD/MM/YYYY')";
        }

        /// <summary>
        /// The record whose column holds the value; null when there is none.
        /// </summary>
        public static DataRow GetDataRow(string tableName, string columnName, string value)
        {
            // The column is cast to text so that one string parameter can match a column of any
            // type, for example a Guid given in its string form. Table and column names are
            // quoted, so their case must match the database exactly.
            DataSet ds = DataAccess.GetDataSet("SELECT * FROM \"" + tableName + "\" WHERE \"" + columnName + "\"::text = @value", "value", value);
            return ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0] : null;
        }

        public static DataSet GetEmployeeWiseOfficeEmailAndMobileNo(string employeeCode)
        {
            // The code match ignores case, so e004 and E004 find the same employee. An unknown
            // code gives an empty table rather than null.
            return DataAccess.GetDataSet("SELECT \"EmailID\" AS \"Email ID\", \"Mobile\" FROM \"EmployeeMaster\" WHERE upper(\"EmployeeCode\") = upper(@code)", "code", employeeCode);
        }

        public static DataSet GetProjectStagesMaster()
        {
            // The owner is inner joined, so a stage whose owner has no employee record is left
            // out. Each flag becomes YES or NO text, and a null flag falls to the ELSE and shows
            // NO.
            return DataAccess.GetDataSet("SELECT m.\"StageCode\" AS \"Stage Code\", m.\"ProjectStagesID\", m.\"StageDescription\" AS \"Stage Description\","
                + " CASE WHEN m.\"IsImageRequired\" THEN 'YES' ELSE 'NO' END AS \"Image Required\", CASE WHEN m.\"IsVideoRequired\" THEN 'YES' ELSE 'NO' END AS \"Video Required\","
                + " " + Employee + " AS \"Stage Owner\", m.\"EmailID\" AS \"Email ID\", m.\"Mobile\", CASE WHEN m.\"IsActive\" THEN 'YES' ELSE 'NO' END AS \"Active\""
                + " FROM \"PMS_ProjectStagesMaster\" m JOIN \"EmployeeMaster\" e ON e.\"EmployeeID\" = m.\"StageOwner\" ORDER BY m.\"StageCode\"");
        }

        public static DataSet GetPMSJobOrderDetail(Guid jobOrderID)
        {
            return DataAccess.GetDataSet("SELECT \"OrderCode\" AS \"Order Code\", \"OrderName\" AS \"Order Name\", \"Address\" FROM \"JobOrderMaster\" WHERE \"JobOrderID\" = @id", "id", jobOrderID);
        }

        /// <summary>
        /// The office's job orders; the head office gets every office's.
        /// </summary>
        public static DataSet GetJobOrderMaster(Guid officeID, bool isHeadOffice)
        {
            // When @head is true the WHERE holds for every row and the office filter has no
            // effect. Otherwise only that office's orders come back.
            return DataAccess.GetDataSet("SELECT j.\"OrderCode\" AS \"Order Code\", j.\"JobOrderID\", j.\"OrderName\" AS \"Order Name\", j.\"Address\", o.\"OfficeName\" AS \"Office\""
                + " FROM \"JobOrderMaster\" j JOIN \"OfficeMaster\" o ON o.\"OfficeID\" = j.\"OfficeID\" WHERE @head OR j.\"OfficeID\" = @office ORDER BY j.\"OrderCode\"",
                "head", isHeadOffice, "office", officeID);
        }

        /// <summary>
        /// Table 0: the order's project with its stages. Table 1: the members of the given stage of
        /// that project.
        /// </summary>
        public static DataSet GetProjectStageWiseMemberData(Guid officeID, bool isHeadOffice, string orderCode, string stageCode)
        {
            // Both statements share these fragments, so the member list is limited to the same
            // order code and the same office scope as the project list.
            const string order = " JOIN \"JobOrderMaster\" j ON j.\"JobOrderID\" = p.\"JobOrderID\" ";
            const string where = " upper(j.\"OrderCode\") = upper(@order) AND (@head OR j.\"OfficeID\" = @office)";
            // The two statements are separated by a semicolon and fill tables 0 and 1 of one
            // DataSet, sharing the named parameters. The first LEFT JOINs the stages, so a project
            // without stages still gives one row with empty stage columns. Ascending ORDER BY
            // Sequence puts nulls last. The second uses inner joins, so only stages that have team
            // members appear.
            return DataAccess.GetDataSet("SELECT p.\"ProjectCreationSummaryID\", p.\"ProjectName\" AS \"Project Name\", " + Stage + " AS \"Stage\", s.\"Sequence\", s.\"DependentOn\" AS \"Dependent On\","
                + " " + ShowDate("s.\"ProjectStageStartDate\"") + " AS \"Start Date\", " + ShowDate("s.\"ProjectStageEndDate\"") + " AS \"End Date\", s.\"ProjectStageTotalDays\" AS \"Total Days\""
                + " FROM \"PMS_ProjectSummary\" p" + order + "LEFT JOIN \"PMS_ProjectStageSummary\" s ON s.\"ProjectCreationSummaryID\" = p.\"ProjectCreationSummaryID\""
                + " LEFT JOIN \"PMS_ProjectStagesMaster\" m ON m.\"ProjectStagesID\" = s.\"ProjectStageID\" WHERE" + where + " ORDER BY s.\"Sequence\";"
                + " SELECT s.\"ProjectStageSummaryID\", " + Employee + " AS \"Member Name\", t.\"EmailID\" AS \"Email ID\", t.\"Phone\""
                + " FROM \"PMS_ProjectStageSummary\" s JOIN \"PMS_ProjectSummary\" p ON p.\"ProjectCreationSummaryID\" = s.\"ProjectCreationSummaryID\"" + order
                + "JOIN \"PMS_ProjectStagesMaster\" m ON m.\"ProjectStagesID\" = s.\"ProjectStageID\" JOIN \"PMS_ProjectStageTeamDetail\" t ON t.\"ProjectStageSummaryID\" = s.\"ProjectStageSummaryID\""
                + " JOIN \"EmployeeMaster\" e ON e.\"EmployeeID\" = t.\"MemberName\" WHERE" + where + " AND upper(m.\"StageCode\") = upper(@stage) ORDER BY e.\"EmployeeCode\"",
                "order", orderCode, "head", isHeadOffice, "office", officeID, "stage", stageCode);
        }

        /// <summary>
        /// The open projects of the office's job orders that the employee owns or works on.
        /// </summary>
        public static DataSet GetPMSProjectUpdation(Guid officeID, Guid employeeID)
        {
            // This returns only open projects of job orders in the given office; there is no head
            // office override here. A project is included when the employee is its owner or,
            // through the EXISTS, a team member of any of its stages. EXISTS keeps each project to
            // one row however many stages name the employee.
            return DataAccess.GetDataSet("SELECT p.\"ProjectCreationSummaryID\", p.\"ProjectOwner\" AS \"ProjectOwnerID\", j.\"OrderCode\" AS \"Order Code\", j.\"OrderName\" AS \"Customer Name\","
                + " p.\"ProjectName\" AS \"Project Name\", " + Employee + " AS \"Project Owner\", " + ShowDate("p.\"StartDate\"") + " AS \"Start Date\", " + ShowDate("p.\"EndDate\"") + " AS \"End Date\","
                + " p.\"TotalDays\" AS \"Total Days\", p.\"Remarks\" FROM \"PMS_ProjectSummary\" p JOIN \"JobOrderMaster\" j ON j.\"JobOrderID\" = p.\"JobOrderID\""
                + " JOIN \"EmployeeMaster\" e ON e.\"EmployeeID\" = p.\"ProjectOwner\" WHERE NOT p.\"IsClosed\" AND j.\"OfficeID\" = @office AND (p.\"ProjectOwner\" = @employee"
                + " OR EXISTS (SELECT 1 FROM \"PMS_ProjectStageSummary\" s JOIN \"PMS_ProjectStageTeamDetail\" t ON t.\"ProjectStageSummaryID\" = s.\"ProjectStageSummaryID\""
                + " WHERE s.\"ProjectCreationSummaryID\" = p.\"ProjectCreationSummaryID\" AND t.\"MemberName\" = @employee)) ORDER BY j.\"OrderCode\"",
                "office", officeID, "employee", employeeID);
        }

        /// <summary>
        /// This is the FROM clause shared by the two stage queries below. It is followed by their
        /// team or update join and then by OfProject, which uses aliases s and j from here.
        /// </summary>
        private const string ProjectStages = " FROM \"PMS_ProjectStageSummary\" s JOIN \"PMS_ProjectSummary\" p ON p.\"ProjectCreationSummaryID\" = s.\"ProjectCreationSummaryID\""
            + " JOIN \"JobOrderMaster\" j ON j.\"JobOrderID\" = p.\"JobOrderID\" JOIN \"PMS_ProjectStagesMaster\" m ON m.\"ProjectStagesID\" = s.\"ProjectStageID\"";
        private const string OfProject = " WHERE s.\"ProjectCreationSummaryID\" = @id AND (@head OR j.\"OfficeID\" = @office)";

        /// <summary>
        /// One row per member of each stage of the project, with the stage's last status.
        /// </summary>
        public static DataSet GetPMSProjectStageDataForUpdate(Guid officeID, bool isHeadOffice, Guid employeeID, Guid projectCreationSummaryID)
        {
            // The team detail join yields one row per stage and member pair, and a stage with no
            // members is left out. coalesce makes a missing last status empty text instead of
            // null.
            return DataAccess.GetDataSet("SELECT s.\"ProjectStageSummaryID\", " + Stage + " AS \"Stage\", s.\"Sequence\", " + ShowDate("s.\"ProjectStageStartDate\"") + " AS \"Start Date\","
                + " " + ShowDate("s.\"ProjectStageEndDate\"") + " AS \"End Date\", " + Employee + " AS \"Member Name\", t.\"MemberName\" AS \"MemberNameID\","
                + " coalesce(s.\"LastStatus\", '') AS \"Status\", " + ShowDate("s.\"LastStatusDate\"") + " AS \"Status Date\", s.\"LastRemarks\" AS \"Remarks\"" + ProjectStages
                + " JOIN \"PMS_ProjectStageTeamDetail\" t ON t.\"ProjectStageSummaryID\" = s.\"ProjectStageSummaryID\" JOIN \"EmployeeMaster\" e ON e.\"EmployeeID\" = t.\"MemberName\""
                + OfProject + " ORDER BY s.\"Sequence\", e.\"EmployeeCode\"",
                "id", projectCreationSummaryID, "head", isHeadOffice, "office", officeID);
        }

        /// <summary>
        /// The project's status updates, oldest first, with the path of each one's document.
        /// </summary>
        public static DataSet GetPMSProjectStageUpdateView(Guid officeID, bool isHeadOffice, Guid employeeID, Guid projectCreationSummaryID)
        {
            // The employee is joined by each update's MemberID. Sorting is done in SQL on the real
            // date, because Status Date is returned as text. Within a day, updates follow stage
            // sequence.
            return DataAccess.GetDataSet("SELECT " + Stage + " AS \"Stage\", " + Employee + " AS \"Member Name\", " + ShowDate("u.\"StatusDate\"") + " AS \"Status Date\","
                + " u.\"Status\", u.\"Remarks\", u.\"Filepath\" AS \"FilePath\"" + ProjectStages
                + " JOIN \"PMS_ProjectStageUpdate\" u ON u.\"ProjectStageSummaryID\" = s.\"ProjectStageSummaryID\" JOIN \"EmployeeMaster\" e ON e.\"EmployeeID\" = u.\"MemberID\""
                + OfProject + " ORDER BY u.\"StatusDate\", s.\"Sequence\"",
                "id", projectCreationSummaryID, "head", isHeadOffice, "office", officeID);
        }

        /// <summary>
        /// True when every stage of the project is closed.
        /// </summary>
        public static bool Validate_PMS_IsStageClosed(Guid projectCreationSummaryID)
        {
            // NOT EXISTS always gives true or false, so the cast holds. A project with no stages
            // counts as closed. A stage whose IsClosed is null does not match NOT IsClosed, so it
            // does not count as open.
            return (bool)DataAccess.GetScalar("SELECT NOT EXISTS (SELECT 1 FROM \"PMS_ProjectStageSummary\" WHERE \"ProjectCreationSummaryID\" = @id AND NOT \"IsClosed\")", "id", projectCreationSummaryID);
        }
    }
}
