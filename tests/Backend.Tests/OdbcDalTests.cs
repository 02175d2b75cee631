using System;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using JALRERIX.Common.Data;
using Xunit;

namespace Backend.Tests
{
    /// <summary>BM_Base_DAL_ODBC against the PostgreSQL that .ci/run starts, named BackendTestOdbc in App.config.</summary>
    public class OdbcDalTests
    {
        private const string Conn = "BackendTestOdbc";
        private readonly string _table = "bm_odbc_" + Guid.NewGuid().ToString("N").Substring(0, 8);

        private OdbcParameter Text(string value) { return BM_Base_DAL_ODBC.CreateParameter("p", OdbcType.VarChar, value, 40, 0); }

        [Fact]
        public void Executes_queries_and_non_queries_with_parameters_and_transactions()
        {
            BM_Base_DAL_ODBC.ExecuteNonQuery(Conn, "CREATE TABLE " + _table + " (id serial PRIMARY KEY, name varchar(40), qty int)", CommandType.Text);
            try
            {
                Assert.Equal(1, BM_Base_DAL_ODBC.ExecuteNonQuery(Conn, "INSERT INTO " + _table + " (name, qty) VALUES (?, ?)", CommandType.Text,
                    Text("white"), BM_Base_DAL_ODBC.CreateParameter("q", OdbcType.Int, 4)));
                BM_Base_DAL_ODBC.ExecuteNonQuery(Conn, "INSERT INTO " + _table + " (name, qty) VALUES ('black', 9)", CommandType.Text);

                using (OdbcConnection conn = BM_Base_DAL_ODBC.GetConnection(Conn))
                {
                    conn.Open();
                    OdbcTransaction tx = conn.BeginTransaction();
                    Assert.Equal(2, BM_Base_DAL_ODBC.ExecuteNonQuery(tx, "UPDATE " + _table + " SET qty = qty + 1", CommandType.Text));
                    tx.Rollback();
                    tx = conn.BeginTransaction();
                    BM_Base_DAL_ODBC.ExecuteNonQuery(tx, "DELETE FROM " + _table + " WHERE name = ?", CommandType.Text, Text("black"));
                    Assert.Equal(ConnectionState.Open, conn.State);
                    tx.Commit();
                }

                using (OdbcDataReader reader = BM_Base_DAL_ODBC.ExecuteReader(Conn, "SELECT name, qty FROM " + _table, CommandType.Text))
                {
                    Assert.True(reader.Read());
                    Assert.Equal("white", reader.GetString(0));
                    Assert.Equal(4, reader.GetInt32(1));
                    Assert.False(reader.Read());
                }

                DataTable dt = BM_Base_DAL_ODBC.ExecuteDataTable(Conn, "SELECT qty FROM " + _table + " WHERE name = ?", CommandType.Text, Text("white"));
                Assert.Equal(4, Convert.ToInt32(Assert.Single(dt.Rows.Cast<DataRow>())["qty"]));

                DataSet ds = BM_Base_DAL_ODBC.ExecuteDataSet(Conn, "SELECT name FROM " + _table, CommandType.Text);
                Assert.Equal("white", ds.Tables[0].Rows[0]["name"]);
            }
            finally
            {
                BM_Base_DAL_ODBC.ExecuteNonQuery(Conn, "DROP TABLE " + _table, CommandType.Text);
            }
        }

        [Fact]
        public void Unknown_connection_and_unsafe_column_text_are_refused()
        {
            var ex = Assert.Throws<ConfigurationErrorsException>(() => BM_Base_DAL_ODBC.GetConnection("NoSuchConnection"));
            Assert.Contains("Invalid connection name \"NoSuchConnection\"", ex.Message);

            var refused = Assert.Throws<Exception>(() => BM_Base_DAL_ODBC.AddTableColumn(Conn, "qty", "orders", "ALTER TABLE orders ADD quantity int"));
            Assert.Equal("Verify column and table name parameters against Sql parameter", refused.Message);
        }
    }
}
