/*
 * Turns raw reply bytes into header fields and a body, then decrypts the body with the user's
 * ticket key. A reply keeps a link to the request that caused it, and a copy constructor lets
 * subclasses rebuild from an already parsed packet.
 */
using System;
using System.Runtime.CompilerServices;
using Tallenor.Framework;
using Tallenor.Framework.Utils;
using CommandId;
using Core;
using Protocol;
using Buffers;
using StringResources;

namespace Packets
{
	internal abstract class Packet : PacketHeader
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Packet()
		{
		}

		/// <summary>
		/// Copies header fields, the client and the request, and shares the same payload array rather than cloning it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Packet(Packet other)
		{
			this.User(other.User());
			this.Command(other.Command());
			this.Timestamp(other.Timestamp());
			this.Flags(other.Flags());
			this.Payload(other.Payload());
			this.Sequence(other.Sequence());
			this.SessionId(other.SessionId());
			this.Options(other.Options());
			this.Client(other.Client());
			this.RequestPacket(other.RequestPacket());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Packet(QQClient client, PendingRequest request, byte[] data)
		{
			try
			{
				this.Client(client);
				this.User(client.User);
				this.RequestPacket(request);
				// Reading starts at the flag byte, so any stream length prefix must already be
				// removed.
				PacketBuffer buffer = new PacketBuffer(data);
				this.Flags(buffer.ReadByte());
				this.SessionId(buffer.ReadUInt16());
				this.Command((CommandCode)buffer.ReadUInt16());
				this.Sequence(buffer.ReadUInt16());
				// Skips a four-byte field and three further bytes that follow the sequence.
				buffer.ReadUInt32();
				buffer.ReadBytes(3u);
				// The body is everything but the final byte: with 20 bytes of data, 14 are header,
				// so 5 are taken and the last is left unread.
				this.Payload(buffer.ReadBytes(buffer.Length - buffer.Position() - 1u));
				this.Payload(this.EncodePayload(this.Payload()));
				if (this.Payload() == null)
				{
					QQLog.Write(StringTable.Get(288300), new object[0]);
				}
			}
			catch (Exception e)
			{
				// Parse or decryption failures are logged and swallowed, so callers can receive a
				// partly filled packet.
				QQLog.Error(this, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public PendingRequest RequestPacket()
		{
			return this.requestPacket;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void RequestPacket(PendingRequest value)
		{
			this.requestPacket = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public byte[] Payload()
		{
			return this.payload;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Payload(byte[] value)
		{
			this.payload = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnSend()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual byte[] EncodePayload(byte[] data)
		{
			return this.cipher.Decrypt(data, this.User().GetTicketKey());
		}

		private PendingRequest requestPacket;

		private byte[] payload;
	}
}
