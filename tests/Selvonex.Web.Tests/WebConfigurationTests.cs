/*
 * Checks WebConfiguration: Instance(name) reads Config/name.xml under the app base folder into a
 * cached object, falls back to field defaults when the file is absent, and Save writes it back.
 * Once the file changes on disk, Instance gives the new content.
 */
using System;
using System.IO;
using System.Threading;
using Selvonex.Web;
using Xunit;

/// <summary>
/// Minimal settings type whose single public field is serialised as the &lt;Name&gt; element.
/// </summary>
public class SampleSettings : WebConfiguration<SampleSettings>
{
    public string Name = "default";
}

[Collection("runtime cache")]
public class WebConfigurationTests
{
    private static string ConfigFile(string name)
    {
        // Tests write their files into the same Config folder that Instance reads from.
        var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");
        Directory.CreateDirectory(folder);
        return Path.Combine(folder, name + ".xml");
    }

    [Fact]
    public void Instance_LoadsFromTheConfigurationFolderAndSaveWritesBack()
    {
        // A GUID suffix stops tests from sharing files or cached instances.
        var name = "loaded" + Guid.NewGuid().ToString("N");
        File.WriteAllText(ConfigFile(name), "<SampleSettings><Name>from file</Name></SampleSettings>");

        var settings = SampleSettings.Instance(name);
        Assert.Equal("from file", settings.Name);
        // Repeated calls with the same name return the same cached object.
        Assert.Same(settings, SampleSettings.Instance(name));

        settings.Name = "changed";
        settings.Save();
        Assert.Contains("<Name>changed</Name>", File.ReadAllText(ConfigFile(name)));
    }

    [Fact]
    public void Instance_GivesDefaultsForAMissingFileAndRefusesNoName()
    {
        var name = "missing" + Guid.NewGuid().ToString("N");
        var settings = SampleSettings.Instance(name);
        Assert.Equal("default", settings.Name);

        settings.Save();
        Assert.True(File.Exists(ConfigFile(name)));
        // An empty name is refused with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => SampleSettings.Instance(""));

        File.WriteAllText(ConfigFile(name), "<SampleSettings><Name>written later</Name></SampleSettings>");
        // Reloading after a file change is not immediate, so this polls for up to 10 seconds.
        Assert.True(SpinWait.SpinUntil(() => SampleSettings.Instance(name).Name == "written later", 10000));
    }
}
