/*
 * Tests how translated content gets published. Translate exports content in English, imports it
 * again as Swedish under a publish setting, and so leaves a new Swedish version. PublishContent
 * first saves the connector settings with that setting, then asks the controller to publish one ID
 * and returns its one message. LatestStatus then reads the state of the newest Swedish version.
 * The tests share the "cms" collection fixture, so the versions one test creates are still there
 * in the next.
 */
using System.Collections.Generic;
using System.Linq;
using AlmeFen.Controllers;
using AlmeFen.Models;
using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using Xunit;

[Collection("cms")]
public class PublishTests
{
    private readonly CmsSite _site;

    public PublishTests(CmsSite site)
    {
        _site = site;
        // xUnit builds a new instance for every test, so each test runs signed in.
        CmsSite.SignIn();
    }

    private static VersionStatus LatestStatus(int id, string language)
    {
        // Last throws if the content has no version in that language, so call this only after a
        // Translate of that ID.
        return ServiceLocator.Current.GetInstance<IContentVersionRepository>().List(new ContentReference(id)).Last(v => v.LanguageBranch == language).Status;
    }

    /// <summary>
    /// Exports the content in English and imports it as Swedish with the publish setting.
    /// </summary>
    private static void Translate(string id, GPIPublishSetting setting)
    {
        IGPITranslatable item = new ALTEVIATranslatableItem(id, "en", "sv");
        string log;
        var document = item.CreateXliffFile(out log);
        // Any logged text fails the test before the import, so only an export with an empty log
        // gets translated.
        Assert.Equal(string.Empty, log);
        // The setting must be in place before Translate, because it decides whether the import
        // publishes.
        item.SetPublishSetting(setting);
        Assert.True(item.Translate(document));
    }

    private string PublishContent(GPIPublishSetting setting, string id)
    {
        var controller = new ConnectorController();
        // PublishContent takes the publish setting from these saved settings, not from an
        // argument, so each call overwrites them with project 1's token and the shared site's
        // server.
        controller.SaveConnectorSettings(new SettingsModel { AuthorizationToken = ServerProcess.Token(1), SolvofenServerEndPoint = _site.Server.EndPoint, PublishSetting = setting });
        // Single throws unless exactly one message comes back for the one requested ID.
        return ((IEnumerable<string>)controller.PublishContent(new[] { id }).Data).Single();
    }

    [Fact]
    public void Translate_PublishesBlocksWithAnySettingButPagesOnlyWithPagesAndBlocks()
    {
        // Content 20 stays checked out under DoNotPublish but is published under
        // PublishOnlyChildBlocks. Content 6 stays checked out under PublishOnlyBlocks and is
        // published only under PublishPagesAndBlocks.
        Translate("20", GPIPublishSetting.DoNotPublish);
        Assert.Equal(VersionStatus.CheckedOut, LatestStatus(20, "sv"));
        Translate("20", GPIPublishSetting.PublishOnlyChildBlocks);
        Assert.Equal(VersionStatus.Published, LatestStatus(20, "sv"));
        Translate("6", GPIPublishSetting.PublishOnlyBlocks);
        Assert.Equal(VersionStatus.CheckedOut, LatestStatus(6, "sv"));
        Translate("6", GPIPublishSetting.PublishPagesAndBlocks);
        Assert.Equal(VersionStatus.Published, LatestStatus(6, "sv"));
    }

    [Fact]
    public void PublishContent_PublishesTheDraftsThePublishSettingNames()
    {
        // Drafts of 5, 20 and 21 are made first, so publishing 5 has drafts to find.
        Translate("5", GPIPublishSetting.DoNotPublish);
        Translate("20", GPIPublishSetting.DoNotPublish);
        Translate("21", GPIPublishSetting.DoNotPublish);

        Assert.Equal("ID 5 - Not published: the publish setting is not to publish.", PublishContent(GPIPublishSetting.DoNotPublish, "5"));
        // With PublishOnlyChildBlocks, publishing 5 publishes the drafts of 20 and 21, and 5
        // itself stays checked out.
        Assert.Equal("ID 5 - Published 20 (sv), 21 (sv).", PublishContent(GPIPublishSetting.PublishOnlyChildBlocks, "5"));
        Assert.Equal(VersionStatus.CheckedOut, LatestStatus(5, "sv"));
        // Only 5 is listed now, because 20 and 21 were published by the call before.
        Assert.Equal("ID 5 - Published 5 (sv).", PublishContent(GPIPublishSetting.PublishPagesAndBlocks, "5"));
        Assert.Equal(VersionStatus.Published, LatestStatus(5, "sv"));
        // A second publish finds nothing left, and the message says so instead of listing
        // versions.
        Assert.Equal("ID 5 - No drafts to publish.", PublishContent(GPIPublishSetting.PublishPagesAndBlocks, "5"));

        Translate("21", GPIPublishSetting.DoNotPublish);
        // Publishing 21 under PublishOnlyChildBlocks finds no drafts, while PublishOnlyBlocks then
        // publishes its new draft.
        Assert.Equal("ID 21 - No drafts to publish.", PublishContent(GPIPublishSetting.PublishOnlyChildBlocks, "21"));
        Assert.Equal("ID 21 - Published 21 (sv).", PublishContent(GPIPublishSetting.PublishOnlyBlocks, "21"));
        // An unknown ID gives an empty result rather than a message line.
        Assert.Empty((IEnumerable<string>)new ConnectorController().PublishContent(new[] { "999" }).Data);
    }
}
