using System;
using System.Data;
using System.Data.SqlClient;

using JALRERIX.Common.Data;
using JALRERIX.COLORx.Common;

namespace JALRERIX.COLORx.DAL.Transactions.SQL
{
    #region BM_DAL_Transaction class
    /// <summary>
    /// Transaction Data Layer for SQL Server (tables in ColorTrans.sql), on the connection named
    /// "ColorTrans" in the application configuration.
    /// </summary>
    public class BM_DAL_Transaction : BM_Base_DAL_SQL, IBM_DAL_Transaction
    {
        #region ---------- FIELDS ----------
        public const string ConnectionName = "ColorTrans";

        private const string TransactionSelect =
            "SELECT JobColor_Id, DispenserLog_Id, JobColor_Date, Dispense_Date, JobColor_Type, Dispense_Quantity, " +
            "Dispenser_Type, Dispenser_Vendor, Dispenser_Direct, JobColor_SoftwareVer, JobColor_MathEngine, JobColor_Deleted, " +
            "JobColor_Notes, JobColor_TintNumber, JobColor_OrderNumber, Company_Code, Color_Number, Color_Name, " +
            "Product_Code, Base, Size, Revision_Text, Formulated, Indicators, DeltaE, M1, M2, Contrast_Ratio FROM JobColor";
        private const string FormulaSelect =
            "SELECT f.JobColor_Id, f.Colorant, f.Gallon_Shots FROM JobColor_Formula f INNER JOIN JobColor j ON j.JobColor_Id = f.JobColor_Id";
        private const string DateRange = " WHERE JobColor_Date >= @StartDate AND JobColor_Date <= @EndDate";

        private SqlConnection _connection;
        private SqlTransaction _transaction;
        #endregion

        #region ---------- TRANSACTION PHASE CALLS ----------
        public void CreateDBTransaction()
        {
            _connection = GetConnection(ConnectionName);
            _connection.Open();
            _transaction = _connection.BeginTransaction();
        }

        public void RollbackDBTransaction()
        {
            if (_transaction != null) _transaction.Rollback();
        }

        public void CommitDBTransaction()
        {
            if (_transaction != null) _transaction.Commit();
        }

