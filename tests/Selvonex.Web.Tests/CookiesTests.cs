/*
 * Checks that Cookies.GetValue reads the request cookie first and then the session. An empty
 * session value counts as missing, and a null context gives null. SetValue writes only one
 * response cookie per name, keeping the last value.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Selvonex.Web;
using Xunit;

public class CookiesTests
{
    [Fact]
    public void ReadsTheRequestCookieThenTheSessionAndWritesOneResponseCookie()
    {
        // A request with a Cookie header and a session.
        var context = TestRequest.Context("http://example.test/", new Dictionary<string, string> { { "Cookie", "theme=dark" } }, true);
        Assert.Equal("dark", Cookies.GetValue(context, "theme"));

        context.Session["lang"] = "de";
        context.Session["blank"] = string.Empty;
        Assert.Equal("de", Cookies.GetValue(context, "lang"));
        Assert.Null(Cookies.GetValue(context, "blank"));
        Assert.Null(Cookies.GetValue(null, "theme"));

        var expires = new DateTime(2030, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Cookies.SetValue(context, "theme", "light", expires);
        // The second write replaces the first instead of adding a second cookie with the same
        // name.
        Cookies.SetValue(context, "theme", "blue", expires);
        Assert.Single(context.Response.Cookies.AllKeys);
        Assert.Equal("blue", context.Response.Cookies["theme"].Value);
        Assert.Equal(expires, context.Response.Cookies["theme"].Expires);
    }
}
