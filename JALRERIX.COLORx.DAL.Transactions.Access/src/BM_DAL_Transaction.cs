using System;
using System.Data;
using System.Data.OleDb;

using JALRERIX.Common.Data;
using JALRERIX.COLORx.Common;

namespace JALRERIX.COLORx.DAL.Transactions.Access
{
    #region BM_DAL_Transaction class
    /// <summary>
    /// Transaction Data Layer for Access (Jet, OLE DB; tables in ColorTrans.sql, parameters by position), on the connection named
    /// "ColorTrans" in the application configuration.
    /// </summary>
    public class BM_DAL_Transaction : BM_Base_DAL_OleDB, IBM_DAL_Transaction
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
        private const string DateRange = " WHERE JobColor_Date >= ? AND JobColor_Date <= ?";

        private OleDbConnection _connection;
        private OleDbTransaction _transaction;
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

        private static OleDbParameter[] DateParameters(DateTime startDate, DateTime endDate)
        {
            return new OleDbParameter[] {
                CreateParameter("@StartDate", OleDbType.Date, startDate),
                CreateParameter("@EndDate", OleDbType.Date, endDate) };
        }
        #endregion

        #region ---------- INSERT ----------
        public void AddRetailerNumber()
        {
            AddTableColumn(ConnectionName, "Retailer_Number", "Settings", "ALTER TABLE Settings ADD COLUMN Retailer_Number TEXT(20)");
        }

        public string GetRetailerNumber()
        {
            DataTable dt = ExecuteDataTable(ConnectionName, "SELECT TOP 1 Retailer_Number FROM Settings", CommandType.Text);
            return (dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value) ? "" : dt.Rows[0][0].ToString();
        }

        public void SaveRetailerNumber(string retailerNumber)
        {
            ExecuteNonQuery(ConnectionName, "UPDATE Settings SET Retailer_Number = ?", CommandType.Text,
                CreateParameter("@RetailerNumber", OleDbType.VarWChar, retailerNumber, 20, 0));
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
                "VALUES (?, ?, ?, ?, ?, ?, ?, " +
                "?, ?, ?, ?, ?, ?, ?, ?, ?)",
                CommandType.Text, _transaction,
                CreateParameter("@RetailerId", OleDbType.VarWChar, retailerId, 20, 0),
                CreateParameter("@TransactionId", OleDbType.Integer, transactionId),
                CreateParameter("@DispenseId", OleDbType.Integer, dispenseId),
                CreateParameter("@TransactionDate", OleDbType.Date, transactionDate),
                CreateParameter("@TransactionType", OleDbType.VarWChar, transactionType, 1, 0),
                CreateParameter("@DispenseQuantity", OleDbType.Integer, dispenseQuantity),
                CreateParameter("@DispenseDate", OleDbType.Date, dispenseDate == DateTime.MinValue ? (object)DBNull.Value : dispenseDate),
                CreateParameter("@CompanyCode", OleDbType.VarWChar, (object)companyCode ?? DBNull.Value, 20, 0),
                CreateParameter("@ColorNumber", OleDbType.VarWChar, (object)colorNumber ?? DBNull.Value, 30, 0),
                CreateParameter("@ColorName", OleDbType.VarWChar, (object)colorName ?? DBNull.Value, 100, 0),
                CreateParameter("@ProductCode", OleDbType.VarWChar, (object)productCode ?? DBNull.Value, 30, 0),
                CreateParameter("@Base", OleDbType.VarWChar, (object)Base ?? DBNull.Value, 10, 0),
                CreateParameter("@Size", OleDbType.VarWChar, (object)size ?? DBNull.Value, 10, 0),
                CreateParameter("@DispenserType", OleDbType.VarWChar, (object)dispenserType ?? DBNull.Value, 50, 0),
                CreateParameter("@DispenserVendor", OleDbType.VarWChar, (object)dispenserVendor ?? DBNull.Value, 50, 0),
                CreateParameter("@DispenserDirect", OleDbType.Boolean, dispenserDirect));

            foreach (BM_DAL_Transaction_FormulaComponent component in FormulaComponents)
            {
                ExecuteNonQuery(ConnectionName,
                    "INSERT INTO Upload_Queue_Formula (Queue_Id, Colorant, Gallon_Shots) SELECT MAX(Queue_Id), ?, ? FROM Upload_Queue",
                    CommandType.Text, _transaction,
                    CreateParameter("@Colorant", OleDbType.VarWChar, component.Colorant, 10, 0),
                    CreateParameter("@GallonShots", OleDbType.Double, component.GallonShots));
            }
        }
        #endregion
    }
    #endregion
}
