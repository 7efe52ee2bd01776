/*
 * Parses the server's reply, which either carries a redirect token or lists peer servers. The base
 * constructor decrypts the payload and calls OnSend. OnSend reads a 16-bit result code and,
 * depending on it, fills either the token, port and interval or up to two peer endpoints; the
 * getters hold those values afterwards.
 */
using App.Net.Packets;
using Buffers;
using System.Runtime.CompilerServices;
using Protocol;
using System.Collections.Generic;
using System.Net;
using Tallenor.Framework;
using Tallenor.Framework.Utils;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 1591

namespace App.Net.Peers
{
	internal class PeerListResponse : PacketBase
	{
		private ushort resultCode;
		private List<IPEndPoint> peers;
		private uint interval;
		private byte[] token;
		private ushort port;

		#region 属性
        [MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public ushort ResultCode()
		{
			return resultCode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void ResultCode(ushort value)
		{
			resultCode = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public List<IPEndPoint> Peers()
		{
			return peers;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Peers(List<IPEndPoint> value)
		{
			peers = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public uint Interval()
		{
			return interval;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Interval(uint value)
		{
			interval = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public byte[] Token()
		{
			return token;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Token(byte[] value)
		{
			token = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public ushort Port()
		{
			return port;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Port(ushort value)
		{
			port = value;
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PeerListResponse(QQClient client, byte[] data) : base(client, data)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			Buffers.PacketBuffer buffer = new Buffers.PacketBuffer(Payload());
			ResultCode(buffer.ReadUInt16());
			Peers(new List<IPEndPoint>());
			// Result 0 carries a 4-byte token, a 16-bit port and a 32-bit interval; the peer list
			// stays empty.
			if (ResultCode() == 0)
			{
				Token(buffer.ReadBytes(4u));
				Port(buffer.ReadUInt16());
				Interval(buffer.ReadUInt32());
				return;
			}
			// Under result 1 each entry is 10 bytes: 4 for the address, 2 for the port and 4 that
			// are read and dropped. An entry is read only if 10 bytes remain, so at most two peers
			// are kept and a shorter tail is ignored. Other result codes leave the list empty and
			// the token null.
			if (ResultCode() == 1)
			{
				if (buffer.Remaining() >= 10u)
				{
					// IPAddress(long) treats the lowest byte of the value as the first octet, so
					// the resulting address depends on the byte order ReadUInt32 uses.
					IPAddress address = new IPAddress(buffer.ReadUInt32());
					ushort port = buffer.ReadUInt16();
					Peers().Add(new IPEndPoint(address, port));
					buffer.ReadUInt32();
				}
				if (buffer.Remaining() >= 10u)
				{
					IPAddress address = new IPAddress(buffer.ReadUInt32());
					ushort port = buffer.ReadUInt16();
					Peers().Add(new IPEndPoint(address, port));
					buffer.ReadUInt32();
				}
			}
		}
	}
}
