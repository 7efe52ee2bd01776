/*
 * Parses a removal reply. OnSend skips the first payload byte, keeps the second as the result code
 * and reads the affected group id from the next four bytes, the same layout as the assignment
 * reply.
 */
using ClientPackets;
using Kinds;
using Buffers;
using Results;
using System.Runtime.CompilerServices;

namespace App.Clusters.Removals
{
	internal class ClusterRemovalPacket : ClusterPacket
	{
		private uint clusterId;

		/// <summary>
		/// The group id is read whatever this code is.
		/// </summary>
		private ResultCode packetType;

		public uint ClusterId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.clusterId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.clusterId = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ResultCode GetPacketType()
		{
			return this.packetType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPacketType(ResultCode value)
		{
			this.packetType = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterRemovalPacket(ClusterPacket packet) : base(ClusterKind.Removal, packet)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			PacketBuffer buffer = new PacketBuffer(this.Payload());
			buffer.ReadByte();
			this.SetPacketType((ResultCode)buffer.ReadByte());
			// Any bytes after the group id are left unread.
			this.ClusterId = buffer.ReadUInt32();
		}
	}
}
