/*
 * Shared helpers for the tests: Game boots the game on a fresh data folder and wraps engine
 * lookups, waits and console capture; GameServer runs the Node server script on a free loopback
 * port; Peer is a second player talking Socket.IO to that server. Since Engine, the data path and
 * Console.Out are static, the assembly turns off test parallelization.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SocketIOClient;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game the way the example does, on a fresh data folder.</summary>
static class Game
{
    public static string Boot(string scene, string dataDir = null, string serverUrl = null)
    {
        // Without a dataDir, a new GUID folder is used; the folder is returned, so a caller can
        // boot again on the same saved data.
        dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = dataDir;
        Scenes.ServerUrl = serverUrl ?? "http://127.0.0.1:9/socket.io/";
        Scenes.Register();
        Engine.quiet = true;
        Engine.Boot(scene);
        return dataDir;
    }

    public static T Find<T>() where T : Component
    {
        return Engine.FindComponent<T>();
    }

    public static GameObject Obj(string name)
    {
        return Engine.Find(name);
    }

    /// <summary>
    /// Runs frames until the condition holds. It gives up once the game time has passed and, for
    /// replies over the network on a busy machine, at least 20 real seconds as well.
    /// </summary>
    public static void Until(Func<bool> condition, float seconds = 30f)
    {
        Assert.True(RunUntil(condition, seconds), "timed out\n" + string.Join("\n", Engine.errors));
    }

    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // Game time is tried first; if it runs out early, 1-second slices follow until the
        // condition holds or 20 real seconds have passed since the start. For example, 30 game
        // seconds that take 2 real seconds leave about 18 more seconds of slices.
        bool done = Engine.RunUntil(condition, seconds);
        while (!done && clock.Elapsed.TotalSeconds < 20) done = Engine.RunUntil(condition, 1f);
        return done;
    }

    public static Player Token(int seat, int token)
    {
        return Obj("P" + seat + "K" + token).GetComponent<Player>();
    }

    /// <summary>Puts a token on a square of its seat's path, as a finished move leaves it.</summary>
    public static void Place(int seat, int token, int index)
    {
        Player p = Token(seat, token);
        p.SetPositionIndex(index);
        // Path indices start at 1, so square index sits at element index - 1 of the seat's
        // positions.
        p.transform.position = GlobalStorage.instance.playersPathPositions[seat][index - 1];
        p.SetBasePosition();
    }

    public static void NoErrors()
    {
        Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
    }

    /// <summary>What the game prints while the action runs.</summary>
    public static string Printed(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Output goes to a synchronized writer and quiet is lifted only for this action; the
        // finally block restores both even if the action throws.
        Console.SetOut(TextWriter.Synchronized(output));
        Engine.quiet = false;
        try
        {
            action();
        }
        finally
        {
            Engine.quiet = true;
            Console.SetOut(console);
        }
        return output.ToString();
    }
}

/// <summary>The game server stand-in on a free loopback port, for one test.</summary>
sealed class GameServer : IDisposable
{
    readonly Process process;
    public readonly int Port;
    public string Url { get { return "http://127.0.0.1:" + Port + "/socket.io/"; } }

    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        // Port 0 lets the system pick a free port, and the listener is stopped so the server can
        // bind it.
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static string Root()
    {
        // Walks up from the test binaries, one parent at a time, until a folder holds
        // stubs/server/server.js.
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "server", "server.js"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public GameServer(Dictionary<string, string> env = null)
    {
        Port = FreePort();
        ProcessStartInfo info = new ProcessStartInfo("node", "stubs/server/server.js")
        {
            WorkingDirectory = Root(),
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        info.Environment["PORT"] = Port.ToString();
        if (env != null) foreach (var e in env) info.Environment[e.Key] = e.Value;
        process = Process.Start(info);
        // The first stdout line must say listening, so the constructor returns only once the
        // server has reported it is up.
        string line = process.StandardOutput.ReadLine();
        Assert.Contains("listening", line);
    }

    public void Dispose()
    {
        try { process.Kill(); process.WaitForExit(); } catch (InvalidOperationException) { }
    }
}

/// <summary>The other player: a plain Socket.IO client that records what the server sends it.</summary>
sealed class Peer : IDisposable
{
    readonly SocketIO client;
    readonly List<KeyValuePair<string, JsonElement>> received = new List<KeyValuePair<string, JsonElement>>();
    public readonly string UserId = "peer-" + Guid.NewGuid().ToString("N").Substring(0, 8);

    public Peer(GameServer server)
    {
        client = new SocketIO(new Uri("http://127.0.0.1:" + server.Port));
        client.OnAny((name, ctx) =>
        {
            JsonElement payload = JsonDocument.Parse(ctx.RawText).RootElement;
            // Each raw message is a JSON array, and its second item, if present, is kept as the
            // payload; Clone detaches it from the parsed document, and the lock keeps this thread
            // from racing Wait and Has.
            lock (received) received.Add(new KeyValuePair<string, JsonElement>(name, payload.GetArrayLength() > 1 ? payload[1].Clone() : default(JsonElement)));
            return Task.CompletedTask;
        });
        client.ConnectAsync().Wait(10000);
        Emit("add_user", new { user_id = UserId, user_name = "Peer", os = "Android", login_type = "Firebase" });
        // The auth_token reply is sent back to request user data, and waiting for user_data
        // completes the handshake before the constructor returns.
        Emit("get_userdata", Wait("auth_token").GetString());
        Wait("user_data");
    }

    public void Emit(string name, object payload)
    {
        // A string payload goes out as it is; anything else is serialized to JSON text first.
        client.EmitAsync(name, new[] { payload is string s ? s : JsonSerializer.Serialize(payload) }).Wait(5000);
    }

    /// <summary>Waits for the next message of that name, running the game's frames meanwhile.</summary>
    public JsonElement Wait(string name)
    {
        JsonElement found = default(JsonElement);
        bool got = false;
        Func<bool> check = () =>
        {
            lock (received)
            {
                // The first matching message is removed, so repeated waits for one name consume
                // messages in arrival order.
                int i = received.FindIndex(r => r.Key == name);
                if (i < 0) return false;
                found = received[i].Value;
                received.RemoveAt(i);
                return got = true;
            }
        };
        // Before the game has run a frame, waiting polls every 10 ms for up to 2000 tries, about
        // 20 seconds.
        if (Engine.frameCount > 0) Game.RunUntil(check, 20f);
        else for (int i = 0; i < 2000 && !check(); i++) Thread.Sleep(10);
        Assert.True(got, "no " + name);
        return found;
    }

    public bool Has(string name)
    {
        lock (received) return received.Any(r => r.Key == name);
    }

    public void Dispose()
    {
        client.Dispose();
    }
}
