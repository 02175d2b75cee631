using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using JALRERIX.COLORx.Color;
using JALRERIX.COLORx.Common;
using JALRERIX.COLORx.Transactions;
using JALRERIX.Common.System;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Records the calls BM_TransactionList makes and answers with tables shaped like ColorTrans.sql;
    /// SQL Server and Jet are not on these machines.
    /// </summary>
    public class RecordingDal : IBM_DAL_Transaction
    {
        public readonly List<string> Calls = new List<string>();
        public readonly List<object[]> Queued = new List<object[]>();
        public bool FailOnQueue;

        public void CreateDBTransaction() { Calls.Add("Create"); }
        public void RollbackDBTransaction() { Calls.Add("Rollback"); }
        public void CommitDBTransaction() { Calls.Add("Commit"); }
        public void DisposeDBTransaction(bool closeConnection = true) { Calls.Add("Dispose:" + closeConnection); }

        public DataTable GetTransactions()
        {
            var dt = new DataTable();
            foreach (string c in new[] { "JobColor_Id", "DispenserLog_Id", "Dispense_Quantity" }) dt.Columns.Add(c, typeof(int));
            dt.Columns.Add("JobColor_Date", typeof(DateTime));
            foreach (string c in new[] { "JobColor_Type", "Company_Code", "Color_Number", "Color_Name", "Product_Code", "Base", "Size", "Dispenser_Type" }) dt.Columns.Add(c, typeof(string));
            dt.Columns.Add("Dispenser_Direct", typeof(bool));
            dt.Columns.Add("DeltaE", typeof(decimal));
            dt.Rows.Add(11, 101, 2, new DateTime(2026, 1, 5), "C", "ACME", "SW 6244", "Naval", "INT-EGG", "3", "GAL", "Fluid", true, 0.42m);
            dt.Rows.Add(12, 102, 1, new DateTime(2026, 1, 6), "B", "ACME", "B-2", "Base white", "INT-EGG", "1", "QT", "Fluid", false, DBNull.Value);
            dt.Rows.Add(13, 103, 1, new DateTime(2026, 1, 7), "M", "ACME", "M-1", "Matched", "EXT-SAT", "2", "GAL", "Fluid", false, 1.5m);
            return dt;
        }

        public DataTable GetTransactions(DateTime startDate, DateTime endDate) { Calls.Add("Range"); return GetTransactions(); }

        public DataTable GetFormula()
        {
            var dt = new DataTable();
            dt.Columns.Add("JobColor_Id", typeof(int));
            dt.Columns.Add("Colorant", typeof(string));
            dt.Columns.Add("Gallon_Shots", typeof(decimal));
            dt.Rows.Add(11, "B", 12.5m);
            dt.Rows.Add(11, "KX", 3m);
            dt.Rows.Add(12, "W", 1m);
            dt.Rows.Add(13, "R", 7.25m);
            return dt;
        }

        public DataTable GetFormula(DateTime startDate, DateTime endDate) { return GetFormula(); }
        public void AddRetailerNumber() { Calls.Add("AddRetailer"); }
        public string GetRetailerNumber() { return "R-77"; }
        public void SaveRetailerNumber(string retailerNumber) { Calls.Add("SaveRetailer:" + retailerNumber); }

        public void SaveToQueue(string retailerId, int transactionId, int dispenseId, DateTime transactionDate, string transactionType,
            int dispenseQuantity, DateTime dispenseDate, string companyCode, string colorNumber, string colorName,
            string productCode, string Base, string size, string dispenserType, string dispenserVendor, bool dispenserDirect,
            params BM_DAL_Transaction_FormulaComponent[] FormulaComponents)
        {
            if (FailOnQueue) throw new InvalidOperationException("queue is full");
            Queued.Add(new object[] { retailerId, transactionId, transactionType, colorNumber, productCode, dispenserDirect, FormulaComponents });
        }
    }

    /// <summary>JALRERIX.COLORx.Transactions with the DAL assemblies and the COLORx items.</summary>
    public class COLORxTransactionsTests
    {
        private static readonly FieldInfo DalField = typeof(BM_TransactionList).GetField("_dalTransaction", BindingFlags.NonPublic | BindingFlags.Instance);

        private static BM_TransactionList ListOn(RecordingDal dal, BM_DatabaseType type = BM_DatabaseType.Database_SQL)
        {
            var list = new BM_TransactionList(type);
            DalField.SetValue(list, dal);
            return list;
        }

        [Fact]
        public void Loads_the_DAL_assembly_of_each_database_type_by_name()
        {
            Assert.IsType<JALRERIX.COLORx.DAL.Transactions.SQL.BM_DAL_Transaction>(DalField.GetValue(new BM_TransactionList(BM_DatabaseType.Database_SQL)));
            Assert.IsType<JALRERIX.COLORx.DAL.Transactions.Access.BM_DAL_Transaction>(DalField.GetValue(new BM_TransactionList(BM_DatabaseType.Database_Access)));
            var ex = Assert.Throws<Exception>(() => new BM_TransactionList(BM_DatabaseType.Database_Xml));
            Assert.Equal("Database Type has not been implemented", ex.Message);
        }

        [Theory]
        [InlineData(BM_DatabaseType.Database_SQL)]
        [InlineData(BM_DatabaseType.Database_Access)]
        public void GetTransactions_maps_transaction_target_formula_and_components(BM_DatabaseType type)
        {
            var list = ListOn(new RecordingDal(), type);
            list.GetTransactions();

            Assert.Equal(3, list.Count);
            BM_Transaction first = list[0];
            Assert.Equal(11, first.Transaction_Id);
            Assert.Equal(101, first.Dispense_Id);
            Assert.Equal(new DateTime(2026, 1, 5), first.Transaction_Date);
            Assert.True(first.Dispenser_Direct);
            BM_ColorTarget target = Assert.Single(first.ColorTargetList);
            Assert.Equal("SW 6244", target.ColorNumber);
            BM_ColorFormula formula = Assert.Single(target.FormulaList);
            Assert.Equal("INT-EGG", formula.ProductCode);
            Assert.Equal(0.42m, formula.DeltaE);
            Assert.Equal(new[] { "B", "KX" }, new[] { formula.InitialFormula[0].Colorant, formula.InitialFormula[1].Colorant });
            Assert.Equal(12.5m, formula.InitialFormula[0].GallonShots);
            Assert.Empty(formula.CorrectionFormula);

            // only colour (C) and matched (M) transactions take their components
            Assert.Empty(Assert.Single(list[1].ColorTargetList[0].FormulaList).InitialFormula);
            Assert.Equal("R", Assert.Single(list[2].ColorTargetList[0].FormulaList[0].InitialFormula).Colorant);
        }

        [Fact]
        public void A_date_range_must_not_end_before_it_starts()
        {
            var dal = new RecordingDal();
            var list = ListOn(dal);
            var ex = Assert.Throws<Exception>(() => list.GetTransactions(new DateTime(2026, 2, 1), new DateTime(2026, 1, 1)));
            Assert.Equal("End Date must be greater than or equal to Start Date", ex.Message);
            list.GetTransactions(new DateTime(2026, 1, 1), new DateTime(2026, 1, 1));
            Assert.Equal(new[] { "Range" }, dal.Calls);
            Assert.Equal(3, list.Count);
        }

        [Fact]
        public void SaveToQueue_queues_every_formula_in_one_committed_transaction()
        {
            var dal = new RecordingDal();
            var list = ListOn(dal);
            list.GetTransactions();
            list.AddRetailerNumber();
            list.SaveRetailerNumber("R-77");
            list.SaveToQueue(list.GetRetailerNumber());

            Assert.Equal(new[] { "AddRetailer", "SaveRetailer:R-77", "Create", "Commit", "Dispose:True" }, dal.Calls);
            Assert.Equal(3, dal.Queued.Count);
            object[] first = dal.Queued[0];
            Assert.Equal(new object[] { "R-77", 11, "C", "SW 6244", "INT-EGG", true }, new[] { first[0], first[1], first[2], first[3], first[4], first[5] });
            var components = (BM_DAL_Transaction_FormulaComponent[])first[6];
            Assert.Equal(2, components.Length);
            Assert.Equal("KX", components[1].Colorant);
            Assert.Equal(3m, components[1].GallonShots);
        }

        [Fact]
        public void SaveToQueue_rolls_back_and_rethrows_when_the_DAL_fails()
        {
            var dal = new RecordingDal { FailOnQueue = true };
            var list = ListOn(dal);
            list.GetTransactions();
            Assert.Throws<InvalidOperationException>(() => list.SaveToQueue("R-77"));
            Assert.Equal(new[] { "Create", "Rollback", "Dispose:True" }, dal.Calls);
        }
    }
}
