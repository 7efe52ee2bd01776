/*
 * Base for incoming packets. The constructor splits the raw bytes into a fixed header, an
 * encrypted body and one trailing byte, decrypts the body with the user's session key, then calls
 * the OnSend override so the subclass can parse the plain payload. Subclass constructor bodies run
 * only after that parse.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Tallenor.Framework.Utils;
using Tallenor.Framework;
using Packets;

#pragma warning disable 1591

namespace App.Net.Packets
{
	internal abstract class PacketBase : Packet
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

		/// <summary>
		/// The header is 21 bytes: flag byte, session id, sequence number, command and sequence,
		/// then 4 and 8 bytes that are read and dropped. For a 40-byte input the body is 40 − 21 −
		/// 1 = 18 bytes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PacketBase(QQClient client, byte[] data)
		{
			Client(client);
			User(client.User);
			Buffers.PacketBuffer buffer = new Buffers.PacketBuffer(data);
			try
			{
				Flags(buffer.ReadByte());
				SessionId(buffer.ReadUInt16());
				SequenceNumber(buffer.ReadUInt16());
				Command(((CommandId.CommandCode)buffer.ReadUInt16()));
				Sequence(buffer.ReadUInt16());
				buffer.ReadUInt32();
				buffer.ReadBytes(8u);
				Payload(buffer.ReadBytes(buffer.Length - buffer.Position() - 1u));
			    Payload(EncodePayload(Payload()));
				// Without a decrypted payload the constructor stops before parsing and before the
				// trailing byte is stored.
				if (Payload() == null)
				{
					QQLog.Write("buffer is null");
					return;
				}
				try
				{
					OnSend();
				}
				catch (Exception ex)
				{
					QQLog.Error("!!!!处理请求异常: " + Util.ToHex(Payload(), "", " "), ex);
					throw;
				}
				Options(data[data.Length - 1]);
			}
			catch (Exception ex)
			{
				QQLog.Error(ex, "解析响应失败，FULL：", buffer);
				throw;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] EncodePayload(byte[] data)
		{
		    return cipher.Decrypt(data, User().SessionKey());
		}
	}
}
