/*
 * Builds the body of a patch-check request from fields set on the object. A mode byte comes first
 * and chooses the rest of the layout. The default mode sends the user's number, version, client
 * key, revision, checksum and full file name. The alternate mode sends the version, a constant and
 * the bare file name.
 */
using System;
using System.Data;
using System.Text;

namespace PatchRequests
{
	internal class PatchCheckRequest : Protocol.PendingRequest
	{
		private uint version;

		private string fileName;

		private byte[] md5Checksum;

		private uint revision;

		private EndpointKinds.EndpointKind mode;

		public EndpointKinds.EndpointKind GetMode()
		{
			return mode;
		}

		public void SetMode(EndpointKinds.EndpointKind value)
		{
			mode = value;
		}

		public uint Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		public string GetFileName()
		{
			return fileName;
		}

		public void SetFileName(string value)
		{
			fileName = value;
		}

		public byte[] Md5Checksum
		{
			get
			{
				return md5Checksum;
			}
			set
			{
				md5Checksum = value;
			}
		}

		public uint GetRevision()
		{
			return revision;
		}

		public void SetRevision(uint value)
		{
			revision = value;
		}

		public PatchCheckRequest(Tallenor.Framework.QQClient client) : base(client, CommandId.CommandCode.PatchCheck)
		{
		}

		public override byte[] ReceiveData()
		{
			Buffers.PacketBuffer s = new Buffers.PacketBuffer();
			// The mode byte leads the packet so the receiver knows which layout follows; any other
			// mode value yields a packet of just this one byte.
			s.WriteByte((byte)GetMode());
			EndpointKinds.EndpointKind currentMode = GetMode();
			switch (currentMode)
			{
			case EndpointKinds.EndpointKind.Default:
				s.WriteUInt32(User().QQ);
				s.WriteUInt32(Version);
				s.WriteBytes(new byte[]
				{
					0,
					0,
					0,
					0,
					0,
					0,
					0,
					5,
					0,
					0,
					0,
					2
				});
				s.WriteBlock(User().ClientKey);
				s.WriteUInt32(GetRevision());
				s.WriteBlock(Md5Checksum);
				// The file name must be set before this call, since Encoding.UTF8.GetBytes throws
				// on a null string.
				s.WriteBlock(Encoding.UTF8.GetBytes(GetFileName()));
				s.WriteBytes(new byte[6]);
				break;
			case EndpointKinds.EndpointKind.Alternate:
				s.WriteUInt32(Version);
				s.WriteUInt32(1u);
				// For "patch.dat" this gives "patch", so only the name without its extension is
				// sent in this mode.
				string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(GetFileName());
				s.WriteBlock(Encoding.UTF8.GetBytes(fileNameWithoutExtension));
				s.WriteBytes(new byte[5]);
				break;
			}
			return s.ToArray();
		}
	}
}
