/*
 * Checks three WebUtilities helpers: picking a response compression from Accept-Encoding and the
 * browser, building the site's base URI from a request, and decoding XML entities in strings.
 * Requests come from TestRequest with browser capabilities set by hand.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Selvonex.Web;
using Xunit;

public class WebUtilitiesTests
{
    private static HttpRequest Request(string acceptEncoding, string browser = "Firefox", int major = 100)
    {
        var headers = new Dictionary<string, string>();
        // A null argument leaves the header out entirely, as opposed to sending it empty.
        if (acceptEncoding != null)
        {
            headers["Accept-Encoding"] = acceptEncoding;
        }
        var request = TestRequest.Context("http://example.test/page.aspx", headers).Request;
        // HttpBrowserCapabilities reads its Browser and MajorVersion values from these "browser"
        // and "majorversion" keys.
        request.Browser = new HttpBrowserCapabilities { Capabilities = new Hashtable { { "browser", browser }, { "majorversion", major.ToString() } } };
        return request;
    }

    [Fact]
    public void GetCompressionMethod_FollowsAcceptEncodingAndRefusesOldIE()
    {
        // When both are offered, gzip wins over deflate.
        Assert.Equal(CompressionMethod.GZip, WebUtilities.GetCompressionMethod(Request("gzip, deflate")));
        // A q parameter on deflate does not stop it from being found, and br alone is not used.
        Assert.Equal(CompressionMethod.Deflate, WebUtilities.GetCompressionMethod(Request("deflate;q=1.0, br")));
        Assert.Equal(CompressionMethod.None, WebUtilities.GetCompressionMethod(Request("br, identity")));
        Assert.Equal(CompressionMethod.None, WebUtilities.GetCompressionMethod(Request(null)));
        // IE 6 gets no compression even though it asks for gzip, while IE 7 is allowed it.
        Assert.Equal(CompressionMethod.None, WebUtilities.GetCompressionMethod(Request("gzip", "IE", 6)));
        Assert.Equal(CompressionMethod.GZip, WebUtilities.GetCompressionMethod(Request("gzip", "IE", 7)));
    }

    [Fact]
    public void GetServerBaseUri_EndsWithOneSlash()
    {
        // The path and query are dropped, the non-default port is kept, and the result ends in
        // exactly one slash.
        Assert.Equal("http://example.test:8080/", WebUtilities.GetServerBaseUri(TestRequest.Context("http://example.test:8080/a/b.aspx?x=1").Request));
        // A null request gives an empty string rather than an exception.
        Assert.Equal(string.Empty, WebUtilities.GetServerBaseUri(null));
    }

    [Fact]
    public void EntitiesToUtf_DecodesXmlEntitiesOnlyForNonXmlInput()
    {
        // Covers the five XML entities plus an unknown entity and a bare ampersand, which must
        // both stay as they are.
        const string text = "a &lt;b&gt; &amp; &quot;c&quot; &apos;d&apos; &unknown; & e";
        Assert.Equal("a <b> & \"c\" 'd' &unknown; & e", text.EntitiesToUtf());
        // Passing true marks the input as XML, so it is returned unchanged.
        Assert.Equal(text, text.EntitiesToUtf(true));
        // Decoding runs once, so "&amp;lt;" becomes "&lt;" and not "<".
        Assert.Equal("show &lt;b&gt;", "show &amp;lt;b&amp;gt;".EntitiesToUtf());
    }
}
