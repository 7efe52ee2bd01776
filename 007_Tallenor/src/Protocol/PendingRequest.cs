/*
 * Builds and tracks an outgoing request: the constructor fills default header values and takes the
 * next sequence number, and BuildRequest lays out header, prefix, body and a trailing options
 * byte. Subclasses supply the body through ReceiveData and may override the prefix or body
 * encoding. The built bytes are cached in Response, and the Completion event is set when there is
 * no body to send.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Tallenor.Framework;
using Tallenor.Framework.Utils;
using CommandId;
using Core;
using Defaults;
using Packets;
using Buffers;
using StringResources;

namespace Protocol
{
	internal abstract class PendingRequest : PacketHeader
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public AutoResetEvent Completion()
		{
			return this.completion;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Completion(AutoResetEvent value)
		{
			this.completion = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public Packet RequestPacket()
		{
			return this.requestPacket;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void RequestPacket(Packet value)
		{
			this.requestPacket = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public int SendsLeft()
		{
			return this.sendsLeft;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void SendsLeft(int value)
		{
			this.sendsLeft = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public DateTime Deadline()
		{
			return this.deadline;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Deadline(DateTime value)
		{
			this.deadline = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PendingRequest(QQClient client, CommandCode command)
		{
			this.Client(client);
			this.User(client.User);
			this.Command(command);
			this.Completion(new AutoResetEvent(false));
			this.SendsLeft(ProtocolConstants.SendAttempts);
			this.Sequence(PendingRequest.NextSequenceNumber());
			this.Flags(2);
			this.SessionId(ProtocolConstants.DefaultSessionId);
			this.Options(3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public byte[] Response()
		{
			return this.response;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Response(byte[] value)
		{
			this.response = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual byte[] BuildRequest()
		{
			// Once built, the bytes are reused, so header changes made after the first build never
			// reach the wire; ToString also triggers and caches a build.
			if (this.Response() != null)
			{
				return this.Response();
			}
			PacketBuffer buffer = new PacketBuffer();
			// Stream connections get a two-byte length placeholder that is filled in at the end;
			// datagram connections carry no length field.
			if (!this.User().IsUdp)
			{
				buffer.WriteUInt16(0);
			}
			buffer.WriteByte(this.Flags());
			buffer.WriteUInt16(this.SessionId());
			buffer.WriteUInt16((ushort)this.Command());
			buffer.WriteUInt16(this.Sequence());
			buffer.WriteUInt32(this.User().QQ);
			buffer.WriteBytes(this.BuildPrefix());
			byte[] body = null;
			try
			{
				body = this.ReceiveData();
			}
			catch (Exception ex)
			{
				QQLog.Write(StringTable.Get(288316), new object[]
				{
					(ushort)this.Command(),
					ex.Message
				});
			}
			// A null body, whether returned or left by a caught exception, sets Completion and
			// caches nothing, so a later call builds again from scratch.
			if (body == null)
			{
				this.Completion().Set();
				return null;
			}
			byte[] encoded = this.DecodeResponse(body);
			buffer.WriteBytes(encoded);
			buffer.WriteByte(this.Options());
			if (!this.User().IsUdp)
			{
				// Back-patches the total length including the placeholder's own two bytes: a
				// 40-byte buffer gets 40 written at offset 0.
				buffer.Seek(0u);
				buffer.WriteUInt16((ushort)buffer.Length);
			}
			this.Response(buffer.ToArray());
			return this.Response();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual byte[] BuildPrefix()
		{
			return new PacketBuffer().WriteBytes(new byte[]
			{
				2,
				0,
				0
			}).WriteUInt32(ProtocolConstants.ClientRevision).WriteUInt32(ProtocolConstants.HeaderSeed).ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual byte[] ReceiveData()
		{
			return new byte[0];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual byte[] DecodeResponse(byte[] data)
		{
			// Login-phase commands return the body unchanged; every other command is encrypted
			// with the user's ticket key.
			switch (this.Command())
			{
			case CommandCode.Captcha:
			case CommandCode.SecurityCheck:
			case CommandCode.LoginRedirect:
			case CommandCode.Touch:
			case CommandCode.SessionKey:
			case CommandCode.Login:
				return data;
			default:
				return this.cipher.Encrypt(data, this.User().GetTicketKey());
			}
		}

		/// <summary>
		/// Keeps sequence numbers in 1..32767 by masking to 15 bits and skipping zero: after 32767
		/// comes 32768, which masks to 0 and is bumped to 1. The counter is static, so all requests
		/// share one sequence.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static ushort NextSequenceNumber()
		{
			PendingRequest.sequenceCounter += 1;
			PendingRequest.sequenceCounter = (ushort)(PendingRequest.sequenceCounter & 32767);
			if (PendingRequest.sequenceCounter == 0)
			{
				PendingRequest.sequenceCounter += 1;
			}
			return PendingRequest.sequenceCounter;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return Util.ToHex(this.BuildRequest(), StringTable.Get(3838), StringTable.Get(2826));
		}

		/// <summary>
		/// Seeds the shared counter with a random value truncated to 16 bits; the first call to
		/// NextSequenceNumber masks it into range.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static PendingRequest()
		{
			PendingRequest.sequenceCounter = (ushort)Util.Random.Next();
		}

		private AutoResetEvent completion;

		private Packet requestPacket;

		private int sendsLeft;

		private DateTime deadline;

		private byte[] response;

		protected static ushort sequenceCounter;
	}
}
