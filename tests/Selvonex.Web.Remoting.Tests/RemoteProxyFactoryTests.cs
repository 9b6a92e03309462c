/*
 * Tests the JSON-RPC proxies that RemoteProxyFactory builds for an interface. CalculatorServer
 * answers ICalculator calls on a background thread: it reads each posted request, does the named
 * method and writes back a result or an error under the same id. Secret needs a valid X-WSSE
 * header, or it gets a 401 challenge. The static constructor registers the WSSE client once, and
 * the tests check results, void calls, the mapping of errors and the answering of that challenge.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using Selvonex.Web.Authorization;
using Selvonex.Web.Remoting;
using Xunit;

/// <summary>
/// The server dispatches on these method names, and only Secret is marked as needing
/// authentication.
/// </summary>
public interface ICalculator : IRemote
{
    int Add(int a, int b);

    IEnumerable<string> Split(string text);

    void Remember(string text);

    string Fail(string message);

    [RequiresAuthentication]
    string Secret(string name);
}

/// <summary>
/// A JSON-RPC server on a loopback port that answers the ICalculator methods; Secret needs a WSSE
/// UsernameToken of user "ann" with password "s3cret".
/// </summary>
public sealed class CalculatorServer : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    private readonly Thread _thread;
    public readonly List<string> Remembered = new List<string>();
    public readonly string EndPoint;

    public CalculatorServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        // HttpListener prefixes must end with a slash, hence the trailing "/rpc/".
        EndPoint = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/rpc/";
        probe.Stop();
        _listener.Prefixes.Add(EndPoint);
        _listener.Start();
        _thread = new Thread(Serve) { IsBackground = true };
        _thread.Start();
    }

    private void Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            // GetContext throws once Dispose closes the listener, and returning then ends the
            // thread.
            try { context = _listener.GetContext(); }
            catch (Exception) { return; }
            // Each request is a JSON object with "method", a positional "params" array and an "id"
            // that the answer echoes.
            var request = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
            var args = (JArray)request["params"];
            JObject answer = new JObject { ["id"] = request["id"] };
            switch ((string)request["method"])
            {
                case "Add": answer["result"] = (int)args[0] + (int)args[1]; break;
                case "Split": answer["result"] = new JArray(((string)args[0]).Split(' ')); break;
                case "Remember": Remembered.Add((string)args[0]); answer["result"] = null; break;
                // An error answer carries a message and no result.
                case "Fail": answer["error"] = new JObject { ["message"] = (string)args[0] }; break;
                case "Secret":
                    // Without a valid header, the reply is a bare 401 with a WSSE UsernameToken
                    // challenge, and continue skips writing an answer body.
                    if (!Authorized(context.Request.Headers["X-WSSE"]))
                    {
                        context.Response.StatusCode = 401;
                        context.Response.AddHeader("WWW-Authenticate", "WSSE realm=\"test\", profile=\"UsernameToken\"");
                        context.Response.Close();
                        continue;
                    }
                    answer["result"] = "hello " + args[0];
                    break;
            }
            var body = Encoding.UTF8.GetBytes(answer.ToString());
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private static bool Authorized(string token)
    {
        if (token == null) return false;
        // Collects every name="value" pair of the header into a dictionary.
        var fields = Regex.Matches(token, "(\\w+)=\"([^\"]*)\"").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        // Computes the digest again from the decoded nonce, the created value and the expected
        // password, and accepts only an exact match.
        return fields["Username"] == "ann"
            && fields["PasswordDigest"] == WsseClient.GetDigest(Convert.FromBase64String(fields["Nonce"]), fields["Created"], "s3cret");
    }

    public void Dispose()
    {
        _listener.Close();
    }
}

public class RemoteProxyFactoryTests : IClassFixture<CalculatorServer>
{
    private readonly CalculatorServer _server;

    static RemoteProxyFactoryTests()
    {
        // Registration happens once, before any test in the class builds a proxy, so proxies can
        // answer WSSE challenges.
        AuthenticationManager.Register(new WsseClient());
    }

    public RemoteProxyFactoryTests(CalculatorServer server)
    {
        _server = server;
    }

    [Fact]
    public void Create_PostsEachCallAndReadsTheResult()
    {
        // An empty credential is enough, because these methods never meet a challenge.
        var calculator = RemoteProxyFactory.Create<ICalculator>(_server.EndPoint, new NetworkCredential());
        Assert.Equal(5, calculator.Add(2, 3));
        Assert.Equal(new[] { "a", "b" }, calculator.Split("a b"));
        // A void call is still posted, and the server records its argument.
        calculator.Remember("note");
        Assert.Contains("note", _server.Remembered);
    }

    [Fact]
    public void Create_TurnsAnErrorAnswerIntoARemotingException()
    {
        var calculator = RemoteProxyFactory.Create<ICalculator>(_server.EndPoint, new NetworkCredential());
        var error = Assert.Throws<RemotingException>(() => calculator.Fail("no such quote"));
        Assert.Equal("no such quote", error.Message);
    }

    [Fact]
    public void Create_AnswersTheWsseChallengeWithTheCredential()
    {
        // The right password gets through the challenge, and a wrong one ends as a WebException
        // holding the 401 response.
        Assert.Equal("hello bob", RemoteProxyFactory.Create<ICalculator>(_server.EndPoint, new NetworkCredential("ann", "s3cret")).Secret("bob"));
        var refused = Assert.Throws<WebException>(() => RemoteProxyFactory.Create<ICalculator>(_server.EndPoint, new NetworkCredential("ann", "wrong")).Secret("bob"));
        Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
    }
}
