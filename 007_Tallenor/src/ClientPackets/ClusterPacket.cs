/*
 * Adds a ClusterKind tag to a protocol Packet, so code that handles packets can tell which cluster
 * operation a packet belongs to.
 */
using Kinds;
using Packets;
using Protocol;
using Tallenor.Framework;

namespace ClientPackets
{
	internal class ClusterPacket : Packet
	{
		private ClusterKind kind;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), System.Runtime.CompilerServices.SpecialName]
		public ClusterKind GetKind()
		{
			return this.kind;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), System.Runtime.CompilerServices.SpecialName]
		public void SetKind(ClusterKind value)
		{
			this.kind = value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterPacket(ClusterKind kind, Packet packet) : base(packet)
		{
			this.SetKind(kind);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterPacket(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}
