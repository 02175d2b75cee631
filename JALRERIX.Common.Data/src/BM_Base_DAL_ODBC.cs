/*
 * Static helpers that run ODBC commands against connections named in the application
 * configuration. GetConnection turns a name into an unopened connection from the configured
 * provider and string. The Execute methods build a command from it, attach any parameters, open
 * it, and return a live reader, a loaded DataTable or DataSet, or an affected-row count. Readers
 * hand the open connection to the caller, table and set loaders release it before returning, and
 * non-queries given a transaction run on that transaction's connection and leave it open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration; 
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace JALRERIX.Common.Data
{
    public class BM_Base_DAL_ODBC
    {
	    #region ConnectionName

	    /// <summary>
	    /// A missing name raises ConfigurationErrorsException. The configured ProviderName must
	    /// produce an OdbcConnection, because the final cast throws InvalidCastException for any
	    /// other connection type.
	    /// </summary>
	    public static OdbcConnection GetConnection(string connectionName)
	    {
		    DbConnection instance = null;

		    // Assume failure.
		    ConnectionStringSettings connObj = ConfigurationManager.ConnectionStrings[connectionName];

		    // Verify that we have an object.
		    if (connObj == null)
		    {
			    throw new ConfigurationErrorsException("Invalid connection name \"" + connectionName + "\"");
		    }

		    DbProviderFactory factory = DbProviderFactories.GetFactory(connObj.ProviderName);
		    if (factory != null)
		    {
			    instance = factory.CreateConnection();
			    if (instance != null)
			    {
				    instance.ConnectionString = connObj.ConnectionString;
			    }
		    }

		    return (OdbcConnection) instance;
	    }

	    /// <summary>
	    /// The returned reader owns the open connection through CommandBehavior.CloseConnection, so
	    /// the caller must close or dispose the reader to release it.
	    /// </summary>
	    public static OdbcDataReader ExecuteReader(string connectionName, string cmdText, CommandType cmdType, params OdbcParameter[] cmdParams)
	    {
		    OdbcDataReader returnObj = null;

		    OdbcConnection conn = GetConnection(connectionName);
		    if (conn != null)
		    {
			    OdbcCommand cmd = conn.CreateCommand();
			    cmd.CommandText = cmdText;
			    cmd.CommandType = cmdType;

			    if (cmdParams != null)
			    {
				    foreach (OdbcParameter prm in cmdParams)
				    {
					    cmd.Parameters.Add(prm);
				    }
			    }

			    conn.Open();

			    try
			    {
				    returnObj = cmd.ExecuteReader(CommandBehavior.CloseConnection);
			    }
			    catch
			    {
				    conn.Dispose();
				    throw;
			    }
		    }

		    return returnObj;
	    }

	    public static OdbcDataReader ExecuteReader(string connectionName, string cmdText, CommandType cmdType)
	    {
		    return ExecuteReader(connectionName, cmdText, cmdType, null);
	    }

	    /// <summary>
	    /// The finally block closes the reader, and with it the connection ExecuteReader opened,
	    /// whether or not Load succeeds; the table keeps the loaded rows afterwards.
	    /// </summary>
	    public static DataTable ExecuteDataTable(string connectionName, string cmdText, CommandType cmdType, params OdbcParameter[] cmdParams)
	    {
		    DataTable returnObj = new DataTable();

		    OdbcDataReader reader = ExecuteReader(connectionName, cmdText, cmdType, cmdParams);
		    if (reader != null)
		    {
			    try
			    {
      			    returnObj.Load(reader);
			    }
			    finally
			    {
				    reader.Close();
			    }
		    }

		    return returnObj;
	    }

	    public static DataTable ExecuteDataTable(string connectionName, string cmdText, CommandType cmdType)
	    {
		    return ExecuteDataTable(connectionName, cmdText, cmdType, null);
	    }

	    /// <summary>
	    /// The connection is disposed when the using block ends, so the filled DataSet holds
	    /// disconnected data, with one table for each result set.
	    /// </summary>
	    public static DataSet ExecuteDataSet(string connectionName, string cmdText, CommandType cmdType, params OdbcParameter[] cmdParams)
	    {
		    DataSet returnObj = new DataSet();

		    OdbcConnection conn = GetConnection(connectionName);
		    if (conn != null)
		    {
			    using (conn)
			    {
				    OdbcCommand cmd = conn.CreateCommand();
				    cmd.CommandText = cmdText;
				    cmd.CommandType = cmdType;

				    if (cmdParams != null)
				    {
					    foreach (OdbcParameter prm in cmdParams)
					    {
						    cmd.Parameters.Add(prm);
					    }
				    }

				    conn.Open();

				    try
				    {
					    OdbcDataAdapter da = new OdbcDataAdapter(cmd);

					    da.Fill(returnObj);
				    }
				    catch
				    {
					    throw;
				    }
			    }
		    }

		    return returnObj;
	    }

	    public static DataSet ExecuteDataSet(string connectionName, string cmdText, CommandType cmdType)
	    {
		    return ExecuteDataSet(connectionName, cmdText, cmdType, null);
	    }

	    /// <summary>
	    /// When a transaction is given, its connection replaces the named one; it is neither opened
	    /// here nor disposed, because the transaction's owner controls it. Otherwise a new
	    /// connection is opened for this one command and disposed in finally.
	    /// </summary>
	    protected static int ExecuteNonQuery(string connectionName, string cmdText, CommandType cmdType, OdbcTransaction cmdTransaction, params OdbcParameter[] cmdParams)
	    {
		    int returnValue = 0;

		    OdbcConnection conn = null;

		    if (cmdTransaction != null)
		    {
			    conn = cmdTransaction.Connection;
		    }
		    else
		    {
			    conn = GetConnection(connectionName);
		    }

		    if (conn != null)
		    {
			    try
			    {
				    OdbcCommand cmd = conn.CreateCommand();
				    cmd.CommandText = cmdText;
				    cmd.CommandType = cmdType;

				    if (cmdParams != null)
				    {
					    foreach (OdbcParameter prm in cmdParams)
					    {
						    cmd.Parameters.Add(prm);
					    }
				    }

				    if (cmdTransaction != null)
				    {
					    cmd.Transaction = cmdTransaction;
				    }
				    else
				    {
					    conn.Open();
				    }

				    returnValue = cmd.ExecuteNonQuery();
			    }
			    catch
			    {
				    throw;
			    }
			    finally
			    {
				    if (cmdTransaction == null)
				    {
					    conn.Dispose();
				    }
			    }
		    }

		    return returnValue;
	    }

	    public static int ExecuteNonQuery(string connectionName, string cmdText, CommandType cmdType)
	    {
		    // Passing an empty array behaves like passing null: no parameters are attached.
		    OdbcParameter[] prm = {};
		    return ExecuteNonQuery(connectionName, cmdText, cmdType, null, prm);
	    }

	    public static int ExecuteNonQuery(OdbcTransaction cmdTransaction, string cmdText, CommandType cmdType)
	    {
		    // The connection name is unused on this path, so string.Empty is passed.
		    return ExecuteNonQuery(string.Empty, cmdText, cmdType, cmdTransaction, null);
	    }

	    public static int ExecuteNonQuery(string connectionName, string cmdText, CommandType cmdType, params OdbcParameter[] cmdParams)
	    {
		    return ExecuteNonQuery(connectionName, cmdText, cmdType, null, cmdParams);
	    }

	    public static int ExecuteNonQuery(OdbcTransaction cmdTransaction, string cmdText, CommandType cmdType, params OdbcParameter[] cmdParams)
	    {
		    return ExecuteNonQuery(string.Empty, cmdText, cmdType, cmdTransaction, cmdParams);
	    }

	    /// <summary>
	    /// Executes cmdText only if tableName has no column named columnName, and returns 0 if one
	    /// exists. Both names must occur as whole words in cmdText, tested with escaped patterns
	    /// bounded by \b; for example, tableName Orders does not match inside OrdersArchive.
	    /// </summary>
	    public static int AddTableColumn(string connectionName, string columnName, string tableName, string cmdText) 
	    {
		    int result = 0;

		    try
		    {
			    if (!(Regex.IsMatch(cmdText, string.Format(@"\b{0}\b", Regex.Escape(columnName)))) || !(Regex.IsMatch(cmdText, string.Format(@"\b{0}\b", Regex.Escape(tableName)))))
			    {
				    throw new Exception("Verify column and table name parameters against Sql parameter");
			    }

			    using (OdbcConnection conn = BM_Base_DAL_ODBC.GetConnection(connectionName))
			    {
				    // The table name sits in the third restriction slot, after catalog and schema;
				    // zero schema rows are treated as the table not existing.
				    string[] restrictions = { null, null, tableName };
				    conn.Open();
				    DataTable tbl = conn.GetSchema("Columns",restrictions);
				    if(tbl.Rows.Count == 0)
				    {
					    throw new Exception(tableName +" table not found");
				    }
				    List<string> columns = new List<string>();
				    foreach (DataRow row in tbl.Rows)
				    {
					    // The fourth field of each schema row is read as the column name, and
					    // List.Contains compares case-sensitively, so Qty and QTY count as
					    // different names.
					    columns.Add(row[3].ToString());
				    }
				    if (!(columns.Contains(columnName)))
				    {
					    OdbcCommand cmd = conn.CreateCommand();
					    cmd.CommandText = cmdText;
					    cmd.CommandType = CommandType.Text;
					    result = cmd.ExecuteNonQuery();
				    }

			    }            
		    }
		    catch (Exception)
		    {
			    throw;

		    }
		    return result;
	    }

	    /// <summary>
	    /// The other overloads call this one and then set direction and/or size on the result.
	    /// </summary>
	    public static OdbcParameter CreateParameter(string paramName, OdbcType paramType, object paramValue)
	    {
		    OdbcParameter returnValue = new OdbcParameter(paramName, paramType);
		    returnValue.Value = paramValue;
		    return returnValue;
	    }

	    public static OdbcParameter CreateParameter(string paramName, OdbcType paramType, object paramValue, ParameterDirection direction)
	    {
		    OdbcParameter returnValue = CreateParameter(paramName, paramType, paramValue);
		    returnValue.Direction = direction;
		    return returnValue;
	    }

	    public static OdbcParameter CreateParameter(string paramName, OdbcType paramType, object paramValue, int size, byte precision)
	    {
		    OdbcParameter returnValue = CreateParameter(paramName, paramType, paramValue);
		    returnValue.Size = size;
		    returnValue.Precision = precision;
		    return returnValue;
	    }

	    public static OdbcParameter CreateParameter(string paramName, OdbcType paramType, object paramValue, int size, byte precision, ParameterDirection direction)
	    {
		    OdbcParameter returnValue = CreateParameter(paramName, paramType, paramValue);
		    returnValue.Direction = direction;
		    returnValue.Size = size;
		    returnValue.Precision = precision;
		    return returnValue;
	    }

	    #endregion
    }
}
