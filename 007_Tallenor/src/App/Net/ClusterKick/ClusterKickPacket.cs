/*
 * Builds the kind-114 request that removes one member from a group. It holds the kind byte, the
 * cluster id and the member id set through SetMemberId, with no length prefix or other fields.
 */
using System.Runtime.CompilerServices;
using Tallenor.Framework;
using Tallenor.Framework.ClusterMessages;
using Buffers;
using Kinds;

namespace App.Net.ClusterKick
{
	internal class ClusterKickPacket : ClusterRequest
	{
		private uint memberId;

		public uint GetMemberId()
		{
			return this.memberId;
		}

		public void SetMemberId(uint value)
		{
			this.memberId = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterKickPacket(QQClient client) : base(client, (ClusterKind)114)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)GetKind());
			buffer.WriteUInt32(ClusterId);
			buffer.WriteUInt32(GetMemberId());
			return buffer.ToArray();
		}
	}
}
