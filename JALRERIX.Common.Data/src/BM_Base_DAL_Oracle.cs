#region NameSpaces

using System.Data;
using System.Data.OracleClient;
using System.Data.Common;
using System.DirectoryServices;
using System.Configuration;
using System.Windows.Forms;

using JALRERIX.Common.System;

#endregion

namespace JALRERIX.Common.Data
{
    public class BM_Base_DAL_Oracle
    {
        #region ---------- FIELDS ----------
        // store application config database name
        protected static string DatabaseSchemaName = "";
        #endregion

        #region ---------- METHODS ----------

        public static OracleConnection GetConnection(string connectionName)
        {
            DbConnection conn = null;

            //check to make sure the db connection string exists
            ConnectionStringSettings connSetting = ConfigurationManager.ConnectionStrings[connectionName];
            if (connSetting == null)
            {
                throw new ConfigurationErrorsException("Invalid connection name \"" + connectionName + "\"");
            }

            //get a connection with a connection string
            DbProviderFactory factory = DbProviderFactories.GetFactory(connSetting.ProviderName);
            if (factory != null)
            {
                // create a new connection
                conn = factory.CreateConnection();
                if (conn != null)
                {
                    // retrieve the connectionstring from the database.config file
                    conn.ConnectionString = connSetting.ConnectionString;
                    // retrieve the databaseschemaname from database.config file
                    // and set in application config...  this will be helpful for applications
                    // that use different schemas
                    DatabaseSchemaName = BM_ApplicationConfig.GetDatabaseSchemaName(connectionName);
                }
            }
            return (OracleConnection)conn;
        }

        #region ---------- READER METHODS ----------
        // execute a data reader with connect name, SQL storeprocedure text, SQL procedure type and parameters
        public static OracleDataReader ExecuteReader(string connectionName, string cmdText, CommandType cmdType, params OracleParameter[] cmdParams)
        {
            OracleDataReader dr = null;
            OracleConnection conn = GetConnection(connectionName);
            if (conn != null)
            {
                if (cmdType == CommandType.StoredProcedure)
                {
                    // override the cmdText value by adding the schemaname before the call to the storedprocedure
                    // from retrieved datbase.config file entry
                    if (DatabaseSchemaName != "") cmdText = DatabaseSchemaName + "." + cmdText;
                }

                OracleCommand cmd = conn.CreateCommand();
                cmd.CommandText = cmdText;
                cmd.CommandType = cmdType;
                if (cmdParams != null)
                {
                    foreach (OracleParameter parm in cmdParams)
                        cmd.Parameters.Add(parm);
                }
                conn.Open();
                try
                {
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                }
                catch
                {
                    conn.Dispose();
                    throw;
                }
            }
            return dr;
        }

        // execute a data reader with connect name, SQL storeprocedure text, SQL procedure type
        public static OracleDataReader ExecuteReader(string connectionName, string cmdText, CommandType cmdType)
        { return ExecuteReader(connectionName, cmdText, cmdType, null); }
        #endregion

        #region ---------- DATATABLE METHODS ----------

        // execute a datatable with connect name, SQL storeprocedure text, SQL procedure type and parameters
        public static DataTable ExecuteDataTable(string connectionName, string cmdText, CommandType cmdType, params OracleParameter[] cmdParams)
        {
            DataTable dt = new DataTable();
            OracleDataReader dr = ExecuteReader(connectionName, cmdText, cmdType, cmdParams);
            if (dr != null)
            {
                try
                {
                    dt.Load(dr);
                }
                finally
                {
                    dr.Close();
                }
            }
            return dt;
        }

        // execute a data command with connect name, SQL storeprocedure text, SQL procedure type
        public static DataTable ExecuteDataTable(string connectionName, string cmdText, CommandType cmdType)
        { return ExecuteDataTable(connectionName, cmdText, cmdType, null); }
        #endregion

