/*
 * Builds the keep-alive request for one group: ReceiveData writes only the kind byte and the group
 * id from the base request, five bytes with no other body.
 */
using Tallenor.Framework;
using Tallenor.Framework.ClusterMessages;
using Kinds;
using Buffers;

namespace App.Clusters.Heartbeats
{
	internal class ClusterHeartbeatPacket : ClusterRequest
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterHeartbeatPacket(QQClient client) : base(client, ClusterKind.Heartbeat)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)this.GetKind());
			buffer.WriteUInt32(this.ClusterId);
			return buffer.ToArray();
		}
	}
}
