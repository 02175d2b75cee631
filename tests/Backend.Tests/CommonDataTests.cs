using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JALRERIX.Common.Data;
using JALRERIX.Update.Agent.Common;
using Xunit;

namespace Backend.Tests
{
    public class OrderLine : BM_BaseDataItem
    {
        [BM_ColumnAttributes_SQL("line_sku")] public string Sku { get; set; }
        [BM_ColumnAttributes_SQL("line_qty")] public int Qty { get; set; }
    }

    public class OrderLineList : BM_BaseDataList<OrderLine> { }

    public class Order : BM_BaseDataItem
    {
        [BM_ColumnAttributes_SQL("order_id")] [BM_ColumnAttributes_Access("OrderId")] public int Id { get; set; }
        [BM_ColumnAttributes_SQL("order_total")] public decimal Total { get; set; }
        public string Untagged { get; set; }
        private OrderLineList _lines = new OrderLineList();
        public OrderLineList Lines { get { return _lines; } }
    }

    public class OrderList : BM_BaseDataList<Order> { }

    public class Shipment
    {
        [BM_ColumnAttributes_SQL("ship_id")] [BM_ColumnAttributes_Access("ShipId")] public int Id { get; set; }
        public DateTime? Shipped { get; set; }
    }

    public class LogEntry : BM_LogItem { }

    /// <summary>JALRERIX.Common.Data: mapping, BM_Data, BM_XML, BM_Log, comparer, enum text, binding converters.</summary>
    public class CommonDataTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bm_data_" + Guid.NewGuid().ToString("N"));

        public CommonDataTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        private static DataTable OrderTable()
        {
            var dt = new DataTable();
            dt.Columns.Add("order_id", typeof(long));
            dt.Columns.Add("order_total", typeof(double));
            dt.Columns.Add("line_sku", typeof(string));
            dt.Columns.Add("line_qty", typeof(short));
            dt.Columns.Add("OrderId", typeof(int));
            dt.Rows.Add(7L, 12.5, "RED-1", (short)3, 70);
            dt.Rows.Add(8L, DBNull.Value, DBNull.Value, DBNull.Value, 80);
            dt.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            return dt;
        }

        [Fact]
        public void FillList_maps_typed_items_and_their_nested_lists_by_attribute_type()
        {
            var orders = new OrderList();
            Assert.True(orders.FillList(OrderTable(), typeof(BM_ColumnAttributes_SQL)));

            // the all-null row maps nothing and is skipped
            Assert.Equal(2, orders.Count);
            Assert.Equal(7, orders[0].Id);
            Assert.Equal(12.5m, orders[0].Total);
            Assert.Null(orders[0].Untagged);
            Assert.Equal("RED-1", Assert.Single(orders[0].Lines).Sku);
            Assert.Equal(3, orders[0].Lines[0].Qty);
            Assert.Empty(orders[1].Lines);
            Assert.Equal(0m, orders[1].Total);

            // the other attribute type reads other columns
            orders.FillList(OrderTable(), typeof(BM_ColumnAttributes_Access));
            Assert.Equal(new[] { 70, 80 }, new[] { orders[0].Id, orders[1].Id });

            // without recursion the nested list is kept as it is
            var order = new Order();
            order.Lines.Add(new OrderLine());
            Assert.True(order.MapDataColumns(OrderTable().Rows[1], typeof(BM_ColumnAttributes_SQL), false));
            Assert.Equal(8, order.Id);
            Assert.Single(order.Lines);

            // the table overload maps the row at the index, the first included, by any column attribute
            var line = new OrderLine();
            Assert.True(line.MapDataColumns(OrderTable(), 0));
            Assert.Equal("RED-1", line.Sku);
            Assert.False(line.MapDataColumns(OrderTable(), 3));
        }

        [Fact]
        public void FillList_rejects_an_attribute_type_that_is_not_a_column_attribute_and_keeps_the_list_on_null_input()
        {
            var orders = new OrderList();
            orders.FillList(OrderTable(), typeof(BM_ColumnAttributes_SQL));
            var ex = Assert.Throws<Exception>(() => orders.FillList(OrderTable(), typeof(ObsoleteAttribute)));
            Assert.Equal("Column Attribute Type is not of type BM_ColumnAttributes", ex.Message);
            Assert.Throws<Exception>(() => new Order().MapDataColumns(OrderTable().Rows[0], typeof(string)));

            Assert.False(orders.FillList((DataTable)null, typeof(BM_ColumnAttributes_SQL)));
            Assert.False(orders.FillList(OrderTable().Rows[0], null));
            Assert.Equal(2, orders.Count);
            Assert.False(new Order().MapDataColumns(OrderTable().Rows[0]));
        }

