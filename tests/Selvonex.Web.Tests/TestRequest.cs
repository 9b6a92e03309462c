/*
 * Fakes the hosting layer so that tests can build a real HttpContext from a URL string and a
 * header dictionary. Context splits the URL into host, page and query for SimpleWorkerRequest. The
 * overrides answer server name, port and header lookups from those stored values, and an
 * in-process session can be attached.
 */
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;

/// <summary>
/// Builds an HttpContext for a request with the given URL and headers, and a session when asked.
/// </summary>
internal sealed class TestRequest : SimpleWorkerRequest
{
    /// <summary>
    /// Header names are matched with the dictionary's default comparer, which is case-sensitive, so
    /// keys must use the exact canonical spelling such as "Accept-Encoding".
    /// </summary>
    private readonly Dictionary<string, string> _headers;
    /// <summary>
    /// Authority form, host plus ":port" when the URL names a non-default port.
    /// </summary>
    private readonly string _host;

    /// <summary>
    /// The virtual root is "/", the physical folder is the temp path, and response output goes into
    /// a discarded StringWriter.
    /// </summary>
    private TestRequest(string host, string page, string query, Dictionary<string, string> headers)
        : base("/", Path.GetTempPath(), page, query, new StringWriter())
    {
        _host = host;
        _headers = headers;
    }

    public static HttpContext Context(string url, Dictionary<string, string> headers = null, bool session = false)
    {
        var uri = new System.Uri(url);
        // SimpleWorkerRequest takes the page without its leading slash and the query without its
        // "?".
        var context = new HttpContext(new TestRequest(uri.Authority, uri.AbsolutePath.TrimStart('/'), uri.Query.TrimStart('?'), headers ?? new Dictionary<string, string>()));
        if (session)
        {
            // An in-process, cookie-based, writable session that is marked new, with id "test" and
            // a 20-minute timeout.
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(
                "test", new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
                HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        }
        return context;
    }

    public override string GetServerName()
    {
        return _host.Split(':')[0];
    }

    public override int GetLocalPort()
    {
        // "example.test:8080" gives 8080. Authority leaves out the default port, so plain http
        // URLs fall back to 80.
        return _host.Contains(":") ? int.Parse(_host.Split(':')[1]) : 80;
    }

    public override string GetKnownRequestHeader(int index)
    {
        string value;
        // The known-header index is turned into its canonical name and then looked up like any
        // other header.
        return _headers.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
    }

    public override string GetUnknownRequestHeader(string name)
    {
        string value;
        return _headers.TryGetValue(name, out value) ? value : null;
    }
}
