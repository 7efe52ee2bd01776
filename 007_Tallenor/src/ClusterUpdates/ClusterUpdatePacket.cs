/*
 * Serialises a member-update request for a group: the kind byte and the group id, then one 32-bit
 * id per member, then one per entry of the id list, and last the single QQ value. Members and the
 * id list are both optional. When both are set, the member ids come first with nothing between the
 * two runs, so the reader cannot tell where one list ends and the other begins.
 */
using System.Collections.Generic;
using Tallenor.Framework.ClusterMessages;
using Buffers;
using Tallenor.Framework;
namespace ClusterUpdates
{
	internal class ClusterUpdatePacket : Tallenor.Framework.ClusterMessages.ClusterRequest
	{
		private uint qq;

		private List<uint> qqList;

		private List<Tallenor.Framework.Entities.ClusterMember> members;

		public uint QQ
		{
			get
			{
				return this.qq;
			}
			set
			{
				this.qq = value;
			}
		}

		public List<uint> GetQQList()
		{
			return this.qqList;
		}

		public void SetQQList(List<uint> value)
		{
			this.qqList = value;
		}

		public List<Tallenor.Framework.Entities.ClusterMember> GetMembers()
		{
			return this.members;
		}

		public void SetMembers(List<Tallenor.Framework.Entities.ClusterMember> value)
		{
			this.members = value;
		}

		public ClusterUpdatePacket(Tallenor.Framework.QQClient client) : base(client, (Kinds.ClusterKind)12)
		{
		}

		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)this.GetKind());
			buffer.WriteUInt32(this.ClusterId);
			if (this.GetMembers() != null)
			{
				this.GetMembers().ForEach(delegate(Tallenor.Framework.Entities.ClusterMember m)
				{
					buffer.WriteUInt32(m.QQ);
				});
			}
			if (this.GetQQList() != null)
			{
				this.GetQQList().ForEach(delegate(uint t)
				{
					buffer.WriteUInt32(t);
				});
			}
			// A QQ of 0, the default, or any value up to 10000 is left out, so the packet can end
			// right after the list entries.
			if (this.QQ > 10000u)
			{
				buffer.WriteUInt32(this.QQ);
			}
			return buffer.ToArray();
		}
	}
}
