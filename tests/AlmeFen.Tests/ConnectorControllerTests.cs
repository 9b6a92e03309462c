/*
 * Runs ConnectorController and ConnectorModels against the shared "cms" site. It checks three
 * things: saving, reading and deleting the connector settings; reading the log file whole or by
 * age; and naming the content a page uses. The log test restores the log file it breaks, so that
 * later tests still get entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using AlmeFen.Controllers;
using AlmeFen.Models;
using Connector.Models;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAccess;
using EPiServer.ServiceLocation;
using Xunit;

[Collection("cms")]
public class ConnectorControllerTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this sign-in runs before each of them; the
    /// fixture argument is not kept.
    /// </summary>
    public ConnectorControllerTests(CmsSite site)
    {
        CmsSite.SignIn();
    }

    [Fact]
    public void Settings_AreSavedReadAndDeleted()
    {
        var controller = new ConnectorController();
        controller.SaveConnectorSettings(new SettingsModel { AuthorizationToken = "token", SolvofenServerEndPoint = "http://127.0.0.1:1/rpc.axd", PublishSetting = GPIPublishSetting.PublishOnlyBlocks });
        // A second save with an empty token and end point must not wipe the first, because the
        // reads below still expect the first token, end point and PublishSetting.
        controller.SaveConnectorSettings(new SettingsModel { AuthorizationToken = "", SolvofenServerEndPoint = "" });

        var saved = (SettingsModel)controller.GetConnectorSettings().Data;
        Assert.Equal("token", saved.AuthorizationToken);
        Assert.Equal("http://127.0.0.1:1/rpc.axd", saved.SolvofenServerEndPoint);
        Assert.Equal(GPIPublishSetting.PublishOnlyBlocks, saved.PublishSetting);
        Assert.Contains("listQuotesScreen", ConnectorModels.CheckAuthenticationSettings());

        // The request is built from a bare URL with no method or form set, and is sent through
        // ControllerActionInvoker. InvokeAction gives false when no action accepts the request, so
        // DeleteConnectorSettings must not run this way and the token stays.
        var get = new HttpContextWrapper(new HttpContext(new HttpRequest("", "http://127.0.0.1/Connector/DeleteConnectorSettings", ""), new HttpResponse(TextWriter.Null)));
        Assert.False(new ControllerActionInvoker().InvokeAction(new ControllerContext(get, new RouteData(), controller), "DeleteConnectorSettings"));
        Assert.Equal("token", ((SettingsModel)controller.GetConnectorSettings().Data).AuthorizationToken);

        controller.DeleteConnectorSettings();
        Assert.Null(((SettingsModel)controller.GetConnectorSettings().Data).AuthorizationToken);
        Assert.Contains("modalMessageConfigError_tpl", ConnectorModels.CheckAuthenticationSettings());
    }

    [Fact]
    public void GetLogEntries_GivesAllEntriesOrThoseOfTheLastDays()
    {
        File.AppendAllText(CmsSite.LogFile, new DateTime(2020, 1, 2, 3, 4, 5) + " -- an old entry" + Environment.NewLine);
        ConnectorModels.Log("a new entry");
        var loaded = "loaded " + Guid.NewGuid();
        // This makes 200 parallel writes of one line marked with a fresh Guid. The count below
        // fails if concurrent writes drop lines, and the Guid keeps lines from earlier runs out of
        // that count.
        Parallel.For(0, 200, i => AlmeFen.Views.Connector.Connector.Log(loaded));
        var controller = new ConnectorController();

        var all = (IEnumerable<string>)controller.GetLogEntries().Data;
        Assert.Contains(all, e => e.EndsWith(" -- an old entry"));
        Assert.Contains(all, e => e.EndsWith(" -- a new entry"));
        Assert.Equal(200, all.Count(e => e.EndsWith(loaded)));

        var recent = (IEnumerable<string>)controller.GetLogEntries(2).Data;
        Assert.DoesNotContain(recent, e => e.EndsWith(" -- an old entry"));
        Assert.Contains(recent, e => e.EndsWith(" -- a new entry"));

        var log = File.ReadAllText(CmsSite.LogFile);
        // One line without a leading date makes the whole unfiltered result empty. The finally
        // block writes back the earlier text so other tests read a valid log.
        File.AppendAllText(CmsSite.LogFile, "   at Page.Load() -- no date" + Environment.NewLine);
        try
        {
            Assert.Empty((IEnumerable<string>)controller.GetLogEntries().Data);
        }
        finally
        {
            File.WriteAllText(CmsSite.LogFile, log);
        }
    }

    [Fact]
    public void GetRelatedContent_NamesTheContentAPageUses()
    {
        Assert.Equal(new[] { "20 - Contact teaser", "21 - Spring sale" }, (IEnumerable<string>)new ConnectorController().GetRelatedContent(5).Data);
        Assert.Empty((IEnumerable<string>)new ConnectorController().GetRelatedContent(6).Data);

        var repository = ServiceLocator.Current.GetInstance<IContentRepository>();
        var news = repository.Get<ContentData>(new ContentReference(7));
        var hero = new BlockData();
        // A block whose XHTML links to content 20 is added to page 7 and published, so the link
        // must be found inside a nested block; this change is not undone.
        hero.Property.Add(new PropertyData("Text", PropertyDataType.LongString, typeof(XhtmlString), new XhtmlString("<div data-contentlink=\"20\"></div>")));
        news.Property.Add(new PropertyData("Hero", PropertyDataType.Block, typeof(BlockData), hero));
        repository.Save(news, SaveAction.Publish);
        Assert.Equal(new[] { "20 - Contact teaser" }, (IEnumerable<string>)new ConnectorController().GetRelatedContent(7).Data);
    }
}
