using System;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using Tallenor.Framework;
using Tallenor.Framework.Utils;
using App.Net.Peers;
using CommandId;
using Events;
using Messages.Cluster;
using Messages.Heartbeat;
using Messages.Login;
using Messages.Status;
using Networking.Sessions;
using Packets;
using Protocol;
using Buffers;
using RawPackets;

namespace FileTransfer
{
    /// <summary>
    /// 群文件上传连接类
    /// </summary>
    internal class TransferSession
    {
        private AutoResetEvent _signal;
        private PacketConnection _connection;
        private QQClient _client;
        private QQUser _user;
        private uint _clusterid;
        private string _fileName;
        private Byte[] _key;
        private Byte[] _token;
        private IPEndPoint _server;
        private Byte[] _md5;
        private UInt32 _fileSize;
        private UInt32 _sequence;
        private Byte[] _file;
        private Boolean _isOfflineSend;
        private Byte[] _resid;
        private UInt16 _bn;
        private Boolean _isSuccess;
        private PacketBuffer _content;

        #region Property
        public AutoResetEvent GetWaitEvent() { return _signal; }
        private void SetWaitEvent(AutoResetEvent value) { _signal = value; }
        public QQClient GetClient() { return _client; }
        public void SetClient(QQClient value) { _client = value; }
        public QQUser GetUser() { return _user; }
        public void SetUser(QQUser value) { _user = value; }
        public UInt32 ClusterId { get { return _clusterid; } set { _clusterid = value; } }
        public String GetFileName() { return _fileName; }
        public void SetFileName(String value) { _fileName = value; }
        public Byte[] GetKey() { return _key; }
        public void SetKey(Byte[] value) { _key = value; }
        public Byte[] GetToken() { return _token; }
        public void SetToken(Byte[] value) { _token = value; }
        public IPEndPoint GetServerEndPoint() { return _server; }
        public void SetServerEndPoint(IPEndPoint value) { _server = value; }
        public UInt32 GetSequence() { return _sequence; }
        private void SetSequence(UInt32 value) { _sequence = value; }
        #endregion

        public TransferSession(QQClient client, uint clusterid, string path)
        {
            if (path.StartsWith("http"))
            {
                try
                {
                    _file = new HttpWebClient().DownloadData(path);
                }
                catch (Exception e)
                {
                    QQLog.Error("HttpConnector", e);
                    return;
                }
            }
            else if (Path.IsPathRooted(path))
            {
                if (File.Exists(path))
                    _file = File.ReadAllBytes(path);
                else
                    return;
            }
            else
            {
                path = Path.Combine(Util.MapPath("image", true), path);
                if (File.Exists(path))
                    _file = File.ReadAllBytes(path);
                else
                    return;
            }
            if (_file == null)
                return;

            _md5 = MD5.Create().ComputeHash(_file);
            SetFileName(Path.GetFileName(path));
            _fileSize = (UInt32)_file.Length;
            _content = new PacketBuffer(_file);
            _isSuccess = false;

            // 初始化
            SetClient(client);
            SetUser(client.User);
            ClusterId = clusterid;
            SetToken(Util.GenerateRandomBytes(16));
            _isOfflineSend = false;
        }

        /// <summary>
        /// 上传文件数据并等待结果
        /// </summary>
        public Byte[] SendFileAndWait(Int32 timeout)
        {
            if (_file == null || _file.Length < 3 || _file.Length > 1048576)
                return null;
            SetWaitEvent(new AutoResetEvent(false));
            this.ConnectToServer(new IPEndPoint(System.Net.Dns.GetHostAddresses("htdata2.qq.com")[0], 443));
            var connection = _connection;
            var req = new ClusterMessage(GetClient()) { ClusterId = ClusterId };
            req.SetSignature(GetToken());
            req.SetPayload(_md5);
            req.SetSequence(_fileSize);
            connection.SendPacket(req);
            GetWaitEvent().WaitOne(timeout);
            // The upload connection is done with either way; the result goes out on the client.
            _connection.Disconnect();
            if (!_isSuccess)
                return null;

            // 最终数据包构造
            var client = GetClient();
            var packet = new RawDataPacket(GetClient());
            packet.SetData(BuildResultReq());
            client.Send(packet, 60000);

            PacketBuffer fin = new PacketBuffer();
            PacketBuffer result = new PacketBuffer();
            result.WriteByte(2);
            string uuid = String.Format("/uuid_{0}", new Guid(Util.ToHex(_md5, "", "").ToLower()));
            result.WriteBlock(Encoding.UTF8.GetBytes(uuid));
            result.WriteByte(4);
            result.WriteUInt16(4);
            result.WriteUInt32(GetSequence());
            result.WriteByte(5);
            result.WriteUInt16(4);
            result.WriteBytes(_resid);
            result.WriteByte(6);
            result.WriteUInt16(4);
            result.WriteUInt32(_bn);
            result.WriteBytes(new Byte[] { 0x07, 0x00, 0x01, 0x00 });
            result.WriteByte(8);
            result.WriteBlock(GetClient().User.GetChallengeO());
            result.WriteBytes(new Byte[] { 0x09, 0x00, 0x01, 0x01 });
            // 文件信息
            PacketBuffer fileinfo = new PacketBuffer();
            fileinfo.WriteBytes(new Byte[] { 0x16, 0x36, 0x20, 0x39, 0x32, 0x6b, 0x41, 0x31, 0x00 });
            fileinfo.WriteString(GetSequence().ToString("x8").PadLeft(8, '0'));
            fileinfo.WriteString(Util.ToHex(_resid, "", "").ToLower());
            fileinfo.WriteBytes(new Byte[] { 0x20, 0x20, 0x20, 0x20, 0x20, 0x66, 0x61, 0x31 });
            fileinfo.WriteBytes(GetUser().GetChallengeO());
            fileinfo.WriteString(String.Format("/uuid_{0}", new Guid(Util.ToHex(_md5, "", "").ToLower())));
            fileinfo.WriteMarker(0x41);
            result.WriteByte(0xff).WriteBlock(fileinfo.ToBytes());
            fin.WriteByte(0x0a).WriteBlock(result.ToBytes());
            return fin.ToBytes();
        }