        [Fact]
        public void FillList_of_rows_clears_once_and_appends_each_row()
        {
            var orders = new OrderList();
            orders.FillList(OrderTable(), typeof(BM_ColumnAttributes_SQL));
            DataTable dt = OrderTable();
            orders.FillList(dt.Select("order_id = 8"), typeof(BM_ColumnAttributes_SQL));
            Assert.Equal(8, Assert.Single(orders).Id);

            orders.FillList(dt.Rows[0], typeof(BM_ColumnAttributes_SQL));
            Assert.Equal(2, orders.Count);
            orders.FillList(dt.Rows[0], typeof(BM_ColumnAttributes_SQL), true);
            Assert.Equal(7, Assert.Single(orders).Id);
        }

        [Fact]
        public void BM_Data_builds_schema_rows_and_collections_from_a_type()
        {
            DataTable dt = BM_Data.CreateDataTable<BM_ReleaseItem>(new BM_ReleaseItem());
            Assert.Equal("BM_ReleaseItem", dt.TableName);
            Assert.False(dt.Columns.Contains("ReleaseDownloadPercent"));
            Assert.False(dt.Columns.Contains("ReleaseStatus_GetAsEnum"));
            Assert.True(dt.Columns["ReleaseId"].AutoIncrement);
            Assert.Equal(typeof(long), dt.Columns["ReleaseDownloadSize"].DataType);

            var a = new BM_ReleaseItem { ReleaseId = 99, ReleaseName = "Tinter", ReleaseDownloadSize = 2048 };
            DataRow row = BM_Data.CreateDataRow<BM_ReleaseItem>(a, dt);
            BM_Data.CreateDataRow<BM_ReleaseItem>(new BM_ReleaseItem { ReleaseName = "Formula" }, dt);
            Assert.Same(row, dt.Rows[0]);
            Assert.Equal(new object[] { 1, 2 }, new[] { dt.Rows[0]["ReleaseId"], dt.Rows[1]["ReleaseId"] });

            Collection<BM_ReleaseItem> items = BM_Data.FillCollection<BM_ReleaseItem>(dt, null);
            Assert.Equal(new[] { "Tinter", "Formula" }, new[] { items[0].ReleaseName, items[1].ReleaseName });
            Assert.Equal(2048, items[0].ReleaseDownloadSize);
            Assert.Null(BM_Data.FillCollection<BM_ReleaseItem>(dt.Clone(), null));

            Assert.True(BM_Data.IsDataTableInSynch<BM_ReleaseItem>(dt));
            dt.Columns.Remove("ReleaseHelp");
            Assert.False(BM_Data.IsDataTableInSynch<BM_ReleaseItem>(dt));
            DataTable wrongType = BM_Data.CreateDataTable<BM_ReleaseItem>(null);
            wrongType.Columns.Remove("ReleaseStatus");
            wrongType.Columns.Add("ReleaseStatus", typeof(string));
            Assert.False(BM_Data.IsDataTableInSynch<BM_ReleaseItem>(wrongType));

            // a property with several column attributes and a nullable property
            DataTable shipments = BM_Data.CreateDataTable<Shipment>(null);
            Assert.Equal(typeof(DateTime), shipments.Columns["Shipped"].DataType);
            BM_Data.CreateDataRow<Shipment>(new Shipment(), shipments);
            BM_Data.CreateDataRow<Shipment>(new Shipment { Shipped = new DateTime(2026, 1, 2) }, shipments);
            Assert.Equal(DBNull.Value, shipments.Rows[0]["Shipped"]);
            Assert.Equal(new DateTime(2026, 1, 2), BM_Data.FillCollection<Shipment>(shipments, null)[1].Shipped);
            Assert.True(BM_Data.IsDataTableInSynch<Shipment>(shipments));
        }

        [Fact]
        public void BM_XML_writes_appends_and_reads_real_files()
        {
            string file = Path.Combine(_dir, "log.xml");
            var xml = new BM_XML();
            Assert.Null(xml.ReadXML(file));
            Assert.False(xml.IsXMLInSynch<LogEntry>(file));

            xml.WriteXML<LogEntry>(file, (object)new LogEntry { EventId = 1, EventText = "first" });
            xml.AppendXML<LogEntry>(file, (object)new LogEntry { EventId = 2, EventText = "second" });
            xml.AppendXML<LogEntry>(file, new Collection<LogEntry> { new LogEntry { EventId = 3 }, new LogEntry { EventId = 4 } });

            DataTable table = xml.ReadXML(file);
            Assert.Equal(4, table.Rows.Count);
            Assert.Equal(0, xml.ReadXMLSchema(file).Rows.Count);
            Assert.Equal(typeof(int), xml.ReadXMLSchema(file).Columns["EventId"].DataType);
            Assert.True(xml.IsXMLInSynch<LogEntry>(file));
            Assert.False(xml.IsXMLInSynch<OrderLine>(file));

            var read = xml.ReadXML<LogEntry>(file, new Collection<LogEntry>());
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { read[0].EventId, read[1].EventId, read[2].EventId, read[3].EventId });
            Assert.Equal("second", read[1].EventText);

