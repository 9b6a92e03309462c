/*
 * Drives the plugin from _site.Plugin() against the CMS fixture and the JSON-RPC server it points
 * at. The tests cover configuration checks, the quote life cycle, package trees and their
 * selection, a send-and-import round trip and the chunked upload of a large page. The server marks
 * every target text with its language, so "[sv] " in imported content shows that a field went
 * through translation. Work that follows a call is polled with CmsSite.Wait.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAccess;
using Connector.Models;
using EPiServer.ServiceLocation;
using Selvonex.Web.Remoting;
using SOLVOFEN.SharedData;
using SOLVOFEN.SharedData.POCOs;
using SOLVOFEN.WebClient;
using SOLVOFEN.WebClient.Properties;
using Xunit;

[Collection("cms")]
public class PluginTests
{
    private readonly CmsSite _site;

    public PluginTests(CmsSite site)
    {
        _site = site;
        CmsSite.SignIn();
    }

    private static TreeNode Node(string id, TreeContentType type, bool selected, params TreeNode[] children)
    {
        return new TreeNode { ID = id, Name = id, ContentType = type, Selected = selected, Children = children.ToList() };
    }

    /// <summary>
    /// A package of block 21 in the folder 22 and of the given pages among 5 and its child 6.
    /// </summary>
    private static TreeNode[] Package(params string[] pages)
    {
        // Block 21 is always selected and folder 22 never is, so even a package naming no pages
        // holds one selected item; pages 5 and 6 are selected only when named.
        return new[]
        {
            Node("Pages", TreeContentType.Mixed, false, Node("5", TreeContentType.FileAndFolder, pages.Contains("5"), Node("6", TreeContentType.File, pages.Contains("6")))),
            Node("Blocks", TreeContentType.Mixed, false, Node("22", TreeContentType.Folder, false, Node("21", TreeContentType.File, true)))
        };
    }

    private static string Text(IContentData content, string property)
    {
        return Convert.ToString(content.Property[property].Value);
    }

    /// <summary>
    /// The latest version of the content in the language, draft or published.
    /// </summary>
    private static IContent Latest(int id, string language)
    {
        // LastOrDefault takes the last version listed in that language, and gives null when the
        // content has no version in it.
        var version = ServiceLocator.Current.GetInstance<IContentVersionRepository>().List(new ContentReference(id)).LastOrDefault(v => v.LanguageBranch == language);
        return version == null ? null : ServiceLocator.Current.GetInstance<IContentLoader>().Get<IContent>(version.ContentLink);
    }

    [Fact]
    public void SaveConfiguration_KeepsAValidTokenAndRefusesOthers()
    {
        var plugin = _site.Plugin();
        var configuration = plugin.GetConfiguration();
        var project = Assert.Single(configuration.Projects);
        Assert.Equal(1UL, project.ProjectId);
        Assert.Equal(_site.Server.EndPoint, project.SolvofenServerEndPoint);
        Assert.Equal(new[] { "en", "sv" }, configuration.SourceLanguages.Select(l => l.ID));
        Assert.Equal(new[] { "Pages", "Blocks" }, configuration.DocumentBrowserPanes.Select(p => p.ID));
        Assert.Contains(configuration.LanguagesXlt, l => l.TargetId == "de");

        // Each bad pair must fail with a RemotingException whose message names the fault. An empty
        // token, or one made with a wrong password, gives invalid_authorization; an empty end
        // point, or one on port 1 where no server listens, gives invalid_endpoint.
        Assert.Equal(Resources.invalid_authorization, Assert.Throws<RemotingException>(() => plugin.SaveConfiguration(1, "", _site.Server.EndPoint)).Message);
        Assert.Equal(Resources.invalid_endpoint, Assert.Throws<RemotingException>(() => plugin.SaveConfiguration(1, ServerProcess.Token(1), "")).Message);
        Assert.Equal(Resources.invalid_authorization, Assert.Throws<RemotingException>(() => plugin.SaveConfiguration(1, ServerProcess.Token(1, "wrong"), _site.Server.EndPoint)).Message);
        Assert.Equal(Resources.invalid_endpoint, Assert.Throws<RemotingException>(() => plugin.SaveConfiguration(1, ServerProcess.Token(1), "http://127.0.0.1:1/rpc.axd")).Message);
        // None of the refused saves may replace the stored token of project 1.
        Assert.Equal(ServerProcess.Token(1), EpiserverConnectorStartup.Configure().GetConfiguration().Projects.Single().AuthorizationToken);
    }

    [Fact]
    public void Quotes_AreCreatedListedClosedAndDeleted()
    {
        var plugin = _site.Plugin();
        var quote = plugin.CreateQuote(1, "Garden & terrace", "Soon", "en", new[] { "sv" }, "admin");
        Assert.Equal(TranslationStatus.QuoteOpen, plugin.ListQuotes(1).Single(q => q.ID == quote.ID).Status);
        // The server keeps quote names as sent, so the "&amp;" in the listed name is made on the
        // plugin's side.
        Assert.Equal("Garden &amp; terrace", plugin.ListQuotes(1).Single(q => q.ID == quote.ID).Name);

        plugin.CloseQuote(1, quote.ID, "admin");
        Assert.Equal(TranslationStatus.ProjectClosed, plugin.ListQuotes(1).Single(q => q.ID == quote.ID).Status);

        plugin.DeleteQuote(1, quote.ID, "admin");
        Assert.DoesNotContain(plugin.ListQuotes(1), q => q.ID == quote.ID);
        // The server logs a deletion as "Quote {id} deleted by {user}.", which is the text this
        // looks for.
        Assert.Contains(plugin.ListLogs(1), l => l.Message.Contains("Quote " + quote.ID + " deleted by admin"));

        plugin.SetCustomConfiguration(1, "<rules />");
        Assert.Equal("<rules />", plugin.GetCustomConfiguration(1));
    }

    [Fact]
    public void GetChildren_ShowsThePackageSelectionAndMarksItsAncestorsPartially()
    {
        var plugin = _site.Plugin();
        var quote = plugin.CreateQuote(1, "Trees", "", "en", new[] { "sv" }, "admin");
        plugin.ModifyPackageFiles(1, quote.ID, "admin", Package("6"));

        var roots = plugin.ListPackageFiles(1, quote.ID).ToList();
        var pages = roots.Single(r => r.ID == "Pages").Children;
        Assert.Equal(new[] { "5" }, pages.Select(p => p.ID));
        // Page 5 is not selected itself but has a selected child, so it gets the status
        // "Partially".
        Assert.Equal("Partially", pages[0].Status);
        var blocks = roots.Single(r => r.ID == "Blocks").Children;
        // Block 20 is listed without a status even though the package does not name it, while
        // folder 22 is "Partially" because of its selected block 21.
        Assert.Equal(new[] { "20", "22" }, blocks.Select(b => b.ID));
        Assert.Equal(new string[] { null, "Partially" }, blocks.Select(b => b.Status));

        var children = plugin.GetChildren(1, "5", "en", "Pages", quote.ID).ToList();
        // The children come from the CMS with the quote's selection laid over them; 7 is
        // FileAndFolder because it has child 8, as the large-document test shows.
        Assert.Equal(new[] { "6", "7" }, children.Select(c => c.ID));
        Assert.Equal(new[] { true, false }, children.Select(c => c.Selected));
        Assert.Equal(TreeContentType.FileAndFolder, children[1].ContentType);
        Assert.True(plugin.GetChildren(1, "22", "en", "Blocks", quote.ID).Single().Selected);
        // Quote 0 gives children with nothing selected, and in Swedish only page 6 is listed under
        // 5.
        Assert.False(plugin.GetChildren(1, "5", "en", "Pages", 0).First().Selected);
        Assert.Equal(new[] { "6" }, plugin.GetChildren(1, "5", "sv", "Pages", 0).Select(c => c.ID));

        var contents = plugin.GetContentList(1, quote.ID).Cast<IContentInfo>().ToList();
        // The content list holds only the selected items 6 and 21, as IContentInfo with their
        // kind.
        Assert.Equal(new[] { "6", "21" }, contents.Select(c => c.ID));
        Assert.Equal(new[] { "Page", "Block" }, contents.Select(c => c.ContentType));

        plugin.ModifyPackageFiles(1, quote.ID, "admin", Package("5", "6"));
        var home = plugin.ListPackageFiles(1, quote.ID).Single(r => r.ID == "Pages").Children.Single();
        // With page 5 itself selected it is no longer partial, so Selected is true and Status is
        // null.
        Assert.True(home.Selected);
        Assert.Null(home.Status);
    }

    [Fact]
    public void SendQuoteToGpmsThenImport_BringsTheTranslationIntoTheCms()
    {
        var plugin = _site.Plugin();
        var quote = plugin.CreateQuote(1, "Home page", "", "en", new[] { "sv" }, "admin");
        plugin.ModifyPackageFiles(1, quote.ID, "admin", new TreeNode[0]);
        Assert.Throws<RemotingException>(() => plugin.SendQuoteToGpms(1, quote.ID, "admin", false));

        // Reverse puts Blocks ahead of Pages, and the IDs below are sorted, so the order of panes
        // must not change what is sent.
        plugin.ModifyPackageFiles(1, quote.ID, "admin", Package("5", "6").Reverse());
        plugin.SendQuoteToGpms(1, quote.ID, "admin", false);
        CmsSite.Wait(() => plugin.ListQuotes(1).Single(q => q.ID == quote.ID).Status == TranslationStatus.ProjectCompleted);

        var documents = plugin.RemoteConnection.Create(1).ListDocuments(quote.ID).ToList();
        // RemoteConnection.Create(1) asks the server directly for the source documents. Block 20,
        // which page 5 uses, is sent although the package does not select it.
        Assert.Equal(new[] { "20", "21", "5", "6" }, documents.Select(d => d.ID).OrderBy(id => id));
        var xliff = new XmlDocument();
        xliff.LoadXml(Encoding.UTF8.GetString(documents.Single(d => d.ID == "5").Contents));
        var names = new XmlNamespaceManager(xliff.NameTable);
        names.AddNamespace("x", "urn:oasis:names:tc:xliff:document:1.1");
        Assert.Equal("Welcome to our website", xliff.SelectSingleNode("//x:trans-unit[@resname='Teaser']/x:source", names).InnerText);

        // Import fetches the translations the server made on sending and saves Swedish versions;
        // the wait covers both page 5 and block 21.
        plugin.Import(1, quote.ID, "admin");
        CmsSite.Wait(() => Latest(5, "sv").Name == "[sv] Home" && Latest(21, "sv") != null && Text(Latest(21, "sv"), "Heading") == "[sv] Spring sale");
        var home = Latest(5, "sv");
        Assert.Equal("[sv] Home", home.Name);
        // Strings, XHTML, a nested block, link texts and the first keyword all come back marked.
        // "design" and the content area with its link to 21 stay as they were.
        Assert.Equal("[sv] Welcome to our website", Text(home, "Teaser"));
        Assert.StartsWith("[sv] <p>We make", Text(home, "MainBody"));
        Assert.Equal("[sv] Spring collection", Text((BlockData)home.Property["Hero"].Value, "Heading"));
        Assert.Equal("[sv] About us", ((EPiServer.SpecializedProperties.LinkItemCollection)home.Property["RelatedLinks"].Value)[0].Text);
        Assert.Equal(new[] { "[sv] furniture", "design" }, (string[])home.Property["Keywords"].Value);
        Assert.Equal("<div data-contentlink=\"21\"></div>", Text(home, "MainContentArea"));

        var context = WorkerContext.CreateContext();
        context.SetValue("CurrentQuote", quote);
        // With CurrentQuote set, a document for content ID 999 must make SetRemoteDocument throw.
        Assert.ThrowsAny<Exception>(() => plugin.SetRemoteDocument(new RemoteDocument("999", "Page", "<missing />") { Language = "sv" }, context));
    }

    [Fact]
    public void SendQuoteToGpms_UploadsALargeDocumentInChunks()
    {
        var repository = ServiceLocator.Current.GetInstance<IContentRepository>();
        var page = repository.Get<ContentData>(new ContentReference(8));
        // The string is 3 + 4,500,000 + 4 = 4,500,007 characters, so the XLIFF goes over 4 MiB
        // (4,194,304 bytes), as asserted below. The server joins chunks by offset in
        // AddDocumentChunk before CommitDocument adds the whole document.
        var body = "<p>" + new string('x', 4500000) + "</p>";
        page.Property["MainBody"].Value = new XhtmlString(body);
        repository.Save(page, SaveAction.Publish);

        var plugin = _site.Plugin();
        var quote = plugin.CreateQuote(1, "Large", "", "en", new[] { "sv" }, "admin");
        // Only page 8, under pages 5 and 7, is selected, so exactly one document is sent.
        plugin.ModifyPackageFiles(1, quote.ID, "admin", new[] { Node("Pages", TreeContentType.Mixed, false, Node("5", TreeContentType.FileAndFolder, false, Node("7", TreeContentType.FileAndFolder, false, Node("8", TreeContentType.File, true)))) });
        plugin.SendQuoteToGpms(1, quote.ID, "admin", false);
        CmsSite.Wait(() => plugin.ListQuotes(1).Single(q => q.ID == quote.ID).Status == TranslationStatus.ProjectCompleted);
        Assert.Empty(plugin.GetStatuses(1));

        var document = Assert.Single(plugin.RemoteConnection.Create(1).ListDocuments(quote.ID));
        Assert.True(document.Contents.Length > 4 * 1024 * 1024);
        var xliff = new XmlDocument();
        xliff.LoadXml(Encoding.UTF8.GetString(document.Contents));
        var names = new XmlNamespaceManager(xliff.NameTable);
        names.AddNamespace("x", "urn:oasis:names:tc:xliff:document:1.1");
        // The source text must equal the whole body, so no chunk was lost, doubled or put at the
        // wrong offset.
        Assert.Equal(body, xliff.SelectSingleNode("//x:trans-unit[@resname='MainBody']/x:source", names).InnerText);

        plugin.Publish(1, quote.ID, "admin");
        // Publishing is awaited until WorkerList.PublishWorkers is empty; after that, a quote ID
        // with no quote must give a message starting with InvalidQuoteID.
        CmsSite.Wait(() => !WorkerList.PublishWorkers.Any());
        Assert.StartsWith(Resources.InvalidQuoteID, Assert.Throws<RemotingException>(() => plugin.Publish(1, 999, "admin")).Message);
    }
}
