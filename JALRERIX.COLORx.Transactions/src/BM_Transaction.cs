/*
 * Holds one color transaction record: dispense and dispenser details, software and notes fields,
 * and a list of color targets that is created on first use. Most properties carry two column
 * attributes, one for the SQL store and one for the Access store, and both name the same column.
 * BM_TransactionList passes one of these attribute types to FillList when it loads rows. It later
 * reads these properties and the target list when it writes queue entries. Customer_Id, Site_Id,
 * Job_Id and Employee_Id carry no column attribute.
 */
using System;
using JALRERIX.COLORx.Common;
using JALRERIX.COLORx.Color;
using JALRERIX.COLORx.Transactions;

namespace JALRERIX.COLORx.Transactions
{
    public class BM_Transaction : BM_BaseColoRxItem
    {
        #region Properties

        /// <summary>
        /// Read from the JobColor_Id column. BM_TransactionList also uses this value to pick out
        /// this transaction's rows in the formula table, and sends it with each queue entry.
        /// </summary>
        [BM_ColumnAttributes_SQL_ColorTrans("JobColor_Id")]
        [BM_ColumnAttributes_Access_ColorTrans("JobColor_Id")]
        public int Transaction_Id { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("DispenserLog_Id")]
        [BM_ColumnAttributes_Access_ColorTrans("DispenserLog_Id")]
        public int Dispense_Id { get; set; }

        /// <summary>
        /// Unlike the mapped properties around it, this one carries no column attribute.
        /// </summary>
        public int Customer_Id { get; set; }

        public int Site_Id { get; set; }

        public int Job_Id { get; set; }

        public int Employee_Id { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("JobColor_Date")]
        [BM_ColumnAttributes_Access_ColorTrans("JobColor_Date")]
        public DateTime Transaction_Date { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("Dispense_Date")]
        [BM_ColumnAttributes_Access_ColorTrans("Dispense_Date")]
        public DateTime Dispense_Date { get; set; }

        /// <summary>
        /// BM_TransactionList looks up formula rows only when this is "C" or "M".
        /// </summary>
        [BM_ColumnAttributes_SQL_ColorTrans("JobColor_Type")]
        [BM_ColumnAttributes_Access_ColorTrans("JobColor_Type")]
        public string Transaction_Type { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("Dispense_Quantity")]
        [BM_ColumnAttributes_Access_ColorTrans("Dispense_Quantity")]
        public int Dispense_Quantity { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("Dispenser_Type")]
        [BM_ColumnAttributes_Access_ColorTrans("Dispenser_Type")]
        public string Dispenser_Type { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("Dispenser_Vendor")]
        [BM_ColumnAttributes_Access_ColorTrans("Dispenser_Vendor")]
        public string Dispenser_Vendor { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("Dispenser_Direct")]
        [BM_ColumnAttributes_Access_ColorTrans("Dispenser_Direct")]
        public bool Dispenser_Direct { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("JobColor_SoftwareVer")]
        [BM_ColumnAttributes_Access_ColorTrans("JobColor_SoftwareVer")]
        public string SoftwareVer { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("JobColor_MathEngine")]
        [BM_ColumnAttributes_Access_ColorTrans("JobColor_MathEngine")]
        public string MathEngine { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("JobColor_Deleted")]
        [BM_ColumnAttributes_Access_ColorTrans("JobColor_Deleted")]
        public bool Transaction_Deleted { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("JobColor_Notes")]
        [BM_ColumnAttributes_Access_ColorTrans("JobColor_Notes")]
        public string Transaction_Notes { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("JobColor_TintNumber")]
        [BM_ColumnAttributes_Access_ColorTrans("JobColor_TintNumber")]
        public string Retail_TintNumber { get; set; }

        [BM_ColumnAttributes_SQL_ColorTrans("JobColor_OrderNumber")]
        [BM_ColumnAttributes_Access_ColorTrans("JobColor_OrderNumber")]
        public string Retail_OrderNumber { get; set; }

        /// <summary>
        /// Stays null until ColorTargetList is first read.
        /// </summary>
        private BM_ColorTargetList _ColorTargetList;
        public BM_ColorTargetList ColorTargetList
        {
            get
            {
                // The list is created on first access, so the getter never returns null. The
                // property has no setter, so callers always add to this same instance.
                if (_ColorTargetList == null)
                {
                    _ColorTargetList = new BM_ColorTargetList();
                }
                return _ColorTargetList;
            }
        }
        #endregion // Properties        
    }
}
