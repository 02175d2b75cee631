using System.Configuration;

namespace JALRERIX.Common.System
{
    #region BM_ApplicationConfig class
    /// <summary>
    /// Reads values the application configuration holds beside its connection strings.
    /// </summary>
    public static class BM_ApplicationConfig
    {
        // returns the schema name set in appSettings as "<connectionName>.DatabaseSchemaName", or "" when none is set
        public static string GetDatabaseSchemaName(string connectionName)
        {
            string schemaName = ConfigurationManager.AppSettings[connectionName + ".DatabaseSchemaName"];
            return (schemaName == null) ? "" : schemaName;
        }
    }
    #endregion
}
