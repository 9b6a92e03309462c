/*
 * Tests the shared-data helpers. RemoteConfig tokens must encrypt and decrypt back, and a damaged
 * token must fail. The string extensions must clean and encode text for XML and HTML. TreeNode
 * must count its descendants and find children by ID.
 */
using System;
using System.Collections.Generic;
using SOLVOFEN.SharedData;
using SOLVOFEN.SharedData.POCOs;
using Xunit;

public class SharedDataTests
{
    [Fact]
    public void EncryptThenDecrypt_GivesTheConfigBackAndRefusesADamagedToken()
    {
        var config = new RemoteConfig { ProjectID = 12, ProjectName = "Website", AuthorizationUsername = "ann", AuthorizationPassword = "s3cret" };
        var token = config.Encrypt();

        // A line break put into the token still decrypts, so Decrypt accepts a token that has been
        // wrapped.
        var back = (token.Substring(0, 10) + "\r\n" + token.Substring(10)).Decrypt<RemoteConfig>();
        Assert.Equal(12UL, back.ProjectID);
        Assert.Equal("Website", back.ProjectName);
        Assert.Equal("ann", back.AuthorizationUsername);
        Assert.Equal("s3cret", back.AuthorizationPassword);

        // A null config encrypts to an empty string, and an empty string decrypts to null.
        Assert.Equal(string.Empty, ((RemoteConfig)null).Encrypt());
        Assert.Null("".Decrypt<RemoteConfig>());
        // Cutting off the end or replacing the first four characters must both throw, not give
        // back a config.
        Assert.ThrowsAny<Exception>(() => token.Substring(0, token.Length - 8).Decrypt<RemoteConfig>());
        Assert.ThrowsAny<Exception>(() => ("AAAA" + token.Substring(4)).Decrypt<RemoteConfig>());
    }

    [Fact]
    public void StringUtils_CleansAndEncodes()
    {
        // Control characters are dropped, but tab and newline stay.
        Assert.Equal("a\tb\nc", "a\u0001\tb\nc\u0008".CleanInvalidXmlChars());
        Assert.Equal("ab", "a\u0002b\uFFFE".SanitizeXmlString());
        // Characters beyond the basic plane, written as surrogate pairs, pass unchanged.
        Assert.Equal("Sommar \U0001F600 \U00020000", "Sommar \U0001F600 \U00020000".SanitizeXmlString());
        Assert.Null(((string)null).SanitizeXmlString());
        Assert.Equal("&lt;a href=&quot;x&quot;&gt;", "<a href=\"x\">".HtmlEncode());
        Assert.Equal("<a>", "&lt;a&gt;".HtmlDecode());
    }

    [Fact]
    public void TreeNode_CountsAllDescendants()
    {
        var leaf = new TreeNode { ID = "3" };
        var root = new TreeNode { ID = "1", Children = new List<TreeNode> { new TreeNode { ID = "2", Children = new List<TreeNode> { leaf } }, new TreeNode { ID = "4", Children = null } } };
        // The count of 3 covers nodes 2, 3 and 4 but not the root, and a null Children list counts
        // as no children.
        Assert.Equal(3, root.GetTotalCount());
        // The indexer looks up a direct child by ID, so lookups chain one level at a time, and an
        // unknown ID gives null.
        Assert.Same(leaf, root["2"]["3"]);
        Assert.Null(root["missing"]);
    }
}
