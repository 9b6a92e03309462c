using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using Xunit;
using System.Web;
using Connector.Models;
using SOLVOFEN.WebClient;

/// <summary>
/// The add-on as the site runs it, with the CMS stand-in's content fresh from the site's
/// content.xml and the translation server stand-in started, signed in as the site's user.
/// </summary>
public sealed class CmsSite : IDisposable
{
    public readonly ServerProcess Server = new ServerProcess();

    public CmsSite()
    {
        var root = AppDomain.CurrentDomain.BaseDirectory;
        File.Delete(Path.Combine(root, "App_Data", "content-store.xml"));
        if (Directory.Exists(Path.Combine(root, "App_Data", "DynamicDataStore"))) Directory.Delete(Path.Combine(root, "App_Data", "DynamicDataStore"), true);
        Directory.CreateDirectory(Path.Combine(root, "modules", "AlmeFen", "App_Data"));
        AppDomain.CurrentDomain.SetData(".appPath", root);
    }

    public static string LogFile
    {
        get { return Path.Combine(HttpRuntime.AppDomainAppPath, @"modules\AlmeFen\App_Data\EPiServerHelper_Log.txt"); }
    }

    public static void SignIn()
    {
        Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("admin"), new string[0]);
    }

    /// <summary>
    /// The plugin that rpc.axd serves, configured with project 1 of the translation server.
    /// </summary>
    public AbstractSolvofenClientPlugin Plugin()
    {
        var plugin = (AbstractSolvofenClientPlugin)EpiserverConnectorStartup.Configure();
        plugin.SaveConfiguration(1, ServerProcess.Token(1), Server.EndPoint);
        return plugin;
    }

    /// <summary>
    /// Waits until the background work the condition looks for is done.
    /// </summary>
    public static void Wait(Func<bool> done)
    {
        for (var i = 0; i < 300; i++)
        {
            if (done()) return;
            Thread.Sleep(100);
        }
        throw new TimeoutException("The background work did not finish.");
    }

    public void Dispose()
    {
        Server.Dispose();
    }
}

[CollectionDefinition("cms")]
public sealed class CmsCollection : ICollectionFixture<CmsSite>
{
}
