/*
 * Tests the two caches. Separate RuntimeCache instances share one store, which is why a GUID key
 * and the "runtime cache" collection are used. SessionCache works on the session of
 * HttpContext.Current: with no request it quietly does nothing, and a request without a session
 * makes it throw.
 */
using System;
using System.Web;
using Selvonex.Web.Caching;
using Xunit;

[Collection("runtime cache")]
public class CacheTests
{
    [Fact]
    public void RuntimeCache_StoresSharesAndRemoves()
    {
        var cache = new RuntimeCache();
        var key = Guid.NewGuid().ToString();
        Assert.False(cache.Contains(key));
        // A missing key reads as the type's default, 0 for int.
        Assert.Equal(0, cache.Get<int>(key));

        var calls = 0;
        Assert.Equal("made", cache.GetOrAdd(key, k => { calls++; return "made"; }));
        // A second instance sees the entry, so the factory is not called again and calls stays 1.
        Assert.Equal("made", new RuntimeCache().GetOrAdd(key, k => { calls++; return "again"; }));
        Assert.Equal(1, calls);
        Assert.Equal("made", cache.Get<string>(key));

        cache.Set(key, 5);
        Assert.Equal(5, cache.Get(key));
        cache.Remove(key);
        Assert.Null(cache.Get(key));

        cache.Set("a" + key, 1);
        cache.Clear();
        Assert.False(cache.Contains("a" + key));
    }

    [Fact]
    public void SessionCache_UsesTheCurrentSessionAndRefusesARequestWithout()
    {
        var cache = new SessionCache();
        Assert.Null(cache.Get("x"));
        // With no request, GetOrAdd returns null and does not return the factory's value.
        Assert.Null(cache.GetOrAdd("x", k => "never"));
        cache.Set("x", 1);

        // The third argument gives the request a session.
        HttpContext.Current = TestRequest.Context("http://example.test/", null, true);
        try
        {
            cache.Set("x", 1);
            Assert.True(cache.Contains("x"));
            Assert.Equal(1, HttpContext.Current.Session["x"]);
            Assert.Equal(1, cache.GetOrAdd("x", k => 2));
            Assert.Equal("y", cache.GetOrAdd("y", k => k));
            // Get<string> casts the stored int rather than converting it, so it throws.
            Assert.Throws<InvalidCastException>(() => cache.Get<string>("x"));
            cache.Remove("x");
            Assert.False(cache.Contains("x"));
            cache.Clear();
            Assert.Empty(HttpContext.Current.Session.Keys);

            HttpContext.Current = TestRequest.Context("http://example.test/");
            // A request without a session makes both reading and writing throw
            // ApplicationException.
            Assert.Throws<ApplicationException>(() => cache.Get("x"));
            Assert.Throws<ApplicationException>(() => cache.Set("x", 1));
        }
        finally
        {
            // HttpContext.Current is static, so it is cleared for the tests that come after.
            HttpContext.Current = null;
        }
    }
}
