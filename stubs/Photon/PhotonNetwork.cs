// Replacement for the PUN client (Photon Unity Networking): the members that src/ calls, talking over
// TCP to the server stand-in in stubs/PhotonServer, one tab-separated line a message.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public class PunRPC : Attribute { }
public enum PhotonTargets { All, Others }
public struct PhotonMessageInfo { }

public class PhotonPlayer { public int ID; public string name; }
public class RoomOptions { public byte MaxPlayers; }
public class TypedLobby { public static TypedLobby Default = new TypedLobby(); }

public class RoomInfo
{
    public string name;
    public int playerCount;
    public byte maxPlayers;
    public bool removedFromList;
}

public class PhotonStream
{
    readonly Queue<object> values;
    public bool isWriting;
    public PhotonStream(bool write, IEnumerable<object> values) => (isWriting, this.values) = (write, new Queue<object>(values));

    public void SendNext(object obj) => values.Enqueue(obj);
    public object ReceiveNext() => values.Dequeue();
    internal object[] ToArray() => values.ToArray();
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID, ownerId;
    public bool isMine => ownerId == PhotonNetwork.player.ID;

    // Streams the observed components: writes them on the owner, reads them on the others.
    internal object[] Serialize(PhotonStream stream)
    {
        // This calls every IPunObservable component of the object, whereas PUN calls only the
        // components in the view's observed list.
        foreach (var o in gameObject.components.OfType<IPunObservable>())
            o.OnPhotonSerializeView(stream, new PhotonMessageInfo());
        return stream.ToArray();
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.All)
            Execute(methodName, parameters);
        PhotonNetwork.Send("ev", new object[] { "rpc", viewID, methodName }.Concat(parameters).ToArray());
    }

    internal void Execute(string methodName, object[] parameters)
    {
        foreach (var s in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToList())
            s.Call(methodName, parameters, typeof(PunRPC));
    }
}

// The object that the replacement adds to the scene: each frame it takes in what arrived, and ten
// times a second it sends the state of this client's own views.
class PhotonHandler : UnityEngine.MonoBehaviour
{
    void Update() => PhotonNetwork.Update();
}

public static class PhotonNetwork
{
    public static PhotonPlayer player = new PhotonPlayer();
    public static RoomInfo room;
    static RoomInfo[] rooms = new RoomInfo[0];
    static StreamWriter writer;
    static ConcurrentQueue<string> inbox = new ConcurrentQueue<string>();
    static int lastViewId;
    static float nextSend;

    /// <summary>
    /// gameVersion is ignored, and the server is localhost at PHOTON_PORT (5055 when unset). PUN
    /// instead takes the address from its server settings and uses the version to keep clients
    /// apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        writer?.BaseStream.Dispose();    // a new connection starts afresh
        (writer, player, room, rooms, nextSend) = (null, new PhotonPlayer(), null, new RoomInfo[0], 0);
        var box = inbox = new ConcurrentQueue<string>();
        new GameObject("PhotonMono").AddComponent<PhotonHandler>();
        try
        {
            var client = new TcpClient("localhost", int.Parse(Environment.GetEnvironmentVariable("PHOTON_PORT") ?? "5055"));
            var reader = new StreamReader(client.GetStream());
            writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
            new Thread(() =>
            {
                try { for (string line; (line = reader.ReadLine()) != null;) box.Enqueue(line); }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return true;
        }
        catch (SocketException e)
        {
            Console.WriteLine("Connect to the Photon server failed: " + e.Message);
            return false;
        }
    }

    public static RoomInfo[] GetRoomList() => rooms;
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => Send("create", roomName, roomOptions.MaxPlayers);
    public static bool JoinRoom(string roomName) => Send("join", roomName);

    public static bool LeaveRoom()
    {
        DestroyViews(v => v.ownerId != 0);
        room = null;
        return Send("leave");
    }

    /// <summary>
    /// group is ignored here, whereas PUN puts the object in that interest group.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        var id = player.ID * 1000 + ++lastViewId;
        Send("evc", "inst", id, prefabName, position, rotation);
        return Spawn(prefabName, player.ID, id, position, rotation);
    }