        #region ---------- DATASET METHODS ----------
        // execute a dataset with connect name, SQL storeprocedure text, SQL procedure type and parameters
        public static DataSet ExecuteDataSet(string connectionName, string cmdText, CommandType cmdType, params OracleParameter[] cmdParams)
        {
            DataSet ds = new DataSet();
            OracleConnection conn = GetConnection(connectionName);
            if (conn != null)
            {
                using (conn)
                {
                    if (cmdType == CommandType.StoredProcedure)
                    {
                        // override the cmdText value by adding the schemaname before the call to the storedprocedure
                        // from retrieved datbase.config file entry
                        if (DatabaseSchemaName != "") cmdText = DatabaseSchemaName + "." + cmdText;
                    }

                    OracleCommand cmd = conn.CreateCommand();
                    cmd.CommandText = cmdText;
                    cmd.CommandType = cmdType;
                    if (cmdParams != null)
                    {
                        foreach (OracleParameter parm in cmdParams) cmd.Parameters.Add(parm);
                    }
                    conn.Open();
                    try
                    {
                        OracleDataAdapter da = new OracleDataAdapter(cmd);
                        da.Fill(ds);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
            return ds;
        }

        // execute a dataset with connect name, SQL storeprocedure text, SQL procedure type
        public static DataSet ExecuteDataSet(string connectionName, string cmdText, CommandType cmdType)
        { return ExecuteDataSet(connectionName, cmdText, cmdType, null); }
        #endregion

        // execute data reader/table/set with out transaction, close conution when return.

        #region ---------- EXECUTENONQUERY METHODS ----------

        // execute a ExecuteNonQueryCommand with connect name, SQL storeprocedure text, SQL procedure type, Optional Transaction and parameters     
        protected static int ExecuteNonQuery(string connectionName, string cmdText, CommandType cmdType, 
            OracleTransaction cmdTransaction, params OracleParameter[] cmdParams)
        {
            int rows = 0;
            OracleConnection conn = null;
            if (cmdTransaction != null)
            { conn = cmdTransaction.Connection; }
            else
            { conn = GetConnection(connectionName); }
            if (conn != null)
            {
                try
                {
                    if (cmdType == CommandType.StoredProcedure)
                    {
                        // override the cmdText value by adding the schemaname before the call to the storedprocedure
                        // from retrieved datbase.config file entry
                        if (DatabaseSchemaName != "") cmdText = DatabaseSchemaName + "." + cmdText;
                    }

                    OracleCommand cmd = conn.CreateCommand();
                    cmd.CommandText = cmdText;
                    cmd.CommandType = cmdType;
                    if (cmdParams != null)
                    {
                        foreach (OracleParameter parm in cmdParams)
                            cmd.Parameters.Add(parm);
                    }
                    if (cmdTransaction != null)
                    { cmd.Transaction = cmdTransaction; }
                    else
                    { conn.Open(); }
                    rows = cmd.ExecuteNonQuery();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (cmdTransaction == null) conn.Dispose();
                }
            }

            return rows;
        }

        // execute a ExecuteNonQueryCommand with connect name, SQL storeprocedure text, SQL procedure type
        public static int ExecuteNonQuery(string connectionName, string cmdText, CommandType cmdType)
        {
            OracleParameter[] parms = new OracleParameter[] {};
            return ExecuteNonQuery(connectionName, cmdText, cmdType, null, parms);
        }

        // execute a ExecuteNonQueryCommand with transaction object, SQL storeprocedure text, SQL procedure type
        public static int ExecuteNonQuery(OracleTransaction cmdTransaction, string cmdText, CommandType cmdType)
        { return ExecuteNonQuery(string.Empty, cmdText, cmdType, cmdTransaction, null); }

        // execute a ExecuteNonQueryCommand with connect name, SQL storeprocedure text, SQL procedure type and parameters
        public static int ExecuteNonQuery(string connectionName, string cmdText, CommandType cmdType, params OracleParameter[] cmdParams)
        { return ExecuteNonQuery(connectionName, cmdText, cmdType, null, cmdParams); }

        // execute a ExecuteNonQueryCommand with transaction object, SQL storeprocedure text, SQL procedure type and parameters
        public static int ExecuteNonQuery(OracleTransaction cmdTransaction, string cmdText, CommandType cmdType, params OracleParameter[] cmdParams)
        { return ExecuteNonQuery(string.Empty, cmdText, cmdType, cmdTransaction, cmdParams); }     
        #endregion

        #region ----------CREATEPARAMTeR METHODS ----------
        // create some static methods to return new parameters based on ADO.NET data type system
        protected static OracleParameter CreateParameter(string paramName, OracleType paramType, object paramValue)
        {
            OracleParameter parm = new OracleParameter(paramName, paramType);
            parm.Value = paramValue;
            return parm;
        }

        protected static OracleParameter CreateParameter(string paramName, OracleType paramType, object paramValue, ParameterDirection direction)
        {
            OracleParameter parm = CreateParameter(paramName, paramType, paramValue);
            parm.Direction = direction;
            return parm;
        }

        protected static OracleParameter CreateParameter(string paramName, OracleType paramType, object paramValue, int size, byte precision)
        {
            OracleParameter parm = CreateParameter(paramName, paramType, paramValue);
            parm.Size = size;
            return parm;
        }

        protected static OracleParameter CreateParameter(string paramName, OracleType paramType, object paramValue, int size, byte precision, ParameterDirection direction)
        {
            OracleParameter parm = CreateParameter(paramName, paramType, paramValue);
            parm.Direction = direction;
            parm.Size = size;
            return parm;
        }
        #endregion

        #endregion
    
    }
}
