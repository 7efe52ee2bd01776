/*
 * Builds the request body that lists the user's group numbers: a fixed eight-byte prefix, a 16-bit
 * count, then each group's ClusterId as a 32-bit value.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

using Tallenor.Framework;
using Tallenor.Framework.Entities;

using Protocol;
using Buffers;
using CommandId;
using EndpointKinds;

namespace ClusterPackets
{
	internal class ClusterListPacket : Protocol.PendingRequest
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterListPacket(Tallenor.Framework.QQClient client) : base(client, CommandId.CommandCode.ClusterList)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] ReceiveData()
		{
			var buf = new PacketBuffer();
			buf.WriteBytes(new byte[] { 0x00, 0x01, 0x01, 0x00, 0x00, 0x00, 0x00, 0x04 });
			buf.WriteUInt16((ushort)User().Clusters.Count());
			// Sorting sends the ids in ascending order whatever order Clusters holds them in; the
			// count above comes from the same collection, so it matches the number of ids written.
			User().Clusters.OrderBy(c => c.ClusterId).ToList().ForEach(c => buf.WriteUInt32(c.ClusterId));
			return buf.ToByteArray();
		}
	}
}
