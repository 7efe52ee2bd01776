/*
 * Parses a reply with a group's details into a new Cluster. OnSend reads the result code, then the
 * group id, its public number, the creator, the name and the description, and last a sequence
 * value. Fixed skips separate these fields, so the reads must stay in this order.
 */
using ClientPackets;
using Tallenor.Framework.Entities;
using Kinds;
using Buffers;
using Results;
using System.Runtime.CompilerServices;

namespace App.Clusters.Details
{
	internal class ClusterDetailsPacket : ClusterPacket
	{
		private Cluster cluster;

		/// <summary>
		/// Holds the second payload byte. The details are parsed whatever its value.
		/// </summary>
		private ResultCode packetType;

		private ushort sequence;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Cluster GetCluster()
		{
			return this.cluster;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCluster(Cluster value)
		{
			this.cluster = value;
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
		public ushort GetSequence()
		{
			return this.sequence;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSequence(ushort value)
		{
			this.sequence = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterDetailsPacket(ClusterPacket packet) : base(ClusterKind.Details, packet)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			PacketBuffer buffer = new PacketBuffer(this.Payload());
			buffer.ReadByte();
			this.SetPacketType((ResultCode)buffer.ReadByte());
			buffer.ReadByte();
			this.SetCluster(new Cluster());
			this.GetCluster().ClusterId = buffer.ReadUInt32();
			this.GetCluster().ExternalId = buffer.ReadUInt32();
			// Skips 11 bytes between the public number and the creator. Changing any skip count
			// shifts every later field.
			buffer.Skip(11u);
			this.GetCluster().Creator = buffer.ReadUInt32();
			buffer.Skip(10u);
			// The name and the description each have a one-byte length prefix, so neither length
			// can be more than 255.
			byte length = buffer.ReadByte();
			this.GetCluster().Name = buffer.ReadString(length);
			buffer.Skip(3u);
			length = buffer.ReadByte();
			this.GetCluster().Description = buffer.ReadString(length);
			buffer.SkipBlock();
			this.SetSequence(buffer.ReadUInt16());
		}
	}
}
