/*
 * Tests AccessDB against a fresh sample file and HttpService against a live listener on the
 * loopback address. SetUp gives every AccessDB test its own folder, file and open database, so the
 * row changed by the Exec test reaches no other test. The HTTP test picks a free port and serves
 * from a background thread. It waits until the service answers, then checks dispatch by method and
 * path, the 500 after a failing handler and the 404 reply.
 */
using System;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using AccessExport.Components;
using NUnit.Framework;

namespace AccessExport
{
    /// <summary>
    /// AccessDB on a file made from stubs/sample.sql.
    /// </summary>
    [TestFixture]
    public class AccessDBTests
    {
        string dir;
        AccessDB db;

        [SetUp]
        public void SetUp()
        {
            dir = SampleFile.NewFolder();
            db = new AccessDB(SampleFile.Create(dir));
            db.Open();
        }

        [TearDown]
        public void TearDown()
        {
            // The database is disposed before its folder is deleted, so its file is no longer held
            // open.
            db.Dispose();
            Directory.Delete(dir, true);
        }

        [Test]
        public void GetDatabasesListsUserTablesOnly()
        {
            string[] tables = db.GetDatabases();

            Assert.That(tables, Does.Contain("t_order").And.Contain("t_zzw_w05_form"));
            // MSysForms is in the file, holding the form designs, but must not be listed.
            Assert.That(tables, Does.Not.Contain("MSysForms"));
        }

        [Test]
        public void SchemaColumnsComeInOrdinalOrder()
        {
            // The stub's Columns rowset is sorted by name (amount, customer, order_date, order_no,
            // paid), so the order asserted here shows that GetSchemaColumns restores ordinal
            // order.
            var columns = db.GetSchemaColumns("t_order");

            Assert.That(columns.Select(c => c.ColumnName), Is.EqualTo(new[] { "order_no", "customer", "amount", "order_date", "paid" }));
            Assert.That(columns.Select(c => c.IsPrimaryKey), Is.EqualTo(new[] { true, false, false, false, false }));
            Assert.That(columns[0].ColumnType, Is.EqualTo(OleDbType.WChar));
            Assert.That(columns.Take(2).Select(c => c.ColumnLength), Is.EqualTo(new[] { 20, 40 }));
            Assert.That(columns[4].ColumnType, Is.EqualTo(OleDbType.Boolean));
            Assert.That(columns[4].HasDefault, Is.True);
        }

        [Test]
        public void SchemaIndexesMergeTheirColumns()
        {
            // The stub's Indexes rowset has one row per index column, so ix_order_customer arrives
            // as two rows that must merge into one entry, in column position order.
            var indexes = db.GetSchemaIndexes("t_order");

            Assert.That(indexes["ix_order_customer"].ColumnList, Is.EqualTo(new[] { "customer", "order_date" }));
            Assert.That(indexes["ix_order_customer"].PrimaryKey, Is.False);
            Assert.That(indexes.Values.Single(i => i.PrimaryKey).ColumnList, Is.EqualTo(new[] { "order_no" }));
        }

        [Test]
        public void PrimaryKeyIsEmptyWithoutOne()
        {
            Assert.That(db.GetPrimaryKey("t_order"), Is.EqualTo("order_no"));
            // A table without a primary key gives an empty string, not null.
            Assert.That(db.GetPrimaryKey("t_order_line"), Is.EqualTo(""));
        }

        [Test]
        public void ExecReturnsTheRowsItChanged()
        {
            Assert.That(db.Exec("update t_order_line set item = 'Washers' where order_no = 'A-001'"), Is.EqualTo(2));
        }

        [Test]
        public void FindOneBindsParametersInOrder()
        {
            // The "?" marks bind by position: "Acme" to customer, 100 to amount. The paid value, a
            // bool from the stub reader, comes back as the text "True".
            var row = db.FindOne("select * from t_order where customer = ? and amount > ?", "Acme", 100);

            Assert.That(row["order_no"], Is.EqualTo("A-001"));
            Assert.That(row["paid"], Is.EqualTo("True"));
            Assert.That(db.FindOne("select * from t_order where customer = ? and amount > ?", "Acme", 200), Is.Null);
        }
    }

    /// <summary>
    /// HttpService on 127.0.0.1, started in a background thread.
    /// </summary>
    [TestFixture]
    public class HttpServiceTests
    {
        [Test]
        public void DispatchesByMethodAndPath()
        {
            // Port 0 makes the operating system pick a free port; the listener is stopped at once
            // so HttpService can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var service = new HttpService("127.0.0.1", port.ToString());
            service.GET("/ping", context => Write(context, "pong"));
            service.POST("/echo", context => Write(context, new StreamReader(context.Request.InputStream).ReadToEnd()));
            service.GET("/fail", context => throw new InvalidOperationException("handler failed"));
            new Thread(service.Start) { IsBackground = true }.Start();

            using (var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/"), Timeout = TimeSpan.FromSeconds(10) })
            {
                HttpResponseMessage ping = null;
                // Until the service listens, each refused request surfaces from .Result as an
                // AggregateException. Up to 50 tries 100 ms apart give it about 5 seconds; if all
                // fail, ping stays null and the assertion below throws.
                for (int i = 0; ping == null && i < 50; i++)
                {
                    try
                    {
                        ping = client.GetAsync("ping").Result;
                    }
                    catch (AggregateException)
                    {
                        Thread.Sleep(100);
                    }
                }
                Assert.That(ping.Content.ReadAsStringAsync().Result, Is.EqualTo("pong"));

                var echo = client.PostAsync("echo", new StringContent("hello")).Result;
                Assert.That(echo.Content.ReadAsStringAsync().Result, Is.EqualTo("hello"));

                // A throwing handler gives 500, and the next ping shows the service still answers.
                Assert.That(client.GetAsync("fail").Result.StatusCode, Is.EqualTo(HttpStatusCode.InternalServerError));
                Assert.That(client.GetAsync("ping").Result.StatusCode, Is.EqualTo(HttpStatusCode.OK));

                // /echo is registered only for POST, so this GET gets the 404 reply.
                var missing = client.GetAsync("echo").Result;
                Assert.That(missing.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
                Assert.That(missing.Content.ReadAsStringAsync().Result, Is.EqualTo("not found 404"));
            }
        }

        static void Write(HttpListenerContext context, string text)
        {
            byte[] body = System.Text.Encoding.UTF8.GetBytes(text);
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
