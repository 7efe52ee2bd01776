/*
 * Parses a login reply payload into fields. OnSend reads a response-type byte and a 32-bit result
 * code, then branches. A redirect reply carries a message and, on success, the server address,
 * port, redirect address and token. A message reply carries only text, and a session-key reply
 * carries a key block. Callers read the results through the getters after parsing.
 */
using LoginReplies;

namespace LoginReplies
{
	using Tallenor;
	using Tallenor.Framework;
	using System.Windows.Forms;

	internal class LoginReply : Packets.Packet
	{
		private Enums.ResponseType responseType;
		
		private byte[] sessionKey;

		public Enums.ResponseType GetResponseType()
		{
			return responseType;
		}

		public void SetResponseType(Enums.ResponseType value)
		{
			responseType = value;
		}

		public byte[] GetSessionKey()
		{
			return sessionKey;
		}

		public void SetSessionKey(byte[] value)
		{
			sessionKey = value;
		}

		private string message;

		private string serverName;

		private ushort port;

		private string redirectAddress;

		private byte[] token;

		private uint resultCode;

		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}

		public string GetServerName()
		{
			return serverName;
		}

		public void SetServerName(string value)
		{
			serverName = value;
		}

		public ushort GetPort()
		{
			return port;
		}

		public void SetPort(ushort value)
		{
			port = value;
		}

		public string GetRedirectAddress()
		{
			return redirectAddress;
		}

		public void SetRedirectAddress(string value)
		{
			redirectAddress = value;
		}

		public byte[] GetToken()
		{
			return token;
		}

		public void SetToken(byte[] value)
		{
			token = value;
		}

		public uint GetResultCode()
		{
			return resultCode;
		}

		public void SetResultCode(uint value)
		{
			resultCode = value;
		}

		public LoginReply(Tallenor.Framework.QQClient client, Protocol.PendingRequest request, byte[] data) : base(client, request, data)
		{
		}

		public override void OnSend()
		{
			Buffers.PacketBuffer s = new Buffers.PacketBuffer(Payload());
			// Fields are read strictly in wire order, so the type and result code must come first;
			// reading out of order would shift every later field.
			SetResponseType((Enums.ResponseType)s.ReadByte());
			SetResultCode(s.ReadUInt32());
			Enums.ResponseType type = GetResponseType();
			ushort num = 0;
			// A response type outside these three cases leaves everything after the result code
			// unread.
			switch (type)
			{
			case Enums.ResponseType.Redirect:
				num = s.ReadUInt16();
				Message = s.ReadString(num);
				// A non-zero result code ends parsing after the message, so the server name, port,
				// redirect address and token keep their earlier values.
				if (GetResultCode() != 0u)
				{
					return;
				}
				// Twenty bytes before the server address are passed over unread.
				s.Skip(20u);
				SetServerName(s.ReadAddress());
				SetPort(s.ReadUInt16());
				num = s.ReadUInt16();
				SetRedirectAddress(s.ReadString(num));
				SetToken(s.ReadBlock());
				break;
			case Enums.ResponseType.Message:
				num = s.ReadUInt16();
				Message = s.ReadString(num);
				break;
			case Enums.ResponseType.SessionKey:
				// The two bytes before the key block are skipped.
				s.Skip(2u);
				SetSessionKey(s.ReadBlock());
				break;
			}
		}
	}
}
