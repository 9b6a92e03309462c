/*
 * Checks that StandardWebRequest.FetchData downloads a URL and decodes the body as UTF-8. A
 * one-shot HttpListener on a free loopback port serves non-ASCII text plus the request path, so
 * both the decoding and the path can be checked.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Selvonex.Web;
using Xunit;

public class StandardWebRequestTests
{
    [Fact]
    public void FetchData_ReadsTheResponseAsUtf8()
    {
        // Binding to port 0 lets the OS choose a free port, which is then released for
        // HttpListener to use.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        try
        {
            var serve = Task.Run(() =>
            {
                var context = listener.GetContext();
                // The non-ASCII letters make the test fail if the body were decoded as anything
                // other than UTF-8.
                var body = Encoding.UTF8.GetBytes("Grüße " + context.Request.Url.AbsolutePath);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });

            var request = new StandardWebRequest();
            Assert.Null(request.Content);
            request.FetchData("http://127.0.0.1:" + port + "/hello");
            Assert.Equal("Grüße /hello", request.Content);
            // Waiting on the server task brings any exception from the serving side into the test.
            serve.Wait();
        }
        finally
        {
            // Closing the listener also ends a GetContext that is still waiting if the request
            // never arrived.
            listener.Close();
        }
    }
}
