/*
 * Holds the header fields shared by outgoing requests and incoming replies: flags, session id,
 * command, sequence, options, a timestamp, and references to the client and user. PendingRequest
 * and Packet both derive from it, so a built request and a parsed reply carry the same fields and
 * can be compared directly. Each instance owns its own cipher, which the subclasses use to encrypt
 * or decrypt bodies.
 */
using System;
using System.Runtime.CompilerServices;
using Tallenor.Framework;
using CommandId;
using Crypto;

namespace Core
{
	internal abstract class PacketHeader
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public CommandCode Command()
		{
			return this.command;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Command(CommandCode value)
		{
			this.command = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public ushort SessionId()
		{
			return this.sessionId;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void SessionId(ushort value)
		{
			this.sessionId = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public ushort Sequence()
		{
			return this.sequence;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Sequence(ushort value)
		{
			this.sequence = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public byte Flags()
		{
			return this.flags;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Flags(byte value)
		{
			this.flags = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public byte Options()
		{
			return this.options;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Options(byte value)
		{
			this.options = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public DateTime Timestamp()
		{
			return this.timestamp;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Timestamp(DateTime value)
		{
			this.timestamp = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public QQClient Client()
		{
			return this.client;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void Client(QQClient value)
		{
			this.client = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public QQUser User()
		{
			return this.user;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void User(QQUser value)
		{
			this.user = value;
		}

		/// <summary>
		/// Two headers are equal when flags, command and sequence match; session id, options and
		/// timestamp are ignored, so a parsed reply can equal the request it answers even though
		/// they are different subclasses. Objects that are not headers fall back to reference
		/// equality.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			PacketHeader other = obj as PacketHeader;
			if (other != null)
			{
				return this.Flags() == other.Flags() && this.Command() == other.Command() && this.Sequence() == other.Sequence();
			}
			return base.Equals(obj);
		}

		/// <summary>
		/// Packs sequence into the high 16 bits and command into the low 16, e.g. sequence 5 and
		/// command 0x22 give 0x00050022; it uses only fields that Equals also compares, so equal
		/// headers always hash alike.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			return this.Sequence() << 16 | (ushort)this.Command();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected PacketHeader()
		{
			this.cipher = new TeaCipher();
		}

		private CommandCode command;

		private ushort sessionId;

		private ushort sequence;

		private byte flags;

		private byte options;

		private DateTime timestamp;

		private QQClient client;

		/// <summary>
		/// Each header gets a fresh cipher from the constructor; the field is internal so Packet
		/// and PendingRequest can use it for body encryption and decryption.
		/// </summary>
		internal TeaCipher cipher;

		private QQUser user;
	}
}