        /// <summary>
        /// 最终数据包构造
        /// </summary>
        /// <returns></returns>
        private Byte[] BuildResultReq()
        {
            PacketBuffer bb = new PacketBuffer();
            bb.WriteBytes(new Byte[] { 0x13, 0x84, 0x01 });
            bb.WriteUInt32(ClusterId);
            bb.WriteUInt16(0x0102);
            bb.WriteUInt32(_fileSize);
            bb.WriteUInt32((UInt32)0);
            bb.WriteUInt32(_fileSize);
            bb.WriteBytes(new Byte[]{0x00, 0x00, 0x01, 0x47, 0x61, 0x6d, 0x72,
                                 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00});
            bb.WriteBytes(GetServerEndPoint().Address.GetAddressBytes()); // ip
            bb.WriteBytes(new Byte[] { 0x01, 0xBB,    // port
                                 0x00, 0x00, 0xDB, 0xB2, 0xAE, 0x9C });
            return bb.ToBytes();
        }

        #region 与服务器交互过程

        private void ConnectToServer(IPEndPoint server)
        {
            SetServerEndPoint(server);
            // A retry on another server closes the connection to the last one.
            this._connection?.Disconnect();
            this._connection = new PacketConnection(GetClient(), System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            this._connection.AddPacketReceived(new EventHandler<PacketEventArgs<Packet, PendingRequest>>(_connection_Received));
            this._connection.AddPacketExpired(new EventHandler<PacketEventArgs<Packet, PendingRequest>>(OnSocketError));
            this._connection.Login(server);
        }

        private void OnSocketError(object sender, PacketEventArgs<Packet, PendingRequest> e)
        {
            _isSuccess = false;
            GetWaitEvent().Set();
        }

        private bool CompareAddress(IPEndPoint ip)
        {
            return ip.Address.ToString() == GetServerEndPoint().Address.ToString();
        }

        private void _connection_Received(object sender, PacketEventArgs<Packet, PendingRequest> e)
        {
            CommandCode command = e.GetPacket().Command();
            switch (command)
            {
                case CommandCode.CMD_WEIYUN_DATA_SERVER:
                    var rsp = e.GetPacket() as PeerListResponse;
                    if (rsp.ResultCode() == 0)
                    {
                        _resid = rsp.Token();
                        _bn = rsp.Port();
                        SetSequence(rsp.Interval());
                        var connection = _connection;
                        var login = new LoginMessage(GetClient()) { ClusterId = ClusterId };
                        login.SetAccount(GetFileName());
                        login.SetVersion(_fileSize);
                        login.SetToken(_md5);
                        login.SetDeviceId(GetToken());
                        login.SetNonce(GetSequence());
                        connection.SendPacket(login);
                        break;
                    }
                    rsp.Peers().RemoveAll(CompareAddress);
                    if (rsp.Peers().Count == 0)
                    {
                        _isSuccess = false;
                        GetWaitEvent().Set();
                        break;
                    }
                    this.ConnectToServer(rsp.Peers()[0]);
                    var retryConnection = _connection;
                    var req = new ClusterMessage(GetClient()) { ClusterId = ClusterId };
                    req.SetSignature(GetToken());
                    req.SetPayload(_md5);
                    req.SetSequence(_fileSize);
                    retryConnection.SendPacket(req);
                    break;
                case CommandCode.CMD_PUSH_FILE_SEND_STAT:
                    var pak = e.GetPacket() as StatusMessage;
                    if (pak.GetIsReady())
                    {
                        _isSuccess = true;
                        GetWaitEvent().Set();
                        break;
                    }
                    if (!_isOfflineSend)
                    {
                        _isOfflineSend = true;
                        var offlineConnection = _connection;
                        var heartbeat = new HeartbeatMessage(GetClient());
                        heartbeat.SetTick(GetSequence());
                        offlineConnection.SendPacket(heartbeat);
                        var buffer = new PacketBuffer(_file);
                        while (buffer.HasRemaining())
                        {
                            var offlinesend = new LoginMessage(GetClient());
                            offlinesend.SetNonce(GetSequence());
                            offlinesend.SetRawPayload(buffer.ReadBytes(buffer.Remaining() > 1024u ? 1024u : buffer.Remaining()));
                            this._connection.SendPacket(offlinesend);
                        }
                    }
                    break;
            }
        }

        #endregion
    }
}
