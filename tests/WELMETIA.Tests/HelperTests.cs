/*
 * Checks two data-access helpers against bad SQL, and checks HttpRequest.POST against a local
 * HttpListener. The first test expects DBhelp to hide a failing statement by returning an empty
 * DataTable or false, while MSSQLHelper lets the SqlException out. The second test reserves a free
 * loopback port and serves one request on a background task. It then compares the method and form
 * body the server saw with the body POST returned.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace WELMETIA.Tests
{
    /// <summary>DBhelp and MSSQLHelper on a failing statement, and HttpRequest.POST as the check button uses it.</summary>
    [Collection("database")]
    public class HelperTests
    {
        [Fact]
        public void DbhelpSwallowsAFailingStatementWhileMssqlHelperThrows()
        {
            DataTable dt = DBhelp.Getdt("select * from no_such_table");

            Assert.Empty(dt.Columns);
            Assert.Empty(dt.Rows);
            Assert.False(DBhelp.SaveSql("update no_such_table set a = 1"));
            // The where clause targets UserID -1, which is meant to match no row, so true here
            // shows SaveSql reporting success for a statement that runs even when it changes
            // nothing.
            Assert.True(DBhelp.SaveSql("update tb_Friend set UserID = 1 where UserID = -1"));
            Assert.Throws<SqlException>(() => MSSQLHelper.ExecuteSql("update no_such_table set a = 1"));
        }

        [Fact]
        public async Task PostSendsTheFormFieldsAndReturnsTheBody()
        {
            // Binding port 0 lets the system pick a free port, and the probe is stopped at once so
            // HttpListener can take that port, since an HttpListener prefix needs an explicit
            // port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string received = null;
            // GetContext blocks until a request arrives, so the server runs on a pool thread while
            // POST runs here; awaiting server before the asserts makes sure received has been set.
            Task server = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                using (var reader = new StreamReader(context.Request.InputStream))
                    received = context.Request.HttpMethod + " " + reader.ReadToEnd();
                byte[] body = Encoding.UTF8.GetBytes("{\"code\":\"200\"}");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });

            // The last value holds &, =, space and +, which the expected body shows as %26, %3D, +
            // and %2B; the fields appear in insertion order.
            var form = new Dictionary<string, string> { { "key", "all" }, { "count", "13" }, { "page", "1" }, { "word", "a&b=c d+" } };
            string result = HttpRequest.POST("http://127.0.0.1:" + port + "/alllist", form);
            await server;
            listener.Stop();

            Assert.Equal("POST key=all&count=13&page=1&word=a%26b%3Dc+d%2B", received);
            Assert.Equal("{\"code\":\"200\"}", result);
        }
    }
}
