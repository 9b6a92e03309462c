/*
 * Runs the web client against the translation server process from the ServerProcess fixture. The
 * constructor writes the client configuration file with project 1's token and also sets that token
 * in memory. Both tests check that a proxy is reused while the token and endpoint stay the same,
 * and renewed when forced or when either changes. Each change of credentials is a step in one
 * sequence, so the order of the statements matters.
 */
using System.Linq;
using System.Net;
using SOLVOFEN.WebClient;
using Xunit;

public class RemoteConnectionTests : IClassFixture<ServerProcess>
{
    private readonly ServerProcess _server;

    public RemoteConnectionTests(ServerProcess server)
    {
        _server = server;
        // The cached object is captured before the file is written, so the loop below can tell
        // when it has been replaced.
        var stale = System.Web.HttpRuntime.Cache["ClientConfiguration"];
        server.WriteClientConfiguration(ServerProcess.Token(1));
        // The file's change drops the cached settings a moment later; wait for that, so that no
        // late reload of the file undoes a test's own changes.
        for (var i = 0; stale != null && i < 500 && System.Web.HttpRuntime.Cache["ClientConfiguration"] == stale; i++) System.Threading.Thread.Sleep(10);
        ClientConfiguration.Data.AuthorizationToken = ServerProcess.Token(1);
    }

    [Fact]
    public void RemoteConnection_ReachesTheServerAndRenewsTheProxyOnlyWhenCredentialsChange()
    {
        var first = RemoteConnection.Create();
        // Create takes the endpoint from the configuration the constructor wrote.
        Assert.Equal(_server.EndPoint, ClientConfiguration.Data.SolvofenServerEndPoint);
        Assert.True(first.ValidateAuthenticationToken(ClientConfiguration.Data.AuthorizationToken));
        // A quote made in project 1 must show up in project 1's list.
        var quote = first.CreateQuote(1, "Spring", "", "en", new[] { "de" }, "editor");
        Assert.Contains(first.ListQuotes(1), q => q.ID == quote.ID);
        // Unchanged credentials give the same proxy, and passing true forces a new one.
        Assert.Same(first, RemoteConnection.Create());
        Assert.NotSame(first, RemoteConnection.Create(true));

        // Switching to project 2's token yields a new proxy, and project 1's quote is not in
        // project 2's list.
        ClientConfiguration.Data.AuthorizationToken = ServerProcess.Token(2);
        var second = RemoteConnection.Create();
        Assert.NotSame(first, second);
        Assert.DoesNotContain(second.ListQuotes(2), q => q.ID == quote.ID);

        // A wrong password makes the server answer 401, which surfaces as a WebException carrying
        // the HTTP response.
        ClientConfiguration.Data.AuthorizationToken = ServerProcess.Token(2, "wrong");
        var refused = Assert.Throws<WebException>(() => RemoteConnection.Create().ListQuotes(2));
        Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
        // ValidateAuthenticationToken reports a refused token as false instead of throwing.
        Assert.False(RemoteConnection.Create().ValidateAuthenticationToken(ServerProcess.Token(2, "wrong")));

        // A token holding only a project ID still gives a stable, reused proxy.
        ClientConfiguration.Data.AuthorizationToken = SOLVOFEN.SharedData.Utils.Encrypt(new SOLVOFEN.SharedData.POCOs.RemoteConfig { ProjectID = 1 });
        Assert.Same(RemoteConnection.Create(), RemoteConnection.Create());
        // Port 1 on loopback is not listening, so the call fails with a WebException.
        ClientConfiguration.Data.SolvofenServerEndPoint = "http://127.0.0.1:1/rpc.axd";
        try
        {
            Assert.Throws<WebException>(() => RemoteConnection.Create().GetLanguagesXlt());
        }
        finally
        {
            // ClientConfiguration.Data is shared, so the endpoint is put back even if the
            // assertion fails.
            ClientConfiguration.Data.SolvofenServerEndPoint = _server.EndPoint;
        }
    }

    [Fact]
    public void DefaultRemoteConnectionManager_ReachesTheServerAndRenewsTheProxyOnlyWhenCredentialsChange()
    {
        var configurations = new DefaultConfigurationManager();
        var connections = new DefaultRemoteConnectionManager(configurations);
        var first = connections.Create(1);
        // Custom configuration written for project 1 can be read back through the same proxy.
        first.SetCustomConfiguration(1, "<custom />");
        Assert.Equal("<custom />", first.GetCustomConfiguration(1));
        Assert.Same(first, connections.Create(1));
        Assert.NotSame(first, connections.Create(1, true));

        // Saving a new configuration under key 1 with project 2's token renews the proxy, and
        // project 2 has no custom configuration, so it reads as an empty string.
        configurations.SaveConfiguration(1, new ClientProjectConfiguration { AuthorizationToken = ServerProcess.Token(2), SolvofenServerEndPoint = _server.EndPoint });
        var second = connections.Create(1);
        Assert.NotSame(first, second);
        Assert.Equal(string.Empty, second.GetCustomConfiguration(2));

        configurations.SaveConfiguration(1, new ClientProjectConfiguration { AuthorizationToken = ServerProcess.Token(2, "wrong"), SolvofenServerEndPoint = _server.EndPoint });
        var refused = Assert.Throws<WebException>(() => connections.Create(1).ListQuotes(2));
        Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
        // An explicit endpoint argument overrides the saved one.
        Assert.Throws<WebException>(() => connections.Create(2, true, "http://127.0.0.1:1/rpc.axd").GetLanguagesXlt());

        configurations.SaveConfiguration(1, new ClientProjectConfiguration { AuthorizationToken = ServerProcess.Token(2), SolvofenServerEndPoint = _server.EndPoint });
        Assert.Equal(string.Empty, connections.Create(1).GetCustomConfiguration(2));
        // Changing only the endpoint also gives a new proxy, because the cached one still pointed
        // at the working server.
        configurations.SaveConfiguration(1, new ClientProjectConfiguration { AuthorizationToken = ServerProcess.Token(2), SolvofenServerEndPoint = "http://127.0.0.1:1/rpc.axd" });
        Assert.Throws<WebException>(() => connections.Create(1).GetLanguagesXlt());
    }
}
