/*
 * Loads color transactions and their formulas through a data-access object chosen by database
 * type, and writes them to a queue inside a database transaction. The constructor picks a column
 * attribute type and then loads a DAL class by assembly and type name through reflection. Every
 * later method goes through that one IBM_DAL_Transaction. Each GetTransactions overload fetches
 * transaction rows and clears the list, and fetches formula rows only when transactions came back.
 * LoadTransactions then fills the items and attaches the formula rows. SaveToQueue walks every
 * transaction, target and formula and saves one queue entry per formula.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Data;
using JALRERIX.COLORx.Common;
using JALRERIX.COLORx.Color;
using JALRERIX.COLORx.Transactions;
using JALRERIX.Common.System;

namespace JALRERIX.COLORx.Transactions
{
    public class BM_TransactionList : BM_BaseColoRxList<BM_Transaction>
    {
        #region Properties

        private BM_DatabaseType _databaseType;
        /// <summary>
        /// The same attribute type is passed to FillList for both transaction and formula rows, so
        /// both tables are read with the SQL or the Access column names that match _databaseType.
        /// </summary>
        private Type _columnAttribute;
        private IBM_DAL_Transaction _dalTransaction;

        private string _assemblyName = "";
        private string _className = "";

        #endregion // Properties

        #region Constructor/Destructor

        public BM_TransactionList(BM_DatabaseType databaseType)
        {
            _databaseType = databaseType;

            switch (_databaseType)
            {
                case BM_DatabaseType.Database_SQL:
                    _columnAttribute = typeof(BM_ColumnAttributes_SQL_ColorTrans);
                    _assemblyName = "JALRERIX.COLORx.DAL.Transactions.SQL";
                    _className = "JALRERIX.COLORx.DAL.Transactions.SQL.BM_DAL_Transaction";
                    break;
                case BM_DatabaseType.Database_Access:
                    _columnAttribute = typeof(BM_ColumnAttributes_Access_ColorTrans);
                    _assemblyName = "JALRERIX.COLORx.DAL.Transactions.Access";
                    _className = "JALRERIX.COLORx.DAL.Transactions.Access.BM_DAL_Transaction";
                    break;
                // Xml and any unlisted value throw here, before any assembly is loaded.
                case BM_DatabaseType.Database_Xml:
                default:
                    throw new Exception("Database Type has not been implemented");
            }

            // Assembly.Load throws if the named assembly cannot be found. CreateInstance returns
            // null when the type name is not in that assembly, and the check below turns that into
            // an exception naming the class.
            Assembly assembly = Assembly.Load(_assemblyName);
            _dalTransaction = (IBM_DAL_Transaction)assembly.CreateInstance(_className);

            if (_dalTransaction == null)
            {
                throw new Exception(string.Format("Unable to create instance of {0}", _className));
            }
        }

        #endregion // Constructor/Destructor

        #region Private Methods

        private void LoadTransactions(DataTable _transactionTable, DataTable _formulaTable)
        {
            DataRow[] dr = null;
            string criteria;

            if (_transactionTable != null)
            {
                // An empty transaction table leaves the list as the caller cleared it. A null
                // formula table still loads the transactions but attaches no formulas.
                if (_transactionTable.Rows.Count > 0)
                {
                    FillList(_transactionTable, _columnAttribute);

                    if (_formulaTable != null)
                    {
                        foreach (BM_Transaction transaction in Items)
                        {
                            if ((transaction.Transaction_Type == "C") || (transaction.Transaction_Type == "M"))
                            {
                                // For example, Transaction_Id 42 gives the filter "JobColor_Id =
                                // 42", which matches formula rows on the same column the
                                // transaction id was read from.
                                criteria = string.Format("JobColor_Id = {0}", transaction.Transaction_Id);
                                dr = _formulaTable.Select(criteria);

                                if (dr.Count() > 0)
                                {
                                    // Matching rows fill the initial formula of the first formula
                                    // of the first color target. No other target or formula is
                                    // filled here.
                                    transaction.ColorTargetList[0].FormulaList[0].InitialFormula.FillList(dr, _columnAttribute);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion // Private Methods

        #region Public Methods

        public void GetTransactions()
        {
            DataTable ctgTable = null;
            DataTable formulaTable = null;

            try
            {
                ctgTable = _dalTransaction.GetTransactions();
                Clear(); // an empty fetch leaves no earlier transactions to queue again

                // Formulas are fetched only when transactions exist, so an empty result costs a
                // single DAL call.
                if (ctgTable.Rows.Count > 0)
                {
                    formulaTable = _dalTransaction.GetFormula();
                    LoadTransactions(ctgTable, formulaTable);
                }
            }
            finally
            {
                // The references are dropped and a full collection is forced whether the load
                // succeeded or threw.
                ctgTable = null;
                formulaTable = null;

                GC.Collect();
            }
        }

        public void GetTransactions(DateTime startDate, DateTime endDate)
        {
            DataTable ctgTable = null;
            DataTable formulaTable = null;

            try
            {
                // Equal dates pass. A start date later than the end date throws before any DAL
                // call and before Clear, so the list keeps its earlier items.
                if (DateTime.Compare(startDate, endDate) > 0)
                {
                    throw new Exception("End Date must be greater than or equal to Start Date");
                }
                ctgTable = _dalTransaction.GetTransactions(startDate, endDate);
                Clear(); // an empty fetch leaves no earlier transactions to queue again

                if (ctgTable.Rows.Count > 0)
                {
                    formulaTable = _dalTransaction.GetFormula(startDate, endDate);
                    LoadTransactions(ctgTable, formulaTable);
                }
            }
            finally
            {
                ctgTable = null;
                formulaTable = null;

                GC.Collect();
            }
        }

        public void AddRetailerNumber()
        {
            _dalTransaction.AddRetailerNumber();
        }

        public string GetRetailerNumber()
        {
            return _dalTransaction.GetRetailerNumber();
        }

        public void SaveRetailerNumber(string retailerNumber)
        {
            _dalTransaction.SaveRetailerNumber(retailerNumber);
        }

        public void SaveToQueue(string retailerNumber)
        {
            // Every SaveToQueue call below runs inside this one database transaction, so a failure
            // anywhere rolls back all entries written for the list.
            _dalTransaction.CreateDBTransaction();

            try
            {
                foreach (BM_Transaction transaction in Items)
                {
                    foreach (BM_ColorTarget target in transaction.ColorTargetList)
                    {
                        foreach (BM_ColorFormula formula in target.FormulaList)
                        {
                            // The array is sized from the component count, so each component fills
                            // one slot. For example, three components give an array of three, each
                            // holding that component's Colorant and GallonShots.
                            BM_DAL_Transaction_FormulaComponent[] fc = new BM_DAL_Transaction_FormulaComponent[formula.InitialFormula.Count];
                            int i = 0;
                            foreach (BM_Component component in formula.InitialFormula)
                            {
                                fc[i] = new BM_DAL_Transaction_FormulaComponent();
                                fc[i].Colorant = component.Colorant;
                                fc[i].GallonShots = component.GallonShots;
                                i += 1;
                            }

                            _dalTransaction.SaveToQueue(retailerNumber,
                                                        transaction.Transaction_Id, transaction.Dispense_Id, transaction.Transaction_Date,
                                                        transaction.Transaction_Type,
                                                        transaction.Dispense_Quantity, transaction.Dispense_Date,
                                                        target.CompanyCode, target.ColorNumber, target.ColorName,
                                                        formula.ProductCode, formula.Base, formula.Size,
                                                        transaction.Dispenser_Type, transaction.Dispenser_Vendor, transaction.Dispenser_Direct,
                                                        fc);
                        }
                    }
                }

                _dalTransaction.CommitDBTransaction();
            }
            catch
            {
                // Rolls back and then rethrows, so the caller sees the original exception. The
                // finally block disposes the transaction after both success and failure.
                _dalTransaction.RollbackDBTransaction();
                throw;
            }
            finally
            {
                _dalTransaction.DisposeDBTransaction(true);
            }
        }
        #endregion // Public Methods
    }
}
