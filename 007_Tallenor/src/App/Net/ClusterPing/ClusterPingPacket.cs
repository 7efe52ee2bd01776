/*
 * Builds the kind-120 ping request, which consists of the kind byte alone. The Receive property is
 * kept on the object but is never written into the request bytes.
 */
using System.Runtime.CompilerServices;
using Tallenor.Framework;
using Tallenor.Framework.ClusterMessages;
using Buffers;
using Kinds;

namespace App.Net.ClusterPing
{
	internal class ClusterPingPacket : ClusterRequest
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
		public ClusterPingPacket(QQClient client) : base(client, (ClusterKind)120)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)GetKind());
			return buffer.ToArray();
		}
	}
}