        public void DisposeDBTransaction(bool closeConnection = true)
        {
            if (_transaction != null) _transaction.Dispose();
            _transaction = null;
            if (closeConnection && _connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }
        #endregion

        #region ---------- SELECT ----------
        public DataTable GetTransactions()
        {
            return ExecuteDataTable(ConnectionName, TransactionSelect, CommandType.Text);
        }

        public DataTable GetTransactions(DateTime startDate, DateTime endDate)
        {
            return ExecuteDataTable(ConnectionName, TransactionSelect + DateRange, CommandType.Text, DateParameters(startDate, endDate));
        }

        public DataTable GetFormula()
        {
            return ExecuteDataTable(ConnectionName, FormulaSelect, CommandType.Text);
        }

        public DataTable GetFormula(DateTime startDate, DateTime endDate)
        {
            return ExecuteDataTable(ConnectionName, FormulaSelect + DateRange.Replace("JobColor_Date", "j.JobColor_Date"), CommandType.Text, DateParameters(startDate, endDate));
        }

        private static SqlParameter[] DateParameters(DateTime startDate, DateTime endDate)
        {
            return new SqlParameter[] {
                CreateParameter("@StartDate", SqlDbType.DateTime, startDate),
                CreateParameter("@EndDate", SqlDbType.DateTime, endDate) };
        }
        #endregion

        #region ---------- INSERT ----------
        public void AddRetailerNumber()
        {
            AddTableColumn(ConnectionName, "Retailer_Number", "Settings", "ALTER TABLE Settings ADD Retailer_Number nvarchar(20) NULL");
        }

        public string GetRetailerNumber()
        {
            DataTable dt = ExecuteDataTable(ConnectionName, "SELECT TOP 1 Retailer_Number FROM Settings", CommandType.Text);
            return (dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value) ? "" : dt.Rows[0][0].ToString();
        }

        public void SaveRetailerNumber(string retailerNumber)
        {
            ExecuteNonQuery(ConnectionName, "UPDATE Settings SET Retailer_Number = @RetailerNumber", CommandType.Text,
                CreateParameter("@RetailerNumber", SqlDbType.NVarChar, retailerNumber, 20, 0));
        }

        public void SaveToQueue(string retailerId,
            int transactionId, int dispenseId,
            DateTime transactionDate, string transactionType,
            int dispenseQuantity, DateTime dispenseDate,
            string companyCode, string colorNumber, string colorName,
            string productCode, string Base, string size,
            string dispenserType, string dispenserVendor, bool dispenserDirect,
            params BM_DAL_Transaction_FormulaComponent[] FormulaComponents)
        {
            ExecuteNonQuery(ConnectionName,
                "INSERT INTO Upload_Queue (Retailer_Id, JobColor_Id, DispenserLog_Id, JobColor_Date, JobColor_Type, Dispense_Quantity, Dispense_Date, " +
                "Company_Code, Color_Number, Color_Name, Product_Code, Base, Size, Dispenser_Type, Dispenser_Vendor, Dispenser_Direct) " +
                "VALUES (@RetailerId, @TransactionId, @DispenseId, @TransactionDate, @TransactionType, @DispenseQuantity, @DispenseDate, " +
                "@CompanyCode, @ColorNumber, @ColorName, @ProductCode, @Base, @Size, @DispenserType, @DispenserVendor, @DispenserDirect)",
                CommandType.Text, _transaction,
                CreateParameter("@RetailerId", SqlDbType.NVarChar, retailerId, 20, 0),
                CreateParameter("@TransactionId", SqlDbType.Int, transactionId),
                CreateParameter("@DispenseId", SqlDbType.Int, dispenseId),
                CreateParameter("@TransactionDate", SqlDbType.DateTime, transactionDate),
                CreateParameter("@TransactionType", SqlDbType.NVarChar, transactionType, 1, 0),
                CreateParameter("@DispenseQuantity", SqlDbType.Int, dispenseQuantity),
                CreateParameter("@DispenseDate", SqlDbType.DateTime, dispenseDate == DateTime.MinValue ? (object)DBNull.Value : dispenseDate),
                CreateParameter("@CompanyCode", SqlDbType.NVarChar, (object)companyCode ?? DBNull.Value, 20, 0),
                CreateParameter("@ColorNumber", SqlDbType.NVarChar, (object)colorNumber ?? DBNull.Value, 30, 0),
                CreateParameter("@ColorName", SqlDbType.NVarChar, (object)colorName ?? DBNull.Value, 100, 0),
                CreateParameter("@ProductCode", SqlDbType.NVarChar, (object)productCode ?? DBNull.Value, 30, 0),
                CreateParameter("@Base", SqlDbType.NVarChar, (object)Base ?? DBNull.Value, 10, 0),
                CreateParameter("@Size", SqlDbType.NVarChar, (object)size ?? DBNull.Value, 10, 0),
                CreateParameter("@DispenserType", SqlDbType.NVarChar, (object)dispenserType ?? DBNull.Value, 50, 0),
                CreateParameter("@DispenserVendor", SqlDbType.NVarChar, (object)dispenserVendor ?? DBNull.Value, 50, 0),
                CreateParameter("@DispenserDirect", SqlDbType.Bit, dispenserDirect));

            foreach (BM_DAL_Transaction_FormulaComponent component in FormulaComponents)
            {
                ExecuteNonQuery(ConnectionName,
                    "INSERT INTO Upload_Queue_Formula (Queue_Id, Colorant, Gallon_Shots) SELECT MAX(Queue_Id), @Colorant, @GallonShots FROM Upload_Queue",
                    CommandType.Text, _transaction,
                    CreateParameter("@Colorant", SqlDbType.NVarChar, component.Colorant, 10, 0),
                    CreateParameter("@GallonShots", SqlDbType.Decimal, component.GallonShots));
            }
        }
        #endregion
    }
    #endregion
}
