// The start: builds the scene that the Unity scene and the player prefab would hold, and runs the
// engine's frame loop, 50 frames a second, taking the typed commands, one a frame.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// A background reader keeps a blocking ReadLine from stalling frames. A quit is queued when input
/// ends.
/// </summary>
public static class Game
{
    /// <summary>
    /// Counts frames still to run without taking a command. The wait command sets it, and Main
    /// counts it down once a frame.
    /// </summary>
    static int wait;

    public static void Build()
    {
        Engine.Reset();
        // The prefab is made in the scene because the GameObject constructor adds every object
        // there, and it is cleared out below. PhotonNetwork.Instantiate later clones it through
        // Resources.Load.
        var prefab = new GameObject("Player");
        var camera = new GameObject("Camera");
        // The camera is a child, so it is cloned with the prefab, and the clone's camera field is
        // pointed at the cloned camera.
        camera.transform.parent = prefab.transform;
        prefab.AddComponent<Player>().camera = camera;
        prefab.AddComponent<PhotonView>();
        prefab.AddComponent<Rigidbody>();
        GameObject.scene.Clear();    // the prefab is kept out of the running scene
        Resources.prefabs["Player"] = prefab;

        var menu = new GameObject("Menu").AddComponent<TestGUI>();
        menu.playerPrefab = prefab;
        menu.spawn = new GameObject("Spawn").transform;
        menu.spawn.position = new Vector3(0, 1, 0);
        var pickup = new GameObject("Nyshtyak");
        pickup.transform.position = new Vector3(0, 1, 3);
        pickup.AddComponent<NyshtyakFloating>();
        pickup.AddComponent<RPCFunctions>();
        // ownerId stays 0, so LeaveRoom, which destroys views with another owner, keeps this one.
        pickup.AddComponent<PhotonView>().viewID = 1;
        new GameObject("Light").AddComponent<Light>().gameObject.AddComponent<LightStrobe>();
    }

    // Applies a typed command, then runs a frame; false on quit.
    public static bool Step(string command)
    {
        // A null command becomes one empty word that matches no case, so only the frame runs.
        var a = (command ?? "").Split(' ');
        Engine.Guard(() =>
        {
            switch (a[0])
            {
                // click and typed act only in the frame that this Step runs, because GUILayout.End
                // clears them. Axis values stay until they are set again.
                case "click": GUILayout.click = int.Parse(a[1]); break;
                case "type": GUILayout.typed[int.Parse(a[1])] = string.Join(" ", a.Skip(2)); break;
                case "key": Input.keyUp = Enum.Parse<KeyCode>(a[1]); break;
                case "axis": Input.axes[a[1]] = float.Parse(a[2], CultureInfo.InvariantCulture); break;
                case "wait": wait = int.Parse(a[1]); break;
                case "look": Look(); break;
                case "rpc": // stands for the pickup script, which is not part of this project
                    GameObject.scene.First(g => g.name == "Nyshtyak").GetComponent<PhotonView>()
                        .RPC("PlaySoundTrigger", PhotonTargets.All, a[1], int.Parse(a[2]), int.Parse(a[3]));
                    break;
            }
        });
        if (a[0] == "quit")
            return false;
        Engine.Frame();
        return true;
    }

    static void Look() => Console.WriteLine(string.Join("\n", GameObject.scene.Where(g => g.transform.parent == null).Select(g =>
    {
        // Yaw is the forward vector's angle from +z toward +x in degrees, kept within 0 to 360.
        // For example, forward (1, 0, 0) gives 90.0.
        var forward = g.transform.rotation * new Vector3(0, 0, 1);
        return FormattableString.Invariant($"{g.name} {g.transform.position} yaw {(Math.Atan2(forward.x, forward.z) * 180 / Math.PI + 360) % 360:F1}")
            + (g.GetComponent<Light>() is Light l ? " colour " + l.color : "")
            + (g.GetComponent<Player>() is Player p ? " stats " + p.chStats?.name : "");
    })));

    static void Main()
    {
        Build();
        var input = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;)
                input.Add(line);
            input.Add("quit");
        }) { IsBackground = true }.Start();
        // next advances 20 ms a frame, and each sleep lasts only until it and never below zero. A
        // slow frame is made up by shorter sleeps instead of drifting.
        for (var next = DateTime.Now; ; Thread.Sleep(Math.Max(0, (int)(next - DateTime.Now).TotalMilliseconds)))
        {
            next = next.AddMilliseconds(20);
            string command = null;
            if (wait > 0)
                wait--;
            else
                input.TryTake(out command);
            if (!Step(command))
                return;
        }
    }
}
