using System;
using System.Data;
using System.Data.Common;

using JALRERIX.Common.Data;

namespace JALRERIX.COLORx.Common
{
    /// <summary>
    /// Represents a component of the formula
    /// </summary>
    public class BM_DAL_Transaction_FormulaComponent
    {
        /// <summary>
        /// Gets/Sets the Colorant Code of the component
        /// </summary>
        public String Colorant { get; set; }
        /// <summary>
        /// Gets/Sets the Gallon Shots of the component
        /// </summary>
        public Decimal GallonShots { get; set; }
    }

    #region IBM_DAL_Transaction interface
    /// <summary>
    /// The public interface to access the Transaction Data Layer
    /// </summary>
    public interface IBM_DAL_Transaction
    {
        #region Transaction Methods

        #region Transaction Phase Calls

        /// <summary>
        /// Public Data Access Method to create a DbTransaction
        /// </summary>
        void CreateDBTransaction();
        /// <summary>
        /// Public Data Access Method to rollback a DbTransaction
        /// </summary>
        void RollbackDBTransaction();
        /// <summary>
        /// Public Data Access Method to commit a DbTransaction
        /// </summary>
        void CommitDBTransaction();
        /// <summary>
        /// Public Data Access Method to dispose of a DbTransaction
        /// </summary>
        void DisposeDBTransaction(bool closeConnection = true);

        #endregion

        #region Select
        /// <summary>
        /// Gets the transactions.
        /// </summary>
        /// <returns></returns>
        DataTable GetTransactions();
        /// <summary>
        /// Gets the transactions.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns></returns>
        DataTable GetTransactions(DateTime startDate, DateTime endDate);
        /// <summary>
        /// Gets the formula.
        /// </summary>
        /// <returns></returns>
        DataTable GetFormula();
        /// <summary>
        /// Gets the formula.
        /// </summary>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <returns></returns>
        DataTable GetFormula(DateTime startDate, DateTime endDate);
        #endregion

        #region Insert

        /// <summary>
        /// Adds the retailer number.
        /// </summary>
        void AddRetailerNumber();
        /// <summary>
        /// Gets the retailer number.
        /// </summary>
        /// <returns></returns>
        string GetRetailerNumber();
        /// <summary>
        /// Saves the retailer number.
        /// </summary>
        /// <param name="retailerNumber"></param>
        void SaveRetailerNumber(string retailerNumber);
        /// <summary>
        /// Saves to queue.
        /// </summary>
        /// <param name="retailerId">The retailer id.</param>
        /// <param name="transactionId">The transaction id.</param>
        /// <param name="dispenseId">The dispense id.</param>
        /// <param name="transactionDate">The transaction date.</param>
        /// <param name="transactionType">Type of the transaction.</param>
        /// <param name="dispenseQuantity">The dispense quantity.</param>
        /// <param name="dispenseDate">The dispense date.</param>
        /// <param name="companyCode">The company code.</param>
        /// <param name="colorNumber">The color number.</param>
        /// <param name="colorName">Name of the color.</param>
        /// <param name="productCode">The product code.</param>
        /// <param name="Base">The base.</param>
        /// <param name="size">The size.</param>
        /// <param name="dispenserType">Type of the dispenser.</param>
        /// <param name="dispenserVendor">The dispenser vendor.</param>
        /// <param name="dispenserDirect">if set to <c>true</c> [dispenser direct].</param>
        /// <param name="FormulaComponents">The formula components.</param>
        void SaveToQueue(string retailerId,
            int transactionId, int dispenseId, 
            DateTime transactionDate, string transactionType, 
            int dispenseQuantity, DateTime dispenseDate, 
            string companyCode, string colorNumber, string colorName, 
            string productCode, string Base, string size, 
            string dispenserType, string dispenserVendor, bool dispenserDirect, 
            params BM_DAL_Transaction_FormulaComponent[] FormulaComponents);
        #endregion 

        #endregion

    }
    #endregion
}
