/*
 * Checks that DeviceBrowserMatcher, given a NormalizerChain of five normalizers, turns a list of
 * devices into a RuleSet whose FindFirst maps a user agent to a device id. An agent that is not
 * close enough to any device gets the default label.
 */
using Selvonex.Web.BrowserCaps;
using Xunit;

public class DeviceBrowserMatcherTests
{
    private static RuleSet Match(params DeviceInfo[] devices)
    {
        // The normalizers are applied as a chain, so agents that differ only in what they strip or
        // fold can still match.
        var chain = new NormalizerChain(new CaseNormalizer(), new DotNormalizer(), new QuoteNormalizer(), new SpaceNormalizer(), new TrailingNormalizer());
        return new DeviceBrowserMatcher(chain).MatchDevices(devices);
    }

    [Fact]
    public void FindFirst_FindsTheDeviceForAnExactAndANearUserAgent()
    {
        var rules = Match(
            new DeviceInfo { Id = "phone_a", UserAgent = "PhoneA/2.0 (Build 17; en) Browser/3.1" },
            new DeviceInfo { Id = "tablet_b", UserAgent = "TabletB/1.0 (Build 4; de) Browser/2.0" });

        Assert.Equal("phone_a", rules.FindFirst("PhoneA/2.0 (Build 17; en) Browser/3.1"));
        // The build number, language and browser version all differ from tablet_b's agent, yet the
        // match still holds.
        Assert.Equal("tablet_b", rules.FindFirst("TabletB/1.0 (Build 5; fr) Browser/2.2"));
    }

    [Fact]
    public void FindFirst_GivesTheDefaultLabelWhenNothingIsNearEnough()
    {
        var device = new DeviceInfo { Id = "no_agent" };
        var rules = Match(new DeviceInfo { Id = "phone_a", UserAgent = "PhoneA/2.0" }, device);

        // The device's agent is left unset, and it must still map back to that device.
        Assert.Equal("no_agent", rules.FindFirst(device.UserAgent));
        // The same default label is expected for an unknown product and for a near name with no
        // version.
        Assert.Equal(ResourceStrings.Get(1056093739), rules.FindFirst("Other/1.0"));
        Assert.Equal(ResourceStrings.Get(1056093739), rules.FindFirst("PhoneB"));
    }
}
