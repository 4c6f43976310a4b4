/*
 * Tests drive game A through Game.Step with the console's commands, then check its printed output
 * (captured in a StringWriter) and Engine.screen (the last drawn GUI text). Network tests start
 * the PhotonServer program as a child process on a free port. Game B is a child Host process fed
 * over standard input, with its output gathered line by line. Tests run one at a time because the
 * engine, the console and the environment variable are shared static state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Game A runs in this process; game B, where a job needs another player, is a child process.
public class Jobs : IDisposable
{
    readonly StringWriter console = new StringWriter();
    /// <summary>
    /// Holds game B's output, which is appended on the output event's thread, hence the locks.
    /// </summary>
    readonly StringBuilder b = new StringBuilder();
    readonly List<Process> processes = new List<Process>();
    StreamWriter other;

    public Jobs()
    {
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("PHOTON_PORT", "1");    // no server until a test starts one
    }

    public void Dispose() => processes.ForEach(p => p.Kill(true));

    string Log => console.ToString();
    string B { get { lock (b) return b.ToString(); } }
    static GameObject Find(string name) => GameObject.scene.FirstOrDefault(g => g.name == name);
    /// <summary>
    /// Field 4 takes the player name, and button 3 opens the host menu. In that menu, fields 4 and
    /// 5 take the room name and player count, and button 6 hosts.
    /// </summary>
    static string Hosting(string name, string players) => $"type 4 {name}\nclick 3\ntype 4 Arena\ntype 5 {players}\nclick 6";
    static void Do(string commands) => Array.ForEach(commands.Split('\n'), c => Game.Step(c));
    /// <summary>
    /// The new array holds only nulls, so each frame runs with no command.
    /// </summary>
    static void Frames(int count) => Array.ForEach(new string[count], c => Game.Step(c));

    // Runs game A's frames until the value is true or not null.
    static T Until<T>(Func<T> value)
    {
        // 1500 frames with 5 ms sleeps last at least 7.5 s, which gives B and the server time to
        // answer. A bool counts only when it is true.
        for (var i = 0; i < 1500; i++, Thread.Sleep(5))
            if (Game.Step(null) && value() is var v && (v is bool ok ? ok : v != null))
                return v;
        throw new TimeoutException();
    }

    Process Start(string program)
    {
        processes.Add(Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, program + ".dll"))
            { RedirectStandardInput = true, RedirectStandardOutput = true }));
        return processes.Last();
    }

    void Server()
    {
        // Port 0 lets the server's listener pick a free port. The port after the last colon of its
        // printed endpoint is then set for game A and for any B started later.
        Environment.SetEnvironmentVariable("PHOTON_PORT", "0");
        Environment.SetEnvironmentVariable("PHOTON_PORT", Start("PhotonServer").StandardOutput.ReadLine().Split(':').Last());
    }

    void Other(string commands)
    {
        var p = Start("Host");
        p.OutputDataReceived += (_, e) => { lock (b) b.AppendLine(e.Data); };
        p.BeginOutputReadLine();
        (other = p.StandardInput).AutoFlush = true;
        other.WriteLine(commands);
    }

    // Game B hosts "Arena" as Petya, game A joins it from the lobby.
    void Join(string players)
    {
        Server();
        Other(Hosting("Petya", players));
        Game.Build();
        Do("click 2");
        // The lobby row shows the room, players over maximum, and Join as control 4.
        Until(() => Engine.screen.Contains($"Arena 1/{players} [4 Join]"));
        Do("click 4");
        Thread.Sleep(300);    // a slow frame: B's player and its state arrive together
    }

    [Fact]
    public void HeaderButtonsSwitchTheMenusAndTheTypedNameLandsInItsField()
    {
        Game.Build();
        Do("type 4 Vasya\nclick 3");
        Assert.Contains("Room name: [4: Her]\nМаксимум игроков [5: 5]\n[6 Host dat fukin game]", Engine.screen);
        Do("click 1");
        Assert.Contains("Player name: [4: Vasya]", Engine.screen);
    }

    [Fact]
    public void HostingJoinsTheRoomAndSpawnsThePlayerNamedAsTypedThatItsOwnerDrives()
    {
        Server();
        Game.Build();
        Do(Hosting("Vasya", "2"));
        var me = Until(() => Find("Vasya")).transform;
        var (body, z) = (me.GetComponent<Rigidbody>(), me.position.z);
        Assert.True(me.position.x is >= -2 and < 2 && me.position.y == 1 && z is >= -2 and < 2);
        Do("axis Vertical 1");
        Assert.Equal(("Arena", "Vasya", "Vasya"), (PhotonNetwork.room.name, PhotonNetwork.player.name, me.GetComponent<Player>().chStats.name));
        // One frame at Vertical 1 moves z by 0.2, that is, speed 10 times 0.02 s.
        Assert.Equal(z + 0.2, me.position.z, 4);
        Do("axis Vertical -1");
        Assert.Equal(0, body.velocity.z);    // a change of -20 is cut to -10
        Do("axis Vertical 0\naxis Horizontal 1\n");
        // A 20 degree turn about y gives quaternion y = sin(10°) = sin(π/18) ≈ 0.174.
        Assert.Equal(Math.Sin(Math.PI / 18), me.rotation.y, 4);    // turned 20 degrees clockwise
        Do("axis Horizontal 0\naxis Vertical 1");
        // Forward is then (sin 20°, 0, cos 20°), so speed 10 gives x ≈ 3.42.
        Assert.Equal(10 * Math.Sin(Math.PI / 9), body.velocity.x, 3);
        Assert.Contains("Пяней: 0", Engine.screen);
    }

    [Fact]
    public void LobbyJoinShowsTheOtherPlayersCopyEasingTowardItsOwnersPoseWithItsName()
    {
        Join("2");
        var copy = Until(() => Find("Player(Clone)")).transform;
        Assert.Equal("Arena", PhotonNetwork.room.name);
        Until(() => copy.GetComponent<Player>().chStats.name == "Petya");
        Assert.False(copy.GetComponent<Player>().camera.activeSelf);
        Assert.True(Find("Пгидулак").GetComponent<Player>().camera.activeSelf);
        // B drives forward while turning for 10 frames, then stops and prints its look line.
        other.WriteLine("axis Vertical 1\naxis Horizontal 1\nwait 10\naxis Vertical 0\naxis Horizontal 0\nlook");
        var path = new List<Vector3>();
        Until(() =>
        {
            path.Add(copy.position);
            return path.Count > 300;
        });
        var to = Regex.Match(B, @"Petya \((.+), .+, (.+)\) yaw (\S+)").Groups.Values.Skip(1).Select(g => double.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
        // Steps are per-frame moves in x plus z. Consecutive steps in ratio 0.9 are what you get
        // from covering a fixed tenth of the remaining way to a still target.
        var steps = path.Zip(path.Skip(1), (p, q) => Math.Abs(q.z - p.z) + Math.Abs(q.x - p.x)).ToList();
        Assert.Contains(steps.Zip(steps.Skip(1), (s, t) => s > 0.01 ? t / s : 0), r => Math.Abs(r - 0.9) < 0.001);
        Assert.Equal(to[0], copy.position.x, 0.02);
        Assert.Equal(to[1], copy.position.z, 0.02);
        // For a pure yaw, rotation.y is sin(yaw / 2), with yaw in degrees.
        Assert.Equal(Math.Sin(to[2] * Math.PI / 360), copy.rotation.y, 2);
        Assert.DoesNotContain("Exception", Log);
    }

    [Fact]
    public void EscapeLeavesTheRoomBringsTheMenusBackAndTheOthersLoseTheCopy()
    {
        Join("2");
        Until(() => Find("Player(Clone)"));
        var from = B.Length;
        other.WriteLine("key Escape\nlook");
        // PhotonMono appearing after from shows that B has printed a look line since Escape.
        Until(() => Find("Player(Clone)") == null && B.IndexOf("PhotonMono", from) > 0);
        Assert.Contains("[3 Host Game]", B.Substring(from));
        Assert.DoesNotContain("Petya (", B.Substring(from));
    }

    [Fact]
    public void RpcShowsTheScoreMessageOnBothClientsForTwoSecondsAfterTheLatestOne()
    {
        Join("2");
        Until(() => Find("Пгидулак"));
        Do("rpc Vasya 5 12");
        Assert.Contains("sound Score at", Log);
        Frames(50);
        Do("rpc Petya 1 13");
        // The message is still shown 98 frames after the second RPC's frame and is gone 2 frames
        // later, which is 100 frames or 2 s after it.
        Frames(98);
        Assert.Contains("| Говнарь Petya заработал 1 очков!11  У него уже 13 пяней!!! |", Engine.screen);
        Frames(2);
        Assert.DoesNotContain("Говнарь", Engine.screen);
        Until(() => B.Contains("| Говнарь Vasya заработал 5 очков!11  У него уже 12 пяней!!! |"));
    }

    [Fact]
    public void PickupBobsWithinTwoTenthsOfItsStartHeight()
    {
        Game.Build();
        for (var i = 0; i < 200; i++)
        {
            Frames(1);
            Assert.Equal(1 + 0.2 * Math.Sin(Time.time), Find("Nyshtyak").transform.position.y, 4);
        }
    }

    [Fact]
    public void LightTakesANewRandomColourEveryFourTenthsOfASecond()
    {
        Game.Build();
        var colours = new List<Color>();
        for (var i = 0; i < 100; i++, colours.Add(Find("Light").GetComponent<Light>().color))
            Frames(1);
        // Frames 1 to 20 share a colour and 100 frames show five, so the colour changes every 20
        // frames of 0.02 s.
        Assert.Equal(colours[0], colours[19]);
        Assert.Equal(5, colours.Distinct().Count());
        Assert.All(colours, c => Assert.True(c.r <= 1 && c.g <= 1 && c.b <= 1));
    }

    [Fact]
    public void NoServerFullRoomTakenNameAndTooManyPlayersArePrintedAndSpawnNothing()
    {
        Game.Build();
        // PHOTON_PORT is still 1, so CreateRoom's Send finds no connection and prints that.
        Do(Hosting("Vasya", "2"));
        Assert.Contains("Connect to the Photon server failed", Log);
        Assert.Contains("create failed, not connected", Log);
        // B's room holds one player, so A's join is refused as full.
        Join("1");
        Until(() => Log.Contains("the room Arena is full"));
        Do("key Escape\n" + Hosting("Vasya", "2"));
        Until(() => Log.Contains("a room named Arena already exists"));
        Do("key Escape\nclick 3\ntype 5 300\nclick 6");
        Assert.Contains("OverflowException", Log);
        Assert.Contains("[6 Host dat fukin game]", Engine.screen);
        // Ten seconds of game time let any late reply arrive before checking that no room was
        // joined and no player spawned.
        Until(() => Time.time > 10);
        Assert.Null(PhotonNetwork.room);
        Assert.DoesNotContain(GameObject.scene, g => g.GetComponent<Player>() != null);
    }
}
