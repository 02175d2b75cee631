#region NameSpaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Windows.Forms;

#endregion

namespace JALRERIX.Common.Data
{
    public class BM_Base_DAL_SQL
    {
        #region ---------- METHODS ----------

        public static SqlConnection GetConnection(string connectionName)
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
                conn = factory.CreateConnection();
                if (conn != null) conn.ConnectionString = connSetting.ConnectionString;
            }
            return (SqlConnection)conn;
        }

        // execute a data reader with connect name, SQL storeprocedure text, SQL procedure type and parameters
        public static SqlDataReader ExecuteReader(string connectionName, string cmdText, CommandType cmdType, params SqlParameter[] cmdParams)
        {
            SqlDataReader dr = null;
            SqlConnection conn = GetConnection(connectionName);
            if (conn != null)
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandText = cmdText;
                cmd.CommandType = cmdType;
                if (cmdParams != null)
                {
                    foreach (SqlParameter parm in cmdParams)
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
        public static SqlDataReader ExecuteReader(string connectionName, string cmdText, CommandType cmdType)
        { return ExecuteReader(connectionName, cmdText, cmdType, null); }


        // execute a datatable with connect name, SQL storeprocedure text, SQL procedure type and parameters
        public static DataTable ExecuteDataTable(string connectionName, string cmdText, CommandType cmdType, params SqlParameter[] cmdParams)
        {
            DataTable dt = new DataTable();
            SqlDataReader dr = ExecuteReader(connectionName, cmdText, cmdType, cmdParams);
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


        // execute a dataset with connect name, SQL storeprocedure text, SQL procedure type and parameters
        public static DataSet ExecuteDataSet(string connectionName, string cmdText, CommandType cmdType, params SqlParameter[] cmdParams)
        {
            DataSet ds = new DataSet();
            SqlConnection conn = GetConnection(connectionName);
            if (conn != null)
            {
                using (conn)
                {
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = cmdText;
                    cmd.CommandType = cmdType;
                    if (cmdParams != null)
                    {
                        foreach (SqlParameter parm in cmdParams)
                            cmd.Parameters.Add(parm);
                    }
                    conn.Open();
                    try
                    {
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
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

        // execute data reader/table/set with out transaction, close conution when return.

        // execute a ExecuteNonQueryCommand with connect name, SQL storeprocedure text, SQL procedure type, Optional Transaction and parameters     
        protected static int ExecuteNonQuery(string connectionName, string cmdText, CommandType cmdType, 
            SqlTransaction cmdTransaction, params SqlParameter[] cmdParams)
        {
            int rows = 0;
            SqlConnection conn = null;
            if (cmdTransaction != null)
            { conn = cmdTransaction.Connection; }
            else
            { conn = GetConnection(connectionName); }
            if (conn != null)
            {
                try
                {
                    SqlCommand cmd = conn.CreateCommand();
                    cmd.CommandText = cmdText;
                    cmd.CommandType = cmdType;
                    if (cmdParams != null)
                    {
                        foreach (SqlParameter parm in cmdParams)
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
            SqlParameter[] parms = new SqlParameter[] {};
            return ExecuteNonQuery(connectionName, cmdText, cmdType, null, parms);
        }

        // execute a ExecuteNonQueryCommand with transaction object, SQL storeprocedure text, SQL procedure type
        public static int ExecuteNonQuery(SqlTransaction cmdTransaction, string cmdText, CommandType cmdType)
        { return ExecuteNonQuery(string.Empty, cmdText, cmdType, cmdTransaction, null); }

        // execute a ExecuteNonQueryCommand with connect name, SQL storeprocedure text, SQL procedure type and parameters
        public static int ExecuteNonQuery(string connectionName, string cmdText, CommandType cmdType, params SqlParameter[] cmdParams)
        { return ExecuteNonQuery(connectionName, cmdText, cmdType, null, cmdParams); }

        // execute a ExecuteNonQueryCommand with transaction object, SQL storeprocedure text, SQL procedure type and parameters
        public static int ExecuteNonQuery(SqlTransaction cmdTransaction, string cmdText, CommandType cmdType, params SqlParameter[] cmdParams)
        { return ExecuteNonQuery(string.Empty, cmdText, cmdType, cmdTransaction, cmdParams); }     

        
        /// <summary>
        /// Adds a Null column to the specified table /w the specified parameters if table exists and the column does not already exist
        /// </summary>
        /// <param name="connectionName">Connecion string name.</param>
        /// <param name="columnName">Name of the column to be added to table.</param>
        /// <param name="tableName">Name of the table the column is to be added.</param>
        /// <param name="cmdText">SQL string that holds the "ALTER table" portion of the query, 
        /// should not include the "Database Name.Owner Name" identifier. The other portion of the 
        /// SQL that describes the table column should be included only like this:
        /// "ADD [columnName] [int] NULL" where int can be substituted with your column description</param>
        /// <returns>int - rows affected by SQL statement</returns>
        public static int AddTableColumn(string connectionName, string columnName, string tableName, string cmdText)
        {
            int rows = 0;

            try
            {
                //  to prevent SQL injection verify columnName is included in cmdText parameter & tableName is in cmdText parameter
                //  using the Regex class to parse for whole words
                if ((Regex.IsMatch(cmdText, string.Format(@"\b{0}\b", Regex.Escape(columnName))) == false)
                    ||(Regex.IsMatch(cmdText, string.Format(@"\b{0}\b", Regex.Escape(tableName))) == false))
                {
                    throw (new Exception("Verify column and table name parameters against Sql parameter"));
                }

                using (SqlConnection conn = GetConnection(connectionName))
                {
                    conn.Open();
                    string[] restrictions = new string[3];
                    restrictions[2] = tableName;
                    String[] columns = restrictions;
                    DataTable dt = conn.GetSchema("Columns", columns);
                    if (dt.Rows.Count == 0)
                    {
                        throw new Exception(tableName + " table not found");
                    }
                    List<string> dbColumnList = new List<string>();
                    foreach (DataRow myRow in dt.Rows)
                    {
                        dbColumnList.Add(myRow[3].ToString());
                    }
                    if (dbColumnList.Contains(columnName) == false)
                    {
                        SqlCommand cmd = conn.CreateCommand();
                        cmd.CommandText = cmdText;
                        cmd.CommandType = CommandType.Text;                        
                        rows = cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return rows;
        }

        #endregion

        #region ----------CREATEPARAMTeR METHODS ----------

        // create some static methods to return new parameters based on ADO.NET data type system
        public static SqlParameter CreateParameter(string paramName, SqlDbType paramType, object paramValue)
        {
            SqlParameter parm = new SqlParameter(paramName, paramType);
            parm.Value = paramValue;
            return parm;
        }

        public static SqlParameter CreateParameter(string paramName, SqlDbType paramType, object paramValue, ParameterDirection direction)
        {
            SqlParameter parm = CreateParameter(paramName, paramType, paramValue);
            parm.Direction = direction;
            return parm;
        }

        public static SqlParameter CreateParameter(string paramName, SqlDbType paramType, object paramValue, int size, byte precision)
        {
            SqlParameter parm = CreateParameter(paramName, paramType, paramValue);
            parm.Size = size;
            parm.Precision = precision;
            return parm;
        }

        public static SqlParameter CreateParameter(string paramName, SqlDbType paramType, object paramValue, int size, byte precision, ParameterDirection direction)
        {
            SqlParameter parm = CreateParameter(paramName, paramType, paramValue);
            parm.Direction = direction;
            parm.Size = size;
            parm.Precision = precision;
            return parm;
        }
        #endregion

    }
}
