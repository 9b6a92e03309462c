/*
 * Checks that Url parses a query into pairs, edits them, and writes the path and query back with
 * percent-encoding, joined by "&" or by "&amp;".
 */
using System;
using Selvonex.Web;
using Xunit;

public class UrlTests
{
    [Fact]
    public void ParsesEditsAndWritesTheQuery()
    {
        // The input mixes an empty pair, a key without a value, an "&amp;" separator, a plus sign
        // for a space and a repeated key.
        var url = new Url(new Uri("http://example.test/path/page.aspx?a=1&&flag&amp;b=x+y&a=2"));
        // For the repeated key "a", the later value is the one kept.
        Assert.Equal("2", url["a"]);
        // A key with no value reads back as its own name.
        Assert.Equal("flag", url["flag"]);
        Assert.Equal("x y", url["b"]);
        Assert.Null(url["missing"]);

        // AddPair returns the Url for chaining, and adding an existing key replaces its value.
        url.AddPair("c", "3").AddPair("a", "4").RemovePair("flag");
        url["d"] = "has space";

        // Existing keys keep their place, new ones follow, and spaces are written as %20.
        Assert.Equal("/path/page.aspx?a=4&b=x%20y&c=3&d=has%20space", url.ToString());
        Assert.Equal("/path/page.aspx?a=4&amp;b=x%20y&amp;c=3&amp;d=has%20space", url.ToString(true));

        Assert.Equal("/s?q=tom%20%26%20jerry&lang=c%2B%2B", new Url(new Uri("http://shop.test/s")).AddPair("q", "tom & jerry").AddPair("lang", "c++").ToString());
        // Only the first "=" splits a pair, so "a=b=c" gives a the value "b=c" and the token's
        // padding survives.
        var read = new Url(new Uri("http://shop.test/s?q=a%2Bb&token=YWJjZA==&a=b=c"));
        Assert.Equal("a+b", read["q"]);
        Assert.Equal("YWJjZA==", read["token"]);
        Assert.Equal("b=c", read["a"]);
    }
}
