using System;

namespace CeaseFireLibrary
{
    /// <summary>
    /// Looks up a record's ID by its code; Guid.Empty when none matches.
    /// </summary>
    public static class PKMaster
    {
        public static Guid GetJobOrderID(string orderCode)
        {
            return DataAccess.GetID("SELECT \"JobOrderID\" FROM \"JobOrderMaster\" WHERE upper(\"OrderCode\") = upper(@code)", "code", orderCode);
        }

        public static Guid GetEmployeeID(string employeeCode)
        {
            return DataAccess.GetID("SELECT \"EmployeeID\" FROM \"EmployeeMaster\" WHERE upper(\"EmployeeCode\") = upper(@code)", "code", employeeCode);
        }

        /// <summary>
        /// Active stages only.
        /// </summary>
        public static Guid GetProjectStageID(string stageCode)
        {
            return DataAccess.GetID("SELECT \"ProjectStagesID\" FROM \"PMS_ProjectStagesMaster\" WHERE upper(\"StageCode\") = upper(@code) AND \"IsActive\"", "code", stageCode);
        }
    }
}
