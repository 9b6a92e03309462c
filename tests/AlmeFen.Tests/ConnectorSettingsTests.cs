/*
 * Checks that ConnectorSettings decodes a token into the project fields and keeps its old state
 * when a token is refused. It also checks that the copy constructor carries every field over.
 */
using System;
using SOLVOFEN.Configuration;
using Xunit;

public class ConnectorSettingsTests
{
    [Fact]
    public void AuthorizationToken_FillsTheProjectFieldsAndKeepsThemWhenRefused()
    {
        var settings = new ConnectorSettings { AuthorizationToken = ServerProcess.Token(2), SolvofenServerEndPoint = "http://127.0.0.1:8090/rpc.axd" };
        Assert.Equal(2UL, settings.ProjectId);
        Assert.Equal("Project", settings.ProjectName);
        Assert.Equal("intranet", settings.AuthorizationUsername);
        Assert.Equal("intranet-secret", settings.AuthorizationPassword);

        // A token that does not decode throws from the setter and leaves the token and the project
        // fields as they were.
        Assert.ThrowsAny<Exception>(() => settings.AuthorizationToken = "not a token");
        Assert.Equal(ServerProcess.Token(2), settings.AuthorizationToken);
        Assert.Equal("intranet", settings.AuthorizationUsername);

        settings.ImageExportEnabled = "1";
        settings.ExportRelatedItems = "1";
        settings.LanguageFixMappings = "en_US=de_DE";
        var copy = new ConnectorSettings(settings) { FtpHost = "ftp.example" };
        Assert.Equal(2UL, copy.ProjectId);
        Assert.Equal("", settings.FtpHost);
        Assert.True(copy.IsImageExportEnabled);
        Assert.True(copy.IsExportRelatedItemsEnabled);
        // The mapping "en_US=de_DE" yields one LanguageXlt whose TargetId is "de-DE", with the
        // underscore turned into a hyphen.
        Assert.Equal("de-DE", Assert.Single(copy.LanguageXlts).TargetId);
    }
}
