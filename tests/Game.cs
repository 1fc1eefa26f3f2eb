// Test helper: a fresh game per test, as a new launch on a new device, with the host's scene builders and
// the game's server stand-in on a loopback port.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    static Process server;
    public static string ServerUrl;

    /// <summary>Engine, registries, saved data and GameStatic as on a first launch; boots loadingFirst and menu.</summary>
    public static Commands Start(bool keepSave = false)
    {
        StartServer();
        EngineHost.Reset();
        if (!keepSave)
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "program-tests-prefs.json"));
            PlayerPrefs.DeleteAll();
        }
        PlayerPrefs.Reload();
        typeof(GameStatic).TypeInitializer.Invoke(null, null);
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        Commands commands = new Commands();
        commands.Boot(TextWriter.Null);
        return commands;
    }

    /// <summary>Runs host commands and returns what they printed.</summary>
    public static string Run(this Commands commands, params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines)
        {
            commands.Run(line, output);
        }
        return output.ToString();
    }

    public static GameObject Find(string name)
    {
        return Commands.Find(name, true);
    }

    public static string Screen()
    {
        StringWriter output = new StringWriter();
        Commands.Screen(output);
        return output.ToString();
    }

    static void StartServer()
    {
        if (server != null)
        {
            return;
        }
        TcpListener probe = new TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
        server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        });
        server.OutputDataReceived += (s, e) => { };
        server.BeginOutputReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (Exception) { } };
        ServerUrl = "http://127.0.0.1:" + port;
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port)) { }
                break;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        Environment.SetEnvironmentVariable("WWW_BASE_URL", ServerUrl);
    }
}