    static GameObject Spawn(string prefabName, int owner, int id, Vector3 position, Quaternion rotation)
    {
        var go = UnityEngine.Object.Instantiate((GameObject)Resources.Load(prefabName), position, rotation);
        var view = go.GetComponent<PhotonView>();
        view.ownerId = owner;
        view.viewID = id;
        return go;
    }

    static IEnumerable<PhotonView> Views() => GameObject.scene.Select(g => g.GetComponent<PhotonView>()).Where(v => v != null);

    static void DestroyViews(Func<PhotonView, bool> which)
    {
        foreach (var v in Views().Where(which).ToList())
            UnityEngine.Object.Destroy(v.gameObject);
    }

    internal static bool Send(string op, params object[] values)
    {
        if (writer == null)
        {
            Console.WriteLine("PhotonNetwork: " + op + " failed, not connected to the Photon server");
            return false;
        }
        writer.WriteLine(op + string.Concat(values.Select(v => "\t" + Encode(v))));
        return true;
    }

    internal static void Update()
    {
        while (inbox.TryDequeue(out var line))
            Engine.Guard(() => Receive(line.Split('\t')));
        if (room == null || Time.time < nextSend)
            return;
        nextSend = Time.time + 0.1f;
        foreach (var v in Views().Where(v => v.started && v.isMine))
            if (v.Serialize(new PhotonStream(true, new object[0])) is var data && data.Length > 0)
                Send("ev", new object[] { "ser", v.viewID }.Concat(data).ToArray());
    }

    static void Receive(string[] f)
    {
        if (f[0] == "hello")
            player.ID = int.Parse(f[1]);
        else if (f[0] == "list")
            rooms = Enumerable.Range(0, f.Length / 3).Select(i => new RoomInfo
                { name = f[3 * i + 1], playerCount = int.Parse(f[3 * i + 2]), maxPlayers = byte.Parse(f[3 * i + 3]) }).ToArray();
        else if (f[0] == "joined")
        {
            room = new RoomInfo { name = f[1] };
            Engine.Scripts(true).ForEach(s => s.Call("OnJoinedRoom"));
        }
        else if (f[0] == "fail")
            Console.WriteLine(f[1]);
        else if (f[0] == "left")
            DestroyViews(v => v.ownerId == int.Parse(f[1]));
        else if (f[0] == "ev")
            Event(int.Parse(f[1]), f.Skip(2).Select(Decode).ToArray());
    }

    static void Event(int sender, object[] e)
    {
        var id = (int)e[1];
        var view = Views().FirstOrDefault(v => v.viewID == id);
        if (e[0] is "inst")
            Spawn((string)e[2], sender, id, (Vector3)e[3], (Quaternion)e[4]);
        else if (view != null && e[0] is "rpc")
            view.Execute((string)e[2], e.Skip(3).ToArray());
        else
            view?.Serialize(new PhotonStream(false, e.Skip(2)));
    }

    /// <summary>
    /// Values other than int, Vector3 and Quaternion arrive as strings, so a float or bool comes
    /// out as a string, unlike PUN, which keeps the type.
    /// </summary>
    static string Encode(object v) => v switch
    {
        int i => "i" + i,
        Vector3 p => "v" + Numbers(p.x, p.y, p.z),
        Quaternion q => "q" + Numbers(q.x, q.y, q.z, q.w),
        _ => "s" + v,
    };

    static string Numbers(params float[] n) => string.Join(",", n.Select(x => x.ToString("R", CultureInfo.InvariantCulture)));

    static object Decode(string s)
    {
        var n = s[0] == 'v' || s[0] == 'q' ? s.Substring(1).Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : null;
        return s[0] == 'i' ? int.Parse(s.Substring(1)) : s[0] == 'v' ? new Vector3(n[0], n[1], n[2])
            : s[0] == 'q' ? new Quaternion(n[0], n[1], n[2], n[3]) : s.Substring(1);
    }
}
