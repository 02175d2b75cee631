/*
 * Static helpers that run OLE DB commands against connections named in the application
 * configuration. Every call resolves the name through GetConnection, which builds an unopened
 * connection from the configured provider and string. The Execute methods then attach parameters,
 * open the connection, and either hand back a live reader, load a DataTable or DataSet, or return
 * an affected-row count. Ownership differs by method: readers carry the connection to the caller,
 * DataTable and DataSet calls close it before returning, and transactional non-queries leave it to
 * the transaction's owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration; 
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text.RegularExpressions;

namespace JALRERIX.Common.Data
{
    public class BM_Base_DAL_OleDB
    {
	    #region ConnectionName

	    /// <summary>
	    /// An unknown name raises ConfigurationErrorsException. The configured ProviderName must
	    /// produce an OleDbConnection, since the final cast throws InvalidCastException for any
	    /// other connection type.
	    /// </summary>
	    public static OleDbConnection GetConnection(string connectionName)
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

		    return (OleDbConnection) instance;
	    }

	    /// <summary>
	    /// The caller owns the returned reader. CommandBehavior.CloseConnection ties the connection
	    /// to it, so closing or disposing the reader is what closes the connection.
	    /// </summary>
	    public static OleDbDataReader ExecuteReader(string connectionName, string cmdText, CommandType cmdType, params OleDbParameter[] cmdParams)
	    {
		    OleDbDataReader returnObj = null;

		    OleDbConnection conn = GetConnection(connectionName);
		    if (conn != null)
		    {
			    OleDbCommand cmd = conn.CreateCommand();
			    cmd.CommandText = cmdText;
			    cmd.CommandType = cmdType;

			    if (cmdParams != null)
			    {
				    foreach (OleDbParameter prm in cmdParams)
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

	    public static OleDbDataReader ExecuteReader(string connectionName, string cmdText, CommandType cmdType)
	    {
		    return ExecuteReader(connectionName, cmdText, cmdType, null);
	    }

	    /// <summary>
	    /// Closing the reader in finally also closes the connection opened by ExecuteReader, so the
	    /// connection is released even when Load throws.
	    /// </summary>
	    public static DataTable ExecuteDataTable(string connectionName, string cmdText, CommandType cmdType, params OleDbParameter[] cmdParams)
	    {
		    DataTable returnObj = new DataTable();

		    OleDbDataReader reader = ExecuteReader(connectionName, cmdText, cmdType, cmdParams);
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
	    /// The using block disposes the connection after Fill, so the DataSet comes back
	    /// disconnected, with one table per result set the command returned.
	    /// </summary>
	    public static DataSet ExecuteDataSet(string connectionName, string cmdText, CommandType cmdType, params OleDbParameter[] cmdParams)
	    {
		    DataSet returnObj = new DataSet();

		    OleDbConnection conn = GetConnection(connectionName);
		    if (conn != null)
		    {
			    using (conn)
			    {
				    OleDbCommand cmd = conn.CreateCommand();
				    cmd.CommandText = cmdText;
				    cmd.CommandType = cmdType;

				    if (cmdParams != null)
				    {
					    foreach (OleDbParameter prm in cmdParams)
					    {
						    cmd.Parameters.Add(prm);
					    }
				    }

				    conn.Open();

				    try
				    {
					    OleDbDataAdapter da = new OleDbDataAdapter(cmd);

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
	    /// With a transaction, the connection name is ignored and the transaction's connection is
	    /// used as is: it is neither opened, since it is already open, nor disposed. Without a
	    /// transaction, a fresh connection is opened and always disposed in finally.
	    /// </summary>
	    protected static int ExecuteNonQuery(string connectionName, string cmdText, CommandType cmdType, OleDbTransaction cmdTransaction, params OleDbParameter[] cmdParams)
	    {
		    int returnValue = 0;

		    OleDbConnection conn = null;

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
				    OleDbCommand cmd = conn.CreateCommand();
				    cmd.CommandText = cmdText;
				    cmd.CommandType = cmdType;

				    if (cmdParams != null)
				    {
					    foreach (OleDbParameter prm in cmdParams)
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
		    // An empty array adds no parameters, just as null does.
		    OleDbParameter[] prm = {};
		    return ExecuteNonQuery(connectionName, cmdText, cmdType, null, prm);
	    }

	    public static int ExecuteNonQuery(OleDbTransaction cmdTransaction, string cmdText, CommandType cmdType)
	    {
		    // string.Empty stands in for the name because the transaction supplies the connection.
		    return ExecuteNonQuery(string.Empty, cmdText, cmdType, cmdTransaction, null);
	    }

	    public static int ExecuteNonQuery(string connectionName, string cmdText, CommandType cmdType, params OleDbParameter[] cmdParams)
	    {
		    return ExecuteNonQuery(connectionName, cmdText, cmdType, null, cmdParams);
	    }

	    public static int ExecuteNonQuery(OleDbTransaction cmdTransaction, string cmdText, CommandType cmdType, params OleDbParameter[] cmdParams)
	    {
		    return ExecuteNonQuery(string.Empty, cmdText, cmdType, cmdTransaction, cmdParams);
	    }

	    /// <summary>
	    /// Runs cmdText only when columnName is not yet a column of tableName, and returns 0 when
	    /// it already exists. cmdText must contain both names as whole words, which is checked with
	    /// escaped patterns bounded by \b. For columnName Qty, the text ALTER TABLE Orders ADD
	    /// QtyTotal INT fails, because Qty is followed by a word character.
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

			    using (OleDbConnection conn = BM_Base_DAL_OleDB.GetConnection(connectionName))
			    {
				    // Restrictions are positional (catalog, schema, table), so only the table name
				    // filters the Columns schema. A table that is absent yields zero rows and the
				    // not-found exception.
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
					    // The fourth field of each schema row is read as the column name. The
					    // Contains check below is case-sensitive, so an existing QTY counts as
					    // absent for Qty.
					    columns.Add(row[3].ToString());
				    }
				    if (!(columns.Contains(columnName)))
				    {
					    OleDbCommand cmd = conn.CreateCommand();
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
	    /// The other overloads start from this one and then add direction and/or size.
	    /// </summary>
	    public static OleDbParameter CreateParameter(string paramName, OleDbType paramType, object paramValue)
	    {
		    OleDbParameter returnValue = new OleDbParameter(paramName, paramType);
		    returnValue.Value = paramValue;
		    return returnValue;
	    }

	    public static OleDbParameter CreateParameter(string paramName, OleDbType paramType, object paramValue, ParameterDirection direction)
	    {
		    OleDbParameter returnValue = CreateParameter(paramName, paramType, paramValue);
		    returnValue.Direction = direction;
		    return returnValue;
	    }

	    public static OleDbParameter CreateParameter(string paramName, OleDbType paramType, object paramValue, int size, byte precision)
	    {
		    OleDbParameter returnValue = CreateParameter(paramName, paramType, paramValue);
		    returnValue.Size = size;
		    returnValue.Precision = precision;
		    return returnValue;
	    }

	    public static OleDbParameter CreateParameter(string paramName, OleDbType paramType, object paramValue, int size, byte precision, ParameterDirection direction)
	    {
		    OleDbParameter returnValue = CreateParameter(paramName, paramType, paramValue);
		    returnValue.Direction = direction;
		    returnValue.Size = size;
		    returnValue.Precision = precision;
		    return returnValue;
	    }

	    #endregion
    }
}