            // WriteXML replaces the rows and keeps the file's schema
            xml.WriteXML<LogEntry>(file, new Collection<LogEntry> { new LogEntry { EventId = 9 } });
            Assert.Equal(9, Assert.Single(xml.ReadXML<LogEntry>(file, null)).EventId);

            // an empty collection writes a file with the schema and no rows
            string empty = Path.Combine(_dir, "empty.xml");
            xml.WriteXML<LogEntry>(empty, new Collection<LogEntry>());
            Assert.True(xml.IsXMLInSynch<LogEntry>(empty));
            Assert.Equal(0, xml.ReadXML(empty).Rows.Count);

            File.WriteAllText(file, "<not xml");
            var ex = Assert.Throws<Exception>(() => xml.ReadXML(file));
            Assert.Equal("Unable to read file: " + file, ex.Message);
        }

        [Fact]
        public void BM_Log_appends_and_reads_through_the_constructor_file_name()
        {
            string file = Path.Combine(_dir, "agent.log.xml");
            var log = new BM_Log<LogEntry>(file);
            Assert.True(log.AppendToLog(null));
            Assert.True(File.Exists(file));
            var when = new DateTime(2026, 3, 4, 5, 6, 7);
            BM_LogItem item = log.AddToLog(when, 1, "DownloadColoRx", "AA", "DownloadStarted");
            Assert.IsType<LogEntry>(item);
            Assert.True(log.AppendToLog(null));
            Assert.True(log.AppendToLog(""));

            log.AddToLog(when, 2, "CheckColoRxAvailable", "BB", "DownloadCompleted");
            Assert.True(log.AppendToLog(null));

            // each entry is written once, also after ReadLog loaded the file's entries
            var read = new BM_Log<LogEntry>();
            Assert.True(read.ReadLog(file));
            Assert.Equal(2, read.Count);
            Assert.Equal(when, read[0].TimeGenerated);
            Assert.Equal("DownloadCompleted", read[1].StatusText);
            read.AddToLog(when, 3, "", "AA", "");
            Assert.True(read.AppendToLog(file));
            var again = new BM_Log<LogEntry>(file);
            again.ReadLog(null);
            Assert.Equal(new[] { 1, 2, 3 }, again.Select(entry => entry.EventId));

            string bad = Path.Combine(_dir, "bad.xml");
            File.WriteAllText(bad, "<broken");
            var ex = Assert.Throws<Exception>(() => new BM_Log<LogEntry>(bad).ReadLog(""));
            Assert.Equal("Unable to read log file: " + bad, ex.Message);
            ex = Assert.Throws<Exception>(() => log.AppendToLog(bad));
            Assert.Equal("Unable to write log file: " + bad, ex.Message);
        }

        [Fact]
        public void Comparer_enum_text_and_binding_converters()
        {
            var items = new System.Collections.Generic.List<LogEntry> { new LogEntry { EventId = 3 }, new LogEntry { EventId = 5 }, new LogEntry { EventId = 1 } };
            items.Sort(new BM_GenericComparer<LogEntry>("EventId", BM_SortOrder.Ascending));
            Assert.Equal(new[] { 1, 3, 5 }, items.ConvertAll(i => i.EventId));
            items.Sort(new BM_GenericComparer<LogEntry>("EventId", BM_SortOrder.Descending));
            Assert.Equal(new[] { 5, 3, 1 }, items.ConvertAll(i => i.EventId));

            Assert.Equal("Downloaded", EnumRelease.releaseStatus.Downloaded.Description());
            Assert.Equal("Descending", BM_SortOrder.Descending.Description());

            var convert = new BM_DataBinding_ConvertEvents();
            var toDate = new ConvertEventArgs(new TimeSpan(26, 0, 0), typeof(DateTime));
            convert.TimeSpanToDateTime(null, toDate);
            Assert.Equal(DateTime.Now.Date.AddDays(1).AddHours(2), toDate.Value);
            var toSpan = new ConvertEventArgs(new DateTime(2009, 2, 26, 22, 15, 0), typeof(TimeSpan));
            convert.DateTimeToTimeSpan(null, toSpan);
            Assert.Equal(new TimeSpan(22, 15, 0), toSpan.Value);
        }
    }
}
