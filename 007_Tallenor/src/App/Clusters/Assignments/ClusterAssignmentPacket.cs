/*
 * Parses a group assignment reply. OnSend skips the first payload byte, keeps the second as the
 * result code and reads the group id from the next four bytes.
 */
using ClientPackets;
using Kinds;
using Buffers;
using Results;
using System.Runtime.CompilerServices;

namespace App.Clusters.Assignments
{
	internal class ClusterAssignmentPacket : ClusterPacket
	{
		private uint clusterId;

		/// <summary>
		/// Set by OnSend. The group id is read whatever this code is.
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
		public ClusterAssignmentPacket(ClusterPacket packet) : base(ClusterKind.Assignment, packet)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			PacketBuffer buffer = new PacketBuffer(this.Payload());
			buffer.ReadByte();
			this.SetPacketType((ResultCode)buffer.ReadByte());
			this.ClusterId = buffer.ReadUInt32();
		}
	}
}
