/*
 * Keeps one client socket connection: Login connects asynchronously and waits up to three seconds
 * for the connect callback, then starts a receive loop in which each completed read posts the next
 * read before the packet is parsed. Four sub-types read from bytes 3–4 go straight to
 * RawPacketIncoming. All other packets are framed by a first byte of 2 or 5, which decides where
 * the command and sequence sit and which factory builds the Packet. Sent requests, except
 * RawPayloadPacket, join a pending list once their send completes, and a reply removes the entry
 * with the same flags, command and sequence. A one-second timer resends pending requests that
 * still have retries once their deadline passes and expires the rest, while a 7-byte history drops
 * repeated replies before PacketIncoming fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using App.Net.Factory;
using App.Net.Responses;
using Tallenor.Framework;
using Tallenor.Framework.Utils;
using CommandId;
using Defaults;
using Events.Errors;
using Events;
using Network.Packets;
using Networking;
using Packets;
using Protocol;
using StringResources;

namespace Networking.Sessions
{
    internal class PacketConnection
    {
        private QQClient _qqClient;
        private QQUser _qqUser;
        private PacketFactory _packetFactory;
        private ResponseFactory _responseFactory;
        /// <summary>
        /// Set only by HandleConnectionCompleted when the socket reports connected; Login blocks on
        /// it.
        /// </summary>
        private AutoResetEvent _SEvent = new AutoResetEvent(false);
        /// <summary>
        /// Requests awaiting a reply, guarded by lock(this): appended by HandleSendCompleted,
        /// removed on a matching reply or on expiry by the timer.
        /// </summary>
        private List<PendingRequest> packetList;
        /// <summary>
        /// 7-byte keys of replies already handled, in arrival order, used to drop repeats; guarded
        /// by lock(this).
        /// </summary>
        private List<byte[]> _HistoryPacket;
        private System.Threading.Timer _sendPacketTimer;

        private event EventHandler<PacketEventArgs<Packet, PendingRequest>> PacketIncoming;

        private event EventHandler<PacketEventArgs<Packet, PendingRequest>> PacketExpired;

        private event ErrorHandler ErrorOccur;

        private event PacketReceived RawPacketIncoming;

        private PacketSocket _socket;
        private IPEndPoint _ServerIP;
        /// <summary>
        /// Shared by every read; each completed read copies its bytes out with ToArray before the
        /// next read is posted.
        /// </summary>
        private byte[] _receiveBuffer = new byte[ProtocolConstants.ReceiveBufferSize];

        internal void AddPacketReceived(EventHandler<PacketEventArgs<Packet, PendingRequest>> handler)
        {
            PacketIncoming += handler;
        }

        internal void RemovePacketReceived(EventHandler<PacketEventArgs<Packet, PendingRequest>> handler)
        {
            PacketIncoming -= handler;
        }

        internal void AddPacketExpired(EventHandler<PacketEventArgs<Packet, PendingRequest>> handler)
        {
            PacketExpired += handler;
        }

        internal void RemovePacketExpired(EventHandler<PacketEventArgs<Packet, PendingRequest>> handler)
        {
            PacketExpired -= handler;
        }

        internal void AddErrorHandler(ErrorHandler handler)
        {
            ErrorOccur += handler;
        }

        internal void RemoveErrorHandler(ErrorHandler handler)
        {
            ErrorOccur -= handler;
        }

        internal void AddRawPacketHandler(PacketReceived handler)
        {
            RawPacketIncoming += handler;
        }

        internal void RemoveRawPacketHandler(PacketReceived handler)
        {
            RawPacketIncoming -= handler;
        }

        public IPEndPoint GetRemoteEndPoint()
        {
            return _ServerIP;
        }

        public void SetRemoteEndPoint(IPEndPoint value)
        {
            _ServerIP = value;
        }

        public bool IsConnected()
        {
            // _socket is null after Disconnect, so this returns false and every send and receive
            // method returns early.
            return _socket == null ? false : _socket.Connected;
        }

        public PacketConnection(QQClient client, AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
        {
            packetList = new List<PendingRequest>();
            _HistoryPacket = new List<byte[]>();
            _qqClient = client;
            _qqUser = client.User;
            _packetFactory = new PacketFactory(client);
            _responseFactory = new ResponseFactory(client);
            _socket = new PacketSocket(addressFamily, socketType, protocolType);
            // The resend timer runs from construction, before Login has connected.
            Startup();
        }

        public bool Login(IPEndPoint serverIP)
        {
            try
            {
                SetRemoteEndPoint(serverIP);
                _socket.Connect(serverIP, new AsyncCallback(HandleConnectionCompleted), _socket);
                // The wait only succeeds if the callback saw a connected socket; after 3000 ms
                // without a signal Login returns false and raises no error event.
                if (_SEvent.WaitOne(3000))
                {
                    // The receive loop is started only here, after a successful connect.
                    BeginReceive(_socket);
                    return true;
                }
            }
            catch (Exception e)
            {
                if (ErrorOccur != null)
                {
                    ErrorOccur(e);
                }
                QQLog.Error(StringTable.GetString(0x469CC), e);
            }
            return false;
        }
        
        private void HandleConnectionCompleted(IAsyncResult ar)
        {
            if (IsConnected())
            {
                _SEvent.Set();
            }
        }
        
        private void BeginReceive(PacketSocket socket)
        {
            try                
            {
                if (!IsConnected()) return;
                _receiveBuffer.Initialize();
                socket.BeginReceive(_receiveBuffer, 0, _receiveBuffer.Length,SocketFlags.None ,new AsyncCallback(HandleReceiveCompleted), socket);
            }
            catch (Exception ex)
            {
                QQLog.Error(StringTable.GetString(0x9D8 + 0x46000), ex);
            }
        }

        private void HandleReceiveCompleted(IAsyncResult ar)
        {
            try
            {
                // Anonymous type properties are read-only, so each parsing stage builds a new
                // instance of this same shape instead of assigning fields.
                var packetContent = new
                {
                    Packet = new byte[0],
                    Header = (byte)0,
                    Command = default(CommandCode),
                    Sequence = (ushort)0
                };
                if (!IsConnected()) return;
                int dataLen = _socket.EndReceive(ar);
                // A closed connection (no bytes) ends the loop; a short read below posts the next
                // read first.
                if (dataLen <= 0) return;
                if (dataLen < 16)
                {
                    QQLog.Write(StringTable.GetString(0x469E8), new object[0]);
                    BeginReceive(_socket);
                    return;
                }
                // UDP keeps the whole datagram; otherwise the first two bytes are skipped, e.g.
                // dataLen 100 gives 98 bytes copied from offset 2.
                packetContent = new
                {
                    Packet = _qqUser.IsUdp ? _receiveBuffer.Take(dataLen).ToArray() : _receiveBuffer.Skip(2).Take(dataLen - 2).ToArray(),
                    Header = (byte)0,
                    Command = default(CommandCode),
                    Sequence = (ushort)0
                };
                BeginReceive(_socket);
                // Big-endian 16-bit value from bytes 3 and 4, e.g. 0x08, 0x25 gives 0x825 and
                // takes the raw path.
                // Only the 0x02 channel carries them there; 0x05 packets hold their length in these bytes.
                ushort subType = packetContent.Packet[0] == 2 ? (ushort)(packetContent.Packet[3] << 8 | packetContent.Packet[4]) : (ushort)0;
                switch (subType)
                {
                    // These sub-types skip request matching, the duplicate history and
                    // PacketIncoming; handlers get only the sub-type and bytes.
                    case 0xBA:
                    case 0x825:
                    case 0x828:
                    case 0x836:
                        if (RawPacketIncoming != null)
                        {
                            RawPacketIncoming(subType, packetContent.Packet);
                        }
                        break;

                    default:
                        packetContent = new
                                            {
                                                Packet = packetContent.Packet,
                                                Header = packetContent.Packet[0],
                                                Command = packetContent.Command,
                                                Sequence = packetContent.Sequence
                                            };

                        switch (packetContent.Packet[0])
                        {
                            case 2:
                                // Header 2 layout: command in bytes 3–4 and sequence in bytes 5–6,
                                // e.g. 0x00, 0x2A gives sequence 42.
                                packetContent = new
                                                    {
                                                        Packet = packetContent.Packet,
                                                        Header = packetContent.Packet[0],
                                                        Command = (CommandCode)(ushort)(packetContent.Packet[3] << 8 | packetContent.Packet[4]),
                                                        Sequence = (ushort)(packetContent.Packet[5] << 8 | packetContent.Packet[6])
                                                    };
                                break;

                            case 5:
                                // Header 5 layout is shifted two bytes: command in bytes 5–6,
                                // sequence in bytes 7–8.
                                packetContent = new
                                                    {
                                                        Packet = packetContent.Packet,
                                                        Header = packetContent.Packet[0],
                                                        Command = (CommandCode)(ushort)(packetContent.Packet[5] << 8 | packetContent.Packet[6]),
                                                        Sequence = (ushort)(packetContent.Packet[7] << 8 | packetContent.Packet[8])
                                                    };
                                break;

                            default:
                                // Any other first byte is logged with the header formatted as
                                // text, and the packet is dropped.
                                QQLog.Write(StringTable.GetString(0x46A02),
                                            new object[] { packetContent.Header.ToString(StringTable.GetString(0x427C)) });
                                return;
                        }
                        PendingRequest transportPacket = null;
                        byte[] buffer;
                        lock (this)
                        {
                            // A request matches only if flags, command and sequence all agree; the
                            // first match is removed here, so one request pairs with one reply.
                            transportPacket = packetList.FirstOrDefault(c =>
                                                  {
                                                      return c.Flags() == packetContent.Header &&
                                                                  c.Command() == packetContent.Command &&
                                                                  c.Sequence() == packetContent.Sequence;
                                                  });
                            if (transportPacket != null)
                            {
                                packetList.Remove(transportPacket);
                            }
                        }
                        Packet response = null;
                        // Header 2 goes to PacketFactory together with the matched request, which
                        // may be null; header 5 goes to ResponseFactory without it.
                        switch (packetContent.Header)
                        {
                            case 2:
                                response = _packetFactory.CreatePacket(packetContent.Command, transportPacket, packetContent.Packet);
                                break;

                            case 5:
                                response = _responseFactory.CreateResponse(packetContent.Command, packetContent.Packet);
                                break;
                        }
                        if (response != null && response.Payload() != null)
                        {
                            // At most the first 16 bytes of the payload; a shorter payload is used
                            // whole.
                            buffer = response.Payload().Length >= 16
                                         ? response.Payload().Take(16).ToArray()
                                         : response.Payload();
                            switch (packetContent.Command)
                            {
                                // Login-token packets are answered at once with a RawPayloadPacket
                                // that carries the same sequence and command. This runs before the
                                // history check below, so every received copy gets an answer, and
                                // HandleSendCompleted never tracks it.
                                case CommandCode.IN_LOGIN_TOKEN_EX:
                                case CommandCode.IN_LOGIN_TOKEN:
                                    var rmp = new Messaging.ClientPayloadMessage(_qqClient, packetContent.Command);
                                    rmp.Sequence(packetContent.Sequence);
                                    rmp.Content = buffer;
                                    SendPacket(rmp);
                                    break;
                            }
                        }
                        lock (this)
                        {
                            switch (packetContent.Header)
                            {
                                case 2:
                                    // Header 2 key is bytes 0–6. A known key returns here, after
                                    // the pending request was removed but before linking, OnSend
                                    // or PacketIncoming.
                                    if (_HistoryPacket.Exists(c => c[0] == packetContent.Packet[0] && c[1] == packetContent.Packet[1] && c[2] == packetContent.Packet[2]
                                            && c[3] == packetContent.Packet[3] && c[4] == packetContent.Packet[4] && c[5] == packetContent.Packet[5] && c[6] == packetContent.Packet[6]))
                                        return;
                                    _HistoryPacket.Add(new byte[] { packetContent.Packet[0], packetContent.Packet[1], packetContent.Packet[2],
                                                                    packetContent.Packet[3], packetContent.Packet[4], packetContent.Packet[5], packetContent.Packet[6] });
                                    break;

                                case 5:
                                    // Header 5 key is bytes 0–2 plus 5–8, so the command and
                                    // sequence from their shifted places still fit a 7-byte key
                                    // comparable to the header 2 form.
                                    if (_HistoryPacket.Exists(c => c[0] == packetContent.Packet[0] && c[1] == packetContent.Packet[1] && c[2] == packetContent.Packet[2]
                                            && c[3] == packetContent.Packet[5] && c[4] == packetContent.Packet[6] && c[5] == packetContent.Packet[7] && c[6] == packetContent.Packet[8]))
                                        return;
                                    _HistoryPacket.Add(new byte[] { packetContent.Packet[0], packetContent.Packet[1], packetContent.Packet[2],
                                                                    packetContent.Packet[5], packetContent.Packet[6], packetContent.Packet[7], packetContent.Packet[8] });
                                    break;

                                default:
                                    QQLog.Write(StringTable.GetString(0x46A1E), new object[0]);
                                    return;
                            }
                            // Above 1000 keys the oldest half goes, e.g. 1001 entries drop the
                            // first 500 and keep 501.
                            if (_HistoryPacket.Count > 1000)
                            {
                                _HistoryPacket.RemoveRange(0, _HistoryPacket.Count / 2);
                            }
                        }
                        if (transportPacket != null && response != null)
                        {
                            // Links both ways so either object can reach its partner.
                            response.RequestPacket(transportPacket);
                            transportPacket.RequestPacket(response);
                        }
                        if (response != null)
                        {
                            try
                            {
                                // A failure here is logged with the command, message and hex
                                // payload, and PacketIncoming is still raised.
                                response.OnSend();
                            }
                            catch (Exception ex)
                            {
                                QQLog.Write(StringTable.GetString(0x46A2E), new object[]
                                                    {
                                                        packetContent.Command,
                                                        ex.Message,
                                                        Util.ToHex(response.Payload(), "", StringTable.GetString(0xB0A))
                                                    });
                            }
                        }
                        if (PacketIncoming != null)
                        {
                            // The response is null if the factory built nothing, and the request
                            // is null if no pending entry matched.
                            PacketIncoming(this, new PacketEventArgs<Packet, PendingRequest>(_qqUser, response, transportPacket));
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any parsing or handler exception is reported through ErrorOccur first, then
                // logged.
                if (ErrorOccur != null)
                {
                    ErrorOccur(ex);
                }
                QQLog.Error(StringTable.GetString(0x68A), ex);
            }
        }

        public void SendPacket(PendingRequest packet)
        {
            try
            {
                // Not connected or a null packet is dropped silently.
                if (!IsConnected() || packet == null) return;

                byte[] buffer = packet.BuildRequest();
                // A null or under-16-byte build is logged as hex and never sent. The packet rides
                // as async state so HandleSendCompleted can track it.
                if (buffer != null && buffer.Length >= 16)
                {
                    // Tracked before it goes out, so a reply that comes back at once finds it.
                    TrackPacket(packet);
                    _socket.BeginSend(buffer, 0, buffer.Length, SocketFlags.None,
                                         new AsyncCallback(HandleSendCompleted), packet);
                }
                else
                {
                    QQLog.Write(StringTable.GetString(0x46A4A),
                                new object[] { Util.ToHex(buffer, StringTable.GetString(0xEFE), StringTable.GetString(0xB0A)) });
                }
            }
            catch (Exception ex)
            {
                if (ErrorOccur != null)
                {
                    ErrorOccur(ex);
                }
                QQLog.Error(StringTable.GetString(0x46A7E), ex);
            }
        }

        private void HandleSendCompleted(IAsyncResult ar)
        {
            try
            {
                if (!IsConnected()) return;
                _socket.EndSend(ar);
            }
            catch (SocketException socke)
            {
                // Socket errors on send completion are only logged, not raised through ErrorOccur.
                QQLog.Error(StringTable.GetString(0x46A8A), socke);
            }
            catch (Exception ex)
            {
                if (ErrorOccur != null)
                {
                    ErrorOccur(ex);
                }
                QQLog.Error(StringTable.GetString(0x46A96), ex);
            }
        }

        private void TrackPacket(PendingRequest packet)
        {
                // Raw payload replies are sent once and never enter the pending list.
                if (packet is Messaging.ClientPayloadMessage) return;
                packet.Timestamp(DateTime.Now);
                // SendsLeft counts the sends still to make, e.g. SendsLeft 2: the first send leaves 1 with
                // deadline D1, the timer resends after D1 and leaves 0 with D2, and after D2 the
                // timer expires it, so two sends in all.
                if (packet.SendsLeft() > 0)
                {
                    packet.SendsLeft(packet.SendsLeft() - 1);
                    packet.Deadline(DateTime.Now.AddMilliseconds(ProtocolConstants.ResendTimeoutMs));
                }
                lock (this)
                {
                    // Resends complete here too, so Contains keeps one entry per request.
                    if (!packetList.Contains(packet))
                    {
                        packetList.Add(packet);
                        // Past 20000 entries the oldest half is dropped without raising
                        // PacketExpired.
                        if (packetList.Count > 20000)
                        {
                            packetList.RemoveRange(0, packetList.Count / 2);
                        }
                    }
                }
        }
                
        /// <summary>
        /// Sends without a callback, so EndSend is never called and nothing is tracked or retried.
        /// </summary>
        public void SendRaw(byte[] sendPacket)
        {
            try
            {
                if (!IsConnected()) return;
                if (sendPacket != null && sendPacket.Length >= 16)
                {
                    _socket.BeginSend(sendPacket, 0, sendPacket.Length, SocketFlags.None, null, null);
                }
                else
                {
                    QQLog.Write(StringTable.GetString(0x46A4A),
                                new object[] { Util.ToHex(sendPacket, StringTable.GetString(0xEFE), StringTable.GetString(0xB0A)) });
                }
            }
            catch (Exception ex)
            {
                if (ErrorOccur != null)
                {
                    ErrorOccur(ex);
                }
                QQLog.Error(StringTable.GetString(0x46A7E), ex);
            }
        }

        public void Disconnect()
        {
            // Disposing and nulling the socket makes IsConnected false, which stops the receive
            // loop and all later sends.
            if (!IsConnected()) return;
            ((IDisposable)_socket).Dispose();
            _socket = null;
        }
        
        private void Startup()
        {
            StopSendPackTimer();
            // Ticks every second, the first one second after start; any earlier timer is disposed
            // first.
            _sendPacketTimer = new System.Threading.Timer(HandlePacketTimerCallback, null, 1000, 1000);
        }

        private void StopSendPackTimer()
        {
            if (_sendPacketTimer != null)
            {
                _sendPacketTimer.Dispose();
            }
        }

        private void HandlePacketTimerCallback(object state)
        {
            try
            {
                lock (this)
                {
                    // ToList takes a snapshot because DiscardPacket removes from packetList, which
                    // would break a live enumeration. A resend sets a new deadline, so a packet
                    // with retries left meets the second query in the same tick only when the
                    // connection is lost (ResendPacket).
                    packetList.Where(p => p.SendsLeft() > 0 && p.Deadline() < DateTime.Now).ToList().ForEach(ResendPacket);
                    packetList.Where(p => p.SendsLeft() == 0 && p.Deadline() < DateTime.Now).ToList().ForEach(DiscardPacket);
                }
            }
            catch (Exception ex)
            {
                QQLog.Error(StringTable.GetString(0x46AA6), ex);
            }
        }

        private void ResendPacket(PendingRequest connectionPacket)
        {
            // A lost connection sends nothing more: the request has no sends left, so the same
            // tick expires it and PacketExpired tells its sender.
            if (!IsConnected()) connectionPacket.SendsLeft(0);
            SendPacket(connectionPacket);
        }

        private void DiscardPacket(PendingRequest connectionPacket)
        {
            if (PacketExpired != null)
            {
                // A null response in the event args marks expiry; handlers run while the timer
                // holds lock(this).
                PacketExpired(this, new PacketEventArgs<Packet, PendingRequest>(_qqUser, null, connectionPacket));
            }
            packetList.Remove(connectionPacket);
        }
    }
}
