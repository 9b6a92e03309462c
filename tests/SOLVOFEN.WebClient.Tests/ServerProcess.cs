/*
 * A test fixture that runs the translation server on a free loopback port. It waits until the
 * server reports that it is listening, and stops it on Dispose. Token builds encrypted credentials
 * for the server's two projects, and WriteClientConfiguration writes the file that the client
 * reads its token and endpoint from.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SOLVOFEN.SharedData;
using SOLVOFEN.SharedData.POCOs;

/// <summary>
/// Starts the translation server stand-in on a free loopback port, as its README command does,
/// and stops it at the end.
/// </summary>
public sealed class ServerProcess : IDisposable
{
    private readonly Process _process;
    public readonly string EndPoint;

    public ServerProcess()
    {
        // Port 0 lets the system pick a free port, and the probe is stopped at once so the server
        // can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        EndPoint = "http://127.0.0.1:" + port + "/rpc.axd";

        var start = new ProcessStartInfo("mono", "SolvofenServer.exe " + port)
        {
            WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            UseShellExecute = false,
            RedirectStandardOutput = true
        };
        _process = Process.Start(start);
        string line;
        // Reads output until a line starting with "Listening" appears or the output ends; the loop
        // body is empty on purpose.
        while ((line = _process.StandardOutput.ReadLine()) != null && !line.StartsWith("Listening"))
        {
        }
        // Draining the rest of the output in the background keeps the server from blocking on a
        // full pipe.
        new System.Threading.Thread(() => _process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
    }

    /// <summary>
    /// The token of a project of the stand-in's settings.xml, with the given password.
    /// </summary>
    public static string Token(ulong projectId, string password = null)
    {
        // Project 1 uses one user name, and every other ID uses the other. The default password is
        // the user name plus "-secret", and a given password replaces it, as in Token(2, "wrong").
        var user = projectId == 1 ? "website" : "intranet";
        return new RemoteConfig { ProjectID = projectId, ProjectName = "Project", AuthorizationUsername = user, AuthorizationPassword = password ?? user + "-secret" }.Encrypt();
    }

    public void WriteClientConfiguration(string token)
    {
        var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");
        Directory.CreateDirectory(folder);
        // The file goes to Config/ClientConfiguration.xml under the test binaries.
        File.WriteAllText(Path.Combine(folder, "ClientConfiguration.xml"),
            "<Configuration AuthorizationToken=\"" + token + "\" SolvofenServerEndPoint=\"" + EndPoint + "\" />");
    }

    public void Dispose()
    {
        // Waiting after Kill makes sure the process is gone before the fixture is finished.
        _process.Kill();
        _process.WaitForExit();
    }
}
