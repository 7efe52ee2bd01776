/*
 * Builds the body of a file-transfer request. A type byte comes first and picks one of three
 * layouts. One sends the salt, the file's size and name, its hash and its full path. One sends the
 * client version and a display name, and one sends the client version and a fixed trailer. Each
 * layout reads only its own fields, which must be set before ReceiveData is called.
 */
using System.Text;
using FileTransferRequests;

namespace FileTransferRequests
{
	using Tallenor;
	using Tallenor.Framework;
	using System.Windows.Forms;
	using System.IO;
	using System.Security.Cryptography;

	internal class FileTransferRequest : Protocol.PendingRequest
	{
		private Enums.ResponseType requestType;

		public Enums.ResponseType GetRequestType()
		{
			return requestType;
		}

		public void SetRequestType(Enums.ResponseType value)
		{
			requestType = value;
		}

		private uint clientVersion;

		private byte[] salt;

		private string filePath;

		private string displayName;

		private byte[] md5Hash;

		public uint ClientVersion
		{
			get
			{
				return clientVersion;
			}
			set
			{
				clientVersion = value;
			}
		}

		public byte[] GetSalt()
		{
			return salt;
		}

		public void SetSalt(byte[] value)
		{
			salt = value;
		}

		public string GetFilePath()
		{
			return filePath;
		}

		public void SetFilePath(string value)
		{
			filePath = value;
		}

		public string GetDisplayName()
		{
			return displayName;
		}

		public void SetDisplayName(string value)
		{
			displayName = value;
		}

		public byte[] md5
		{
			get
			{
				return md5Hash;
			}
			set
			{
				md5Hash = value;
			}
		}

		public FileTransferRequest(Tallenor.Framework.QQClient client) : base(client, CommandId.CommandCode.FileTransfer)
		{
		}

		public override byte[] ReceiveData()
		{
			Buffers.PacketBuffer s = new Buffers.PacketBuffer();
			s.WriteByte((byte)GetRequestType());
			Enums.ResponseType type = GetRequestType();
			switch (type)
			{
			case Enums.ResponseType.Redirect:
				s.WriteUInt32(0u);
				// The same salt block is written twice in a row, so the salt must be set before
				// this call.
				s.WriteBlock(GetSalt());
				s.WriteBlock(GetSalt());
				s.WriteBytes(new byte[2]);
				// The whole file is read from disk to get its length; a missing or unreadable path
				// throws here and no packet is built.
				byte[] bytes = System.IO.File.ReadAllBytes(GetFilePath());
				s.WriteUInt32((uint)bytes.Length);
				string fileName = Path.GetFileName(GetFilePath());
				s.WriteBlock(Encoding.UTF8.GetBytes(fileName));
				// The byte 16 before each hash copy is its length, so md5 must hold exactly 16
				// bytes for the prefix to match.
				s.WriteByte(16);
				s.WriteBytes(md5);
				s.WriteByte(16);
				s.WriteBytes(md5);
				// The last block holds the full path, not just the file name.
				s.WriteBlock(Encoding.UTF8.GetBytes(GetFilePath()));
				break;
			case Enums.ResponseType.Message:
				s.WriteByte(0);
				s.WriteUInt32(ClientVersion);
				s.WriteBlock(Encoding.UTF8.GetBytes(GetDisplayName()));
				break;
			case Enums.ResponseType.SessionKey:
				s.WriteUInt32(ClientVersion);
				s.WriteBytes(new byte[]
				{
					0,
					0,
					0,
					0,
					0,
					0,
					0,
					1
				});
				break;
			}
			return s.ToArray();
		}
	}
}
