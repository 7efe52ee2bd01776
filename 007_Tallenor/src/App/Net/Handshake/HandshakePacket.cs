/*
 * Builds outgoing handshake requests. BuildRequest writes a fixed header, a prefix from the
 * subclass, the body from ReceiveData encrypted with the session key, and one trailing options
 * byte. It then patches the total length into the header.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocol;
using Tallenor.Framework;
using Buffers;
using Tallenor.Framework.Utils;
using CommandId;

namespace App.Net.Handshake
{
	internal abstract class HandshakePacket : PendingRequest
	{
		private ushort sequenceNumber;

		#region 属性
        [MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public ushort SequenceNumber()
		{
			return sequenceNumber;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void SequenceNumber(ushort value)
		{
			sequenceNumber = value;
		}
		#endregion
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandshakePacket(QQClient client, CommandCode command, bool option) : base(client, command)
		{
			Flags(5);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] BuildRequest()
		{
			Buffers.PacketBuffer buffer = new Buffers.PacketBuffer();
			buffer.WriteByte(5);
			buffer.WriteUInt16(Defaults.ProtocolConstants.ClientVersion);
			buffer.WriteUInt16(0);
			buffer.WriteUInt16((ushort)Command());
			buffer.WriteUInt16(Sequence());
			buffer.WriteUInt32(User().QQ);
			buffer.WriteBytes(new byte[8]{1, 0, 0, 0, 0, 0, 0, 0});
			buffer.WriteBytes(BuildPrefix());
			byte[] body = ReceiveData();
			byte[] encrypted = DecodeResponse(body);
			buffer.WriteBytes(encrypted);
			buffer.WriteByte(Options());
			// The two bytes at offset 3 were first written as 0 and are now overwritten with the
			// finished length; a 60-byte packet stores 60 there. The seek must come after all
			// writes so that the length counts everything.
			ushort length = (ushort)buffer.Length;
			buffer.Seek(3u);
			buffer.WriteUInt16(length);
			return buffer.ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] DecodeResponse(byte[] data)
		{
		    return cipher.Encrypt(data, User().SessionKey());
		}
	}
}
