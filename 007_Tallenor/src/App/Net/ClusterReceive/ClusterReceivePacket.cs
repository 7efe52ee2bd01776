/*
 * Builds the kind-115 request from the kind byte, the cluster id and the Receive value, in that
 * order, with no length prefix. Receive stays 0 if it is never set.
 */
using System.Runtime.CompilerServices;
using Tallenor.Framework;
using Tallenor.Framework.ClusterMessages;
using Buffers;
using Kinds;

namespace App.Net.ClusterReceive
{
	internal class ClusterReceivePacket : ClusterRequest
	{
		private uint receive;

		public uint Receive
		{
			get
			{
				return this.receive;
			}
			set
			{
				this.receive = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterReceivePacket(QQClient client) : base(client, (ClusterKind)115)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)GetKind());
			buffer.WriteUInt32(ClusterId);
			buffer.WriteUInt32(Receive);
			return buffer.ToArray();
		}
	}
}
