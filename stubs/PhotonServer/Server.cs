// Stand-in for the Photon game server: a console program that holds the room list and the rooms and
// relays events between the players of a room, one tab-separated line a message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PhotonServer;

class Peer { public int id; public StreamWriter writer; public Room room; }

class Room
{
    public string name;
    public int max;
    public List<Peer> peers = new List<Peer>();
    public List<(Peer from, string line)> cache = new List<(Peer, string)>();    // instantiations, for later joiners
}

static class Server
{
    static readonly List<Peer> peers = new List<Peer>();
    static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

    static void Main()
    {
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(Environment.GetEnvironmentVariable("PHOTON_PORT") ?? "5055"));
        listener.Start();
        Console.WriteLine("Photon server stand-in listening on " + listener.LocalEndpoint);
        // Ids count connections over the whole server, whereas Photon numbers the actors of each
        // room from 1.
        for (var id = 1; ; id++)
        {
            var client = listener.AcceptTcpClient();
            var p = new Peer { id = id, writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
            new Thread(() =>
            {
                lock (peers)
                {
                    peers.Add(p);
                    Send(p, "hello", p.id);
                    Send(p, List());
                }
                try
                {
                    var reader = new StreamReader(client.GetStream());
                    for (string line; (line = reader.ReadLine()) != null;)
                        lock (peers)
                            Handle(p, line, line.Split('\t'));
                }
                catch (IOException) { }
                lock (peers)
                {
                    Leave(p);
                    peers.Remove(p);
                }
            }).Start();
        }
    }

    static void Handle(Peer p, string line, string[] f)
    {
        var name = f.Length > 1 ? f[1].Substring(1) : "";
        rooms.TryGetValue(name, out var room);
        if (f[0] == "create" && room != null)
            Send(p, "fail", "CreateRoom failed: a room named " + name + " already exists");
        else if (f[0] == "create")
            Join(p, rooms[name] = new Room { name = name, max = int.Parse(f[2].Substring(1)) });
        else if (f[0] == "join" && room == null)
            Send(p, "fail", "JoinRoom failed: there is no room named " + name);
        else if (f[0] == "join" && room.max > 0 && room.peers.Count >= room.max)
            Send(p, "fail", "JoinRoom failed: the room " + name + " is full");
        else if (f[0] == "join")
            Join(p, room);
        else if (f[0] == "leave")
            Leave(p);
        else if (p.room != null)    // ev, or evc to keep for later joiners
        {
            var ev = "ev\t" + p.id + line.Substring(f[0].Length);
            if (f[0] == "evc")
                p.room.cache.Add((p, ev));
            foreach (var o in p.room.peers.Where(o => o != p))
                Send(o, ev);
        }
    }

    static void Join(Peer p, Room room)
    {
        room.peers.Add(p);
        p.room = room;
        Send(p, "joined", room.name);
        room.cache.ForEach(e => Send(p, e.line));
        Lists();
    }

    static void Leave(Peer p)
    {
        var room = p.room;
        if (room == null)
            return;
        p.room = null;
        room.peers.Remove(p);
        room.cache.RemoveAll(e => e.from == p);
        room.peers.ForEach(o => Send(o, "left", p.id));
        if (room.peers.Count == 0)
            rooms.Remove(room.name);
        Lists();
    }

    static string List() => string.Join("\t", rooms.Values.Select(r => r.name + "\t" + r.peers.Count + "\t" + r.max).Prepend("list"));

    // Players in no room get the room list again whenever it changes.
    static void Lists() => peers.Where(o => o.room == null).ToList().ForEach(o => Send(o, List()));

    static void Send(Peer p, params object[] fields)
    {
        try { p.writer.WriteLine(string.Join("\t", fields)); }
        catch (Exception) { }
    }
}
