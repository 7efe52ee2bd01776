/*
 * The small glue types the protocol files name and the first commit does not hold: the event
 * arguments of a packet, the socket, the raw data request of the file channel, the two 0x05 replies
 * that carry nothing the client reads, and the list item type that QQUser keeps.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Packets;
using Protocol;
using Tallenor.Framework;

namespace Events
{
	/// <summary>
	/// A reply (or null) and the request it answers, for the user whose connection raised it.
	/// </summary>
	internal class PacketEventArgs<P, R> : EventArgs
	{
		private readonly P packet;
		private readonly R request;

		public PacketEventArgs(QQUser user, P packet, R request)
		{
			User = user;
			this.packet = packet;
			this.request = request;
		}

		public QQUser User { get; }

		public P GetPacket() => packet;

		public R GetRequest() => request;
	}
}

namespace Networking
{
	/// <summary>
	/// A socket whose Connect takes the callback of an asynchronous connect.
	/// </summary>
	internal class PacketSocket : Socket
	{
		public PacketSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
			: base(addressFamily, socketType, protocolType)
		{
		}

		public IAsyncResult Connect(IPEndPoint endPoint, AsyncCallback callback, object state)
		{
			if (SocketType == SocketType.Dgram)
			{
				// A datagram connect only names the peer, and Mono never calls back a BeginConnect on one.
				Connect(endPoint);
				callback(null);
				return null;
			}
			return BeginConnect(endPoint, ar =>
			{
				try
				{
					EndConnect(ar);
				}
				catch (SocketException)
				{
				}
				callback(ar);
			}, state);
		}
	}
}

namespace RawPackets
{
	/// <summary>
	/// A request whose whole body is given bytes.
	/// </summary>
	internal class RawDataPacket : Messaging.ClientPayloadMessage
	{
		public RawDataPacket(QQClient client) : base(client, CommandId.CommandCode.FileTransfer)
		{
		}

		public void SetData(byte[] data) => Content = data;
	}
}

namespace Status
{
	/// <summary>
	/// 0x05 status notice; the client reads nothing from it.
	/// </summary>
	internal class StatusPacket : App.Net.Packets.PacketBase
	{
		public StatusPacket(QQClient client, byte[] data) : base(client, data)
		{
		}
	}
}

namespace Heartbeats
{
	/// <summary>
	/// 0x05 heartbeat reply; the client reads nothing from it.
	/// </summary>
	internal class HeartbeatPacket : App.Net.Packets.PacketBase
	{
		public HeartbeatPacket(QQClient client, byte[] data) : base(client, data)
		{
		}
	}
}

namespace Downloads
{
	/// <summary>
	/// An entry of the list that QQUser keeps under GetClusterMembers; nothing reads it yet.
	/// </summary>
	internal class FileDownloader
	{
	}
}
