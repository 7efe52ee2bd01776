/*
 * Builds a lookup request for a group by its public number: ReceiveData writes the fixed 16-bit
 * value 1537 and then the number, six bytes in all.
 */
using Tallenor.Framework;
using Tallenor.Framework.ClusterMessages;
using Kinds;
using Buffers;
using System.Runtime.CompilerServices;

namespace App.Clusters.ExternalIds
{
	internal class ClusterExternalIdPacket : ClusterRequest
	{
		private uint externalId;

		public uint ExternalId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.externalId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.externalId = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterExternalIdPacket(QQClient client) : base(client, ClusterKind.Search)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] ReceiveData()
		{
			// Unlike the other requests, this one writes no kind byte and no group id.
			return new PacketBuffer().WriteUInt16(1537).WriteUInt32(this.ExternalId).ToArray();
		}
	}
}
