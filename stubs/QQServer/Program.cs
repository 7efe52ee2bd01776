/*
 * QQServer: a STAND-IN for the QQ server, for running and testing Tallenor here. It is not a QQ server:
 * it holds a small state read at start (the bot's account and password, a few groups with members and
 * roles, a few friends; see state.txt), answers what Tallenor's client sends over the client's own
 * protocol code (the login exchange designed in QQClient.Net.cs, keep-alive, friend and group lists,
 * group members, cards and nicknames, the actions' requests) and prints each request decoded:
 *     > <kind>  group=<group number>  target=<QQ>  text=<text>
 * A person (console line) or a test (a line on the control port, the UDP port + 1 on 127.0.0.1) delivers
 * a message or event to the bot; the commands are listed under Usage below. The control port also
 * writes back every request line, each prefixed with "> ". It composes no payment notice: a test that needs
 * one builds it and hands it over as raw message elements ("elements").
 *
 * Start: mono bin/QQServer.exe <port> [state file]   (then set the host's Server to 127.0.0.1:<port>)
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Crypto;
using Buffers;
using CommandCode = CommandId.CommandCode;
using ClusterKind = Kinds.ClusterKind;
using Op = Commands.CommandId;

namespace Tallenor.QQServer
{
    internal class Member
    {
        public uint QQ;
        public byte Role; // 0 member, 1 admin, 2 owner (ProtocolConstants' role bits)
        public string Card = "";
        public string Nick = "";
    }

    internal class Group
    {
        public uint Id, Number;
        public string Name;
        public List<Member> Members = new List<Member>();
    }

    internal static class Program
    {
        private const string Usage = @"commands (console or control port):
  group <group number> <QQ> <text>        group message      temp <group number> <QQ> <text>   temp message
  friend <QQ> <text>                      friend message     discuss <discussion id> <QQ> <text>
  join <group number> <QQ> [admin QQ]     member joined (by the owner unless an admin is given)     leave <group number> <QQ> [admin QQ]  member left / kicked
  admin <group number> <QQ> <1|0>         admin set/unset    card <group number> <QQ> <card>    card changed
  request <group number> <QQ> <text>      join request       invite <group number> <inviter QQ> invitation
  reject <group number> <admin QQ> <text> application refused
  friendrequest <QQ> <nick> <text>        friend request     vibrate <QQ>                     window shake
  signature <QQ> <text>                   signature changed  notice <group number> <QQ>        notice changed
  status <QQ> <status byte>               a friend's status (10 online, 20 offline, 30 away ...)
  mute <group number> <QQ> <seconds> [admin QQ]             recall <group number> <QQ> <message id>
  event <group number> <QQ> <xml>         group event        elements <QQ> <hex>               friend message of raw elements
  (\n in a text: a line break)";

        private static uint botQQ, nextMessageId = 1000;
        private static string password, nick;
        private static readonly List<Group> groups = new List<Group>();
        private static readonly Dictionary<uint, string> friends = new Dictionary<uint, string>();
        private static byte[] loginKey, ticketKey, nonce;
        private static UdpClient udp;
        private static IPEndPoint client;
        private static ushort pushSequence = 0x8000;
        private static readonly List<StreamWriter> controls = new List<StreamWriter>();
        private static readonly object sync = new object();

        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: QQServer <port> [state file]\n" + Usage);
                return 1;
            }
            int port = int.Parse(args[0]);
            Load(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QQServer.state.txt"));
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            var control = new TcpListener(IPAddress.Loopback, port + 1);
            control.Start();
            new Thread(() => { while (true) { var c = control.AcceptTcpClient(); new Thread(() => Control(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
            new Thread(Receive) { IsBackground = true }.Start();
            Console.WriteLine("QQServer (stand-in) on 127.0.0.1:{0} udp, control on tcp {1}; bot {2}, {3} groups, {4} friends", port, port + 1, botQQ, groups.Count, friends.Count);
            Console.Out.Flush();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine(Deliver(line));
            }
            Thread.Sleep(Timeout.Infinite); // stdin closed (started in the background): keep serving
            return 0;
        }

        private static void Load(string file)
        {
            uint nextId = 1;
            foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                switch (p[0])
                {
                    case "bot":
                        botQQ = uint.Parse(p[1]);
                        password = p[2];
                        nick = p.Length > 3 ? p[3] : p[1];
                        break;
                    case "group":
                        var g = new Group { Id = 0x1000000 + nextId++, Number = uint.Parse(p[1]), Name = p[2] };
                        foreach (var m in p.Skip(3).Select(x => x.Split(':')))
                        {
                            g.Members.Add(new Member { QQ = uint.Parse(m[0]), Role = (byte)(m.Length < 2 ? 0 : m[1] == "owner" ? 2 : m[1] == "admin" ? 1 : 0), Card = m.Length > 2 ? m[2] : "", Nick = m.Length > 3 ? m[3] : "" });
                        }
                        groups.Add(g);
                        break;
                    case "friend":
                        friends[uint.Parse(p[1])] = p.Length > 2 ? p[2] : p[1];
                        break;
                }
            }
            loginKey = Md5(new PacketBuffer().WriteBytes(Md5(Encoding.UTF8.GetBytes(password))).WriteUInt32(0).WriteUInt32(botQQ).ToArray());
        }

        private static byte[] Md5(byte[] data) => MD5.Create().ComputeHash(data);

        private static Group ByNumber(string number) => groups.FirstOrDefault(g => g.Number == uint.Parse(number)) ?? throw new ArgumentException("no group " + number);

        private static Group ById(uint id) => groups.FirstOrDefault(g => g.Id == id);

        /// <summary>one request of the client, decoded, to the console and the control connections</summary>
        private static void Print(string kind, uint group, uint target, string text)
        {
            var line = string.Format("> {0}  group={1}  target={2}  text={3}", kind, group, target, (text ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r"));
            lock (sync)
            {
                Console.WriteLine(line);
                Console.Out.Flush();
                foreach (var c in controls.ToList())
                {
                    try { c.WriteLine(line); c.Flush(); } catch (IOException) { controls.Remove(c); }
                }
            }
        }

        private static void Control(TcpClient connection)
        {
            var stream = connection.GetStream();
            var reader = new StreamReader(stream, new UTF8Encoding(false));
            var writer = new StreamWriter(stream, new UTF8Encoding(false));
            lock (sync)
            {
                controls.Add(writer);
            }
            string line;
            try
            {
                while ((line = reader.ReadLine()) != null)
                {
                    var answer = Deliver(line);
                    lock (sync)
                    {
                        writer.WriteLine(answer);
                        writer.Flush();
                    }
                }
            }
            catch (IOException)
            {
            }
            lock (sync)
            {
                controls.Remove(writer);
            }
        }

        #region the client's packets
        private static void Receive()
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                try
                {
                    Handle(from, data);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
        }

        /// <summary>[02][u16][u16 cmd][u16 seq][u32 QQ][02 00 00][u32][u32] body [03]</summary>
        private static void Handle(IPEndPoint from, byte[] data)
        {
            if (data.Length < 23 || data[0] != 2)
            {
                return;
            }
            var command = (CommandCode)(data[3] << 8 | data[4]);
            var seq = (ushort)(data[5] << 8 | data[6]);
            var qq = (uint)(data[7] << 24 | data[8] << 16 | data[9] << 8 | data[10]);
            var body = data.Skip(22).Take(data.Length - 23).ToArray();
            switch (command)
            {
                case CommandCode.Touch:
                    client = from;
                    nonce = Md5(Guid.NewGuid().ToByteArray());
                    Send(CommandCode.Touch, seq, nonce);
                    return;
                case CommandCode.Login:
                    var plain = qq == botQQ ? new TeaCipher().Decrypt(body, loginKey) : null;
                    if (plain == null || plain.Length != 32 || !plain.Skip(16).SequenceEqual(nonce))
                    {
                        Print("login-refused", 0, qq, "");
                        Send(CommandCode.Login, seq, new byte[] { 1, 0 });
                        return;
                    }
                    ticketKey = Md5(Guid.NewGuid().ToByteArray());
                    var nickBytes = Encoding.UTF8.GetBytes(nick);
                    Send(CommandCode.Login, seq, new byte[] { 0 }.Concat(new TeaCipher().Encrypt(new PacketBuffer().WriteBytes(ticketKey).WriteByte((byte)nickBytes.Length).WriteBytes(nickBytes).ToArray(), loginKey)).ToArray());
                    Print("login", 0, qq, nick);
                    return;
            }
            if (ticketKey == null || !from.Equals(client))
            {
                return;
            }
            var request = new TeaCipher().Decrypt(body, ticketKey);
            if (request == null)
            {
                return;
            }
            var reply = Answer(command, new PacketBuffer(request));
            if (reply != null)
            {
                Send(command, seq, new TeaCipher().Encrypt(reply, ticketKey));
            }
        }

        private static void Send(CommandCode command, ushort seq, byte[] body)
        {
            var packet = new PacketBuffer().WriteByte(2).WriteUInt16(Defaults.ProtocolConstants.DefaultSessionId).WriteUInt16((ushort)command).WriteUInt16(seq)
                .WriteUInt32(botQQ).WriteBytes(new byte[3]).WriteBytes(body).WriteByte(3).ToArray();
            udp.Send(packet, packet.Length, client);
        }

        private static void Push(CommandCode command, byte[] body)
        {
            if (ticketKey == null)
            {
                throw new InvalidOperationException("the bot is not signed in");
            }
            ushort seq;
            lock (sync)
            {
                seq = pushSequence = (ushort)(pushSequence == 0xFFFF ? 0x8000 : pushSequence + 1);
            }
            Send(command, seq, new TeaCipher().Encrypt(body, ticketKey));
        }

        /// <summary>the answer to one request, or null where the client waits for none</summary>
        private static byte[] Answer(CommandCode command, PacketBuffer r)
        {
            switch (command)
            {
                case CommandCode.Cluster:
                    return AnswerCluster(r);
                case CommandCode.ClusterList:
                    var list = new PacketBuffer().WriteByte(0).WriteUInt16(1).WriteBytes(new byte[4]).WriteUInt32(Now()).WriteUInt32(botQQ).WriteByte(1)
                        .WriteUInt16((ushort)groups.Count).WriteUInt16((ushort)(friends.Count + groups.Count));
                    foreach (var f in friends.Keys)
                    {
                        list.WriteUInt32(f).WriteByte(1).WriteBytes(new byte[7]).WriteByte(0);
                    }
                    foreach (var g in groups)
                    {
                        list.WriteUInt32(g.Id).WriteByte(4).WriteBytes(new byte[5]).WriteByte(0);
                    }
                    return list.WriteUInt16(0).ToArray();
                case CommandCode.FriendList:
                    var details = new PacketBuffer().WriteBytes(new byte[15]);
                    foreach (var f in friends)
                    {
                        var name = Encoding.UTF8.GetBytes(f.Value);
                        details.WriteUInt32(f.Key).WriteUInt16(0).WriteByte(20).WriteByte(0).WriteByte((byte)name.Length).WriteBytes(name).WriteBytes(new byte[32]);
                    }
                    return details.ToArray();
                case CommandCode.KeepAlive:
                    Print("keepalive", 0, botQQ, "");
                    return new byte[] { 0 };
                case CommandCode.QQFriendSignature:
                    var code = (Commands.CommandCode)r.ReadByte();
                    if (code == Commands.CommandCode.ChangeQQSignature)
                    {
                        r.Skip(4);
                        Print("signature", 0, botQQ, r.ReadString(r.ReadByte()));
                    }
                    else
                    {
                        Print(code == Commands.CommandCode.ChangeQQStatus ? "status" : "friend-signatures", 0, botQQ, "");
                    }
                    return new byte[] { 0 };
                case CommandCode.Message:
                    var type = r.ReadByte();
                    var target = r.ReadUInt32();
                    var number = r.ReadUInt32();
                    Print(type == 0 ? "friend-message" : type == 2 ? "temp-message" : "discuss-message", number, target, Text(r));
                    return null;
                case CommandCode.Command:
                    var op = r.ReadByte();
                    var who = r.ReadUInt32();
                    var answer = r.ReadByte();
                    var text = Encoding.UTF8.GetString(r.ReadBlock());
                    Print(new[] { "", "add-friend", "answer-friend", "vibration", "verify-code", "logout" }[op] + (op == 2 ? " " + answer : ""), 0, who, text);
                    if (op == 5)
                    {
                        ticketKey = null;
                    }
                    return null;
                case CommandCode.ClusterMessage:
                    return null; // the client's acknowledgement of a push
                default:
                    Print("command-" + (ushort)command, 0, 0, "");
                    return new byte[] { 0 };
            }
        }

        private static byte[] AnswerCluster(PacketBuffer r)
        {
            var kind = r.ReadByte();
            if (kind == (byte)ClusterKind.Search && r.Length == 6)
            {
                r.ReadByte();
                var number = r.ReadUInt32();
                var wanted = groups.FirstOrDefault(x => x.Number == number);
                Print("search", wanted?.Number ?? 0, 0, "");
                return wanted == null ? new byte[] { kind, 1 } : new PacketBuffer().WriteByte(kind).WriteByte(0).WriteUInt32(wanted.Id).ToArray();
            }
            var id = r.ReadUInt32();
            var g = ById(id);
            var ok = new byte[] { kind, 0 };
            switch (kind)
            {
                case 42: // a group message: [u16 n][00 01][pieces][piece][00x6 'MSG' 00x5][u32 time][u32 seq][font] elements
                    var inner = new PacketBuffer(r.ReadBlock());
                    inner.Skip(2 + 2 + 14 + 8);
                    inner.Skip(9);
                    inner.Skip(inner.ReadByte() + 2);
                    Print("group-message", g?.Number ?? 0, 0, Text(inner));
                    return new PacketBuffer().WriteByte(kind).WriteByte(0).WriteUInt32(id).ToArray();
                case 114: // the group and its members; a member given is removed first
                    var kicked = r.ReadUInt32();
                    if (kicked != 0)
                    {
                        Print("kick", g.Number, kicked, "");
                        g.Members.RemoveAll(m => m.QQ == kicked);
                    }
                    else
                    {
                        Print("group-info", g.Number, 0, g.Name);
                    }
                    var info = new PacketBuffer().WriteByte(kind).WriteByte(0).WriteUInt32(id).WriteUInt32(g.Number);
                    if (kicked != 0)
                    {
                        info.WriteUInt32(2).WriteUInt32(0).WriteByte(0);
                    }
                    else
                    {
                        // mode 3: creator, the bot's role, name, notice, description; then the last member's QQ, which the client finds again at the end
                        var name = Encoding.UTF8.GetBytes(g.Name);
                        info.WriteUInt32(3).WriteBytes(new byte[9]).WriteUInt32(g.Members.FirstOrDefault(m => m.Role == 2)?.QQ ?? 0)
                            .WriteByte(g.Members.FirstOrDefault(m => m.QQ == botQQ)?.Role ?? 0).WriteBytes(new byte[21]).WriteByte((byte)name.Length).WriteBytes(name)
                            .WriteBytes(new byte[2]).WriteByte(0).WriteByte(0).WriteUInt16(0).WriteUInt32(g.Members.Last().QQ).WriteByte(0);
                    }
                    g.Members.ForEach(m => info.WriteUInt32(m.QQ).WriteByte(0).WriteByte(m.Role));
                    return info.ToArray();
                case 143:
                    Push(CommandCode.Cluster, Nicks(g, g.Members));
                    return Roster(g, g.Members);
                case 142:
                    var qq = r.ReadUInt32();
                    r.Skip(3);
                    var card = Encoding.UTF8.GetString(r.ReadBlock());
                    Print("card", g.Number, qq, card);
                    g.Members.Where(m => m.QQ == qq).ToList().ForEach(m => m.Card = card);
                    return ok;
                case 126:
                    r.Skip(3);
                    var muted = r.ReadUInt32();
                    Print("mute", g.Number, muted, r.ReadUInt32().ToString());
                    return ok;
                case 125:
                    r.ReadByte();
                    Print("mute-all", g.Number, 0, r.ReadUInt32() == 0 ? "off" : "on");
                    return ok;
                case 122:
                    Print("leave", g.Number, botQQ, "");
                    groups.Remove(g);
                    return ok;
                case (byte)ClusterKind.Message:
                    var messageKind = (MessageKinds.ClusterMessageKind)r.ReadByte();
                    switch (messageKind)
                    {
                        case MessageKinds.ClusterMessageKind.Text:
                            r.SkipBlock();
                            r.Skip(3);
                            Print("join-request", g?.Number ?? 0, botQQ, Encoding.UTF8.GetString(r.ReadBlock()));
                            break;
                        case MessageKinds.ClusterMessageKind.Approve:
                        case MessageKinds.ClusterMessageKind.ApproveInvitation:
                            Print(messageKind == MessageKinds.ClusterMessageKind.Approve ? "approve" : "approve-invitation", g?.Number ?? 0, r.ReadUInt32(), "");
                            break;
                        default:
                            var asker = r.ReadUInt32();
                            Print(messageKind == MessageKinds.ClusterMessageKind.Deny ? "deny" : "deny-invitation", g?.Number ?? 0, asker, r.ReadString(r.ReadByte()));
                            break;
                    }
                    return ok;
                default:
                    Print("cluster-" + kind, g?.Number ?? 0, 0, "");
                    return ok;
            }
        }

        private static byte[] Roster(Group g, IEnumerable<Member> members)
        {
            var roster = new PacketBuffer().WriteByte(143).WriteByte(0).WriteUInt32(g.Id).WriteUInt32(1).WriteUInt32(1);
            foreach (var m in members)
            {
                var card = Encoding.UTF8.GetBytes(m.Card);
                roster.WriteUInt32(m.QQ).WriteByte((byte)card.Length).WriteBytes(card);
            }
            return roster.ToArray();
        }

        /// <summary>the members' nicknames, as the client reads them (kind 5): [u32 QQ][4][u8 n][nick][4] each</summary>
        private static byte[] Nicks(Group g, IEnumerable<Member> members)
        {
            var nicks = new PacketBuffer().WriteByte(5).WriteByte(0).WriteUInt32(g.Id);
            foreach (var m in members)
            {
                var nick = Encoding.UTF8.GetBytes(m.Nick);
                nicks.WriteUInt32(m.QQ).WriteBytes(new byte[4]).WriteByte((byte)nick.Length).WriteBytes(nick).WriteBytes(new byte[4]);
            }
            return nicks.ToArray();
        }

        /// <summary>the text of message elements: [01][u16][01][u16 n][UTF-8], [02][u16][..face..]</summary>
        private static string Text(PacketBuffer r)
        {
            var text = new StringBuilder();
            while (r.HasRemaining())
            {
                var tag = r.ReadByte();
                var element = new PacketBuffer(r.ReadBlock());
                if (tag == 1)
                {
                    element.ReadByte();
                    text.Append(Encoding.UTF8.GetString(element.ReadBlock()));
                }
                else if (tag == 2)
                {
                    element.Skip(3);
                    text.Append("[face" + element.ReadByte() + "]");
                }
            }
            return text.ToString();
        }
        #endregion

        #region deliveries to the bot
        private static uint Now() => (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

        private static byte[] Elements(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            return new PacketBuffer().WriteByte(1).WriteUInt16((ushort)(bytes.Length + 3)).WriteByte(1).WriteBlock(bytes).ToArray();
        }

        /// <summary>the push header: u32 group id, u32 from, u32 to, 4 bytes, u16, u16 opcode</summary>
        private static PacketBuffer Header(uint id, uint from, Op opcode) =>
            new PacketBuffer().WriteUInt32(id).WriteUInt32(from).WriteUInt32(botQQ).WriteBytes(new byte[4]).WriteUInt16(0).WriteUInt16((ushort)opcode);

        private static PacketBuffer FriendMessage(uint qq, ushort opcode)
        {
            return Header(qq, qq, Op.FriendMessage).WriteUInt16(0)
                .WriteUInt16(0).WriteUInt16(0).WriteUInt32(qq).WriteUInt32(botQQ).WriteBytes(new byte[16]).WriteUInt16(opcode)
                .WriteUInt16(0).WriteUInt32(Now()).WriteUInt16(0);
        }

        private static PacketBuffer FriendText(uint qq, byte[] elements)
        {
            return FriendMessage(qq, 11).WriteBytes(new byte[4]).WriteByte(1).WriteByte(0).WriteUInt16(0).WriteByte(1).WriteBytes(new byte[8])
                .WriteUInt32(Now()).WriteUInt32(nextMessageId++)
                .WriteByte(0).WriteByte(0).WriteByte(0).WriteByte(0).WriteByte(10).WriteByte(0).WriteBytes(new byte[] { 0x86, 2, 0 }).WriteByte(0).WriteUInt16(0)
                .WriteBytes(elements);
        }

        /// <summary>a protobuf field: varint or length-delimited</summary>
        private static PacketBuffer Proto(PacketBuffer b, int field, object value)
        {
            var bytes = value as byte[] ?? (value is string s ? Encoding.UTF8.GetBytes(s) : null);
            b.WriteBytes(Varint((ulong)(field << 3 | (bytes == null ? 0 : 2))));
            return bytes == null ? b.WriteBytes(Varint(Convert.ToUInt64(value))) : b.WriteBytes(Varint((ulong)bytes.Length)).WriteBytes(bytes);
        }

        private static byte[] Varint(ulong v)
        {
            var bytes = new List<byte>();
            do
            {
                bytes.Add((byte)((v & 0x7F) | (v > 0x7F ? 0x80UL : 0UL)));
                v >>= 7;
            }
            while (v > 0);
            return bytes.ToArray();
        }

        private static string Rest(string[] p, int from) => string.Join(" ", p.Skip(from)).Replace("\\n", "\n");

        /// <summary>one command of a person or a test: a message or event pushed to the bot</summary>
        private static string Deliver(string line)
        {
            var p = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0)
            {
                return "";
            }
            try
            {
                Group g;
                uint qq;
                switch (p[0])
                {
                    case "group":
                    case "temp":
                        g = ByNumber(p[1]);
                        var id = nextMessageId++;
                        Push(CommandCode.ClusterMessage, Header(g.Id, uint.Parse(p[2]), p[0] == "group" ? Op.ClusterMessage : Op.TempClusterMessage).WriteUInt16(0).WriteUInt16(0)
                            .WriteUInt32(uint.Parse(p[2])).WriteUInt32(id).WriteUInt32(Now()).WriteBytes(Elements(Rest(p, 3))).ToArray());
                        return "ok " + id;
                    case "friend":
                        Push(CommandCode.ClusterMessage, FriendText(uint.Parse(p[1]), Elements(Rest(p, 2))).ToArray());
                        return "ok";
                    case "vibrate":
                        Push(CommandCode.ClusterMessage, FriendMessage(uint.Parse(p[1]), 175).WriteUInt32(0).ToArray());
                        return "ok";
                    case "elements":
                        Push(CommandCode.ClusterMessage, FriendText(uint.Parse(p[1]), Tallenor.Framework.Utils.Util.ToBytes(p[2])).ToArray());
                        return "ok";
                    case "discuss":
                        Push(CommandCode.ClusterMessage, Header(0, uint.Parse(p[2]), Op.ClusterSystemMessage).WriteUInt16(0).WriteUInt16(0)
                            .WriteUInt32(uint.Parse(p[1])).WriteBlock(Encoding.UTF8.GetBytes(Rest(p, 3))).ToArray());
                        return "ok";
                    case "join":
                        g = ByNumber(p[1]);
                        qq = uint.Parse(p[2]);
                        var joined = new Member { QQ = qq, Nick = "网友" + qq };
                        g.Members.Add(joined);
                        // the newcomer's nickname first, so that the client knows it when the join comes
                        Push(CommandCode.Cluster, Nicks(g, new[] { joined }));
                        Thread.Sleep(200);
                        Push(CommandCode.ClusterMessage, Header(g.Id, 0, Op.MemberJoined).WriteUInt16(0).WriteUInt16(0).WriteUInt32(g.Number)
                            .WriteByte(0).WriteUInt32(p.Length > 3 ? uint.Parse(p[3]) : g.Members.First(m => m.Role == 2).QQ).WriteByte(0).WriteUInt32(qq).ToArray());
                        return "ok";
                    case "leave":
                        g = ByNumber(p[1]);
                        qq = uint.Parse(p[2]);
                        g.Members.RemoveAll(m => m.QQ == qq);
                        var left = Header(g.Id, 0, Op.MemberLeft).WriteUInt16(0).WriteUInt16(0).WriteUInt32(g.Number).WriteByte(0).WriteUInt32(qq).WriteByte((byte)(p.Length > 3 ? 3 : 1));
                        Push(CommandCode.ClusterMessage, (p.Length > 3 ? left.WriteUInt32(uint.Parse(p[3])) : left).ToArray());
                        return "ok";
                    case "admin":
                        g = ByNumber(p[1]);
                        qq = uint.Parse(p[2]);
                        g.Members.Where(m => m.QQ == qq).ToList().ForEach(m => m.Role = (byte)(p[3] == "1" ? m.Role | 1 : m.Role & 2));
                        Push(CommandCode.ClusterMessage, Header(g.Id, 0, Op.AdminChanged).WriteUInt16(0).WriteUInt16(0).WriteUInt32(g.Number)
                            .WriteByte(0).WriteByte(byte.Parse(p[3])).WriteUInt32(qq).WriteByte(0).ToArray());
                        return "ok";
                    case "card":
                        g = ByNumber(p[1]);
                        qq = uint.Parse(p[2]);
                        // a member the stand-in does not hold (joined in an earlier run) is taken in
                        var member = g.Members.FirstOrDefault(m => m.QQ == qq);
                        if (member == null)
                        {
                            g.Members.Add(member = new Member { QQ = qq });
                        }
                        member.Card = Rest(p, 3);
                        Push(CommandCode.Cluster, Roster(g, new[] { member }));
                        return "ok";
                    case "request":
                    case "invite":
                        g = ByNumber(p[1]);
                        qq = uint.Parse(p[2]);
                        Push(CommandCode.ClusterMessage, Header(g.Id, qq, p[0] == "request" ? Op.JoinRequest : Op.JoinRequestEx).WriteUInt16(0).WriteUInt16(0).WriteUInt32(g.Number)
                            .WriteByte(0).WriteByte(5).WriteBytes(new byte[4]).WriteUInt32(qq).WriteUInt32(botQQ).WriteByte(0)
                            .WriteBlock(Md5(BitConverter.GetBytes(qq))).WriteBlock(Encoding.UTF8.GetBytes(Rest(p, 3))).ToArray());
                        return "ok";
                    case "reject":
                        g = ByNumber(p[1]);
                        var note = Encoding.UTF8.GetBytes(Rest(p, 3));
                        Push(CommandCode.ClusterMessage, Header(g.Id, 0, Op.JoinApplication).WriteUInt16(0).WriteUInt16(0).WriteUInt32(g.Number)
                            .WriteByte(0).WriteUInt32(uint.Parse(p[2])).WriteByte((byte)note.Length).WriteBytes(note).WriteUInt16(0).ToArray());
                        return "ok";
                    case "friendrequest":
                        var message = Encoding.UTF8.GetBytes(Rest(p, 3));
                        var name = Encoding.UTF8.GetBytes(p[2]);
                        Push(CommandCode.ClusterMessage, Header(uint.Parse(p[1]), uint.Parse(p[1]), Op.AddFriendNeedAuth).WriteUInt16(0).WriteUInt16(0)
                            .WriteByte(0).WriteByte((byte)message.Length).WriteBytes(message).WriteBytes(new byte[30]).WriteByte((byte)name.Length).WriteBytes(name).ToArray());
                        return "ok";
                    case "status":
                        Push(CommandCode.FriendStatus, new PacketBuffer().WriteUInt32(uint.Parse(p[1])).WriteBytes(new byte[8]).WriteByte(byte.Parse(p[2])).ToArray());
                        return "ok";
                    case "signature":
                        var signature = Encoding.UTF8.GetBytes(Rest(p, 2));
                        Push(CommandCode.ClusterMessage, Header(0, uint.Parse(p[1]), Op.SignatureChanged).WriteUInt16(0).WriteUInt16(0).WriteUInt32(uint.Parse(p[1]))
                            .WriteUInt32(Now()).WriteBlock(new PacketBuffer().WriteByte(0).WriteByte((byte)signature.Length).WriteBytes(signature).ToArray()).ToArray());
                        return "ok";
                    case "notice":
                        g = ByNumber(p[1]);
                        Push(CommandCode.ClusterMessage, Header(g.Id, uint.Parse(p[2]), Op.ClusterNotice).WriteUInt16(0).WriteUInt16(0).WriteUInt32(g.Number).ToArray());
                        return "ok";
                    case "mute":
                        g = ByNumber(p[1]);
                        Push(CommandCode.ClusterMessage, Header(g.Id, 0, Op.ClusterActivity).WriteUInt16(0).WriteUInt16(0).WriteUInt32(g.Number).WriteByte(12)
                            .WriteByte(0).WriteUInt32(uint.Parse(p[2])).WriteUInt32(Now()).WriteUInt16(0).WriteUInt32(p.Length > 4 ? uint.Parse(p[4]) : 0).WriteUInt32(uint.Parse(p[3])).ToArray());
                        return "ok";
                    case "recall":
                        g = ByNumber(p[1]);
                        var time = Proto(Proto(new PacketBuffer(), 2, Now()), 3, uint.Parse(p[3]));
                        var recalled = Proto(Proto(new PacketBuffer(), 1, uint.Parse(p[2])), 3, time.ToArray());
                        var sync = Proto(Proto(new PacketBuffer(), 4, g.Number), 11, recalled.ToArray());
                        Push(CommandCode.ClusterMessage, Header(g.Id, 0, Op.ClusterActivity).WriteUInt16(0).WriteUInt16(0).WriteUInt32(g.Number).WriteByte(17)
                            .WriteBlock(sync.ToArray()).ToArray());
                        return "ok";
                    case "event":
                        g = ByNumber(p[1]);
                        var xml = Encoding.UTF8.GetBytes(Rest(p, 3));
                        Push(CommandCode.ClusterMessage, Header(g.Id, 0, Op.ClusterEvent).WriteUInt16(0).WriteUInt16(0).WriteUInt32(g.Number).WriteBytes(new byte[5])
                            .WriteUInt32(Now()).WriteBytes(new byte[5]).WriteUInt32(uint.Parse(p[2])).WriteUInt16((ushort)(xml.Length + 2)).WriteUInt16(0).WriteBytes(xml).ToArray());
                        return "ok";
                    default:
                        return "error unknown command\n" + Usage;
                }
            }
            catch (Exception e)
            {
                return "error " + e.Message;
            }
        }
        #endregion
    }
}
