// Test helper: a fresh game per test, as a new launch on a new device, with the host's scene builders and
// the game's server stand-in on a loopback port.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share these statics, the environment variables and the engine, which is why the assembly
/// attribute above turns off parallel test runs.
/// </summary>
public static class Game
{
    static Process server;
    public static string ServerUrl;

    /// <summary>Engine, registries, saved data and GameStatic as on a first launch; boots loadingFirst and menu.</summary>
    public static Commands Start(bool keepSave = false)
    {
        // The server process is started once and reused by later tests for as long as it keeps
        // running.
        StartServer();
        EngineHost.Reset();
        if (!keepSave)
        {
            // Points PlayerPrefs at a temp file for this test process and empties it. With
            // keepSave, the variable set by the last fresh start stays in place, so the same file
            // is read back.
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "program-tests-prefs-" + Environment.ProcessId + ".json"));
            PlayerPrefs.DeleteAll();
        }
        // Reloads after the delete, or after a keepSave restart, so prefs match the file the way a
        // relaunch would read it.
        PlayerPrefs.Reload();
        ResetStatics();
        // A fixed seed keeps random choices the same in every run.
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        Commands commands = new Commands();
        // Boot output is discarded; later commands print through Run.
        commands.Boot(TextWriter.Null);
        return commands;
    }

    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>The game's static fields (GameStatic, singletons, login state) as a new process has them.</summary>
    static void ResetStatics()
    {
        // The first call snapshots every writable static field of the game assembly. Reading a
        // field through reflection runs its type's static initializer, so the snapshot holds
        // initial values as long as no test changed them before the first Start.
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(GameStatic).Assembly.GetTypes())
            {
                // Open generic types expose no readable static values until they are given type
                // arguments, so they are skipped.
                if (type.IsGenericTypeDefinition)
                {
                    continue;
                }
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Constants and readonly fields are left out because they cannot be written
                    // back.
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        initialStatics[f] = Clone(f.GetValue(null));
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> field in initialStatics)
        {
            // Each restore clones the snapshot again, so a test that changes a restored list or
            // array leaves the snapshot intact.
            field.Key.SetValue(null, Clone(field.Value));
        }
    }

    static object Clone(object value)
    {
        // Strings, value types, delegates and Unity objects are shared as they are, not copied.
        if (value == null || value is string || value.GetType().IsValueType || value is Delegate || value is UnityEngine.Object)
        {
            return value;
        }
        if (value is Array array)
        {
            // Array.Clone is shallow, so each element is then replaced with its own clone.
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++)
            {
                copy.SetValue(Clone(array.GetValue(i)), i);
            }
            return copy;
        }
        if (value is IList list)
        {
            // This needs a parameterless constructor on the list type; items are cloned one by
            // one.
            IList copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list)
            {
                copy.Add(Clone(item));
            }
            return copy;
        }
        // Anything else gets a shallow member copy, so the objects it refers to stay shared with
        // the snapshot.
        return typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(value, null);
    }

    /// <summary>Runs host commands and returns what they printed.</summary>
    public static string Run(this Commands commands, params string[] lines)
    {
        // One writer collects the output of all lines, in order.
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

    /// <summary>Runs body with every WWW request answered by answer (status and body) from a loopback port.</summary>
    public static void WithServer(Func<HttpListenerRequest, (int status, string body)> answer, Action body)
    {
        // The listener runs on a pool task and answers one request at a time, using the status and
        // UTF-8 body that answer returns.
        int port = FreePort();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext throws once the Close below stops the listener, which ends the
                    // loop.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                (int status, string text) = answer(context.Request);
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
        // WWW requests go to this listener only while body runs; finally restores the game
        // server's URL even when body throws.
        Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:" + port);
        try
        {
            body();
        }
        finally
        {
            Environment.SetEnvironmentVariable("WWW_BASE_URL", ServerUrl);
            listener.Close();
        }
    }

    /// <summary>What body writes to the console (popups, ads, logs).</summary>
    public static string Printed(Action body)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured only during body, and the old writer is restored even if body
        // throws.
        Console.SetOut(output);
        try
        {
            body();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>A loopback port that nothing listens on.</summary>
    public static int FreePort()
    {
        // Port 0 lets the OS pick a free port, which is released right away for the caller to
        // bind.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static void StartServer()
    {
        if (server != null && !server.HasExited)
        {
            return;
        }
        int port = FreePort();
        string dll = Path.Combine(AppContext.BaseDirectory, "GameServer.dll");
        // Runs GameServer.dll from the test output folder, with the port as its only argument.
        server = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        });
        // Reading stdout asynchronously and dropping it keeps the pipe drained, so the server does
        // not block on its writes.
        server.OutputDataReceived += (s, e) => { };
        server.BeginOutputReadLine();
        // Kills the server when the test process exits; if the process has already exited, Kill
        // throws and the exception is ignored.
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (Exception) { } };
        ServerUrl = "http://127.0.0.1:" + port;
        // Polls up to 100 times, 100 ms apart (about 10 s), until a connection succeeds. After
        // that it carries on even if no connection ever succeeded.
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
