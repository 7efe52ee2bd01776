/*
 * Handles a group registration reply and records the group in the user's list. OnSend reads the
 * result code and, on success, the group id. An id above 10000 is looked up in the user's
 * Clusters, and a new entry is added if none matches. The rest of the payload then goes to that
 * entry's ReadNickUpdates.
 */
using ClientPackets;
using Tallenor.Framework.Entities;
using Kinds;
using Buffers;
using System.Linq;
using System.Runtime.CompilerServices;

namespace App.Clusters.Registration
{
	internal class ClusterRegistrationPacket : ClusterPacket
	{
		private byte resultCode;

		private uint clusterId;

		private uint creator;

		/// <summary>
		/// Shared by all instances, so lookup and insertion for concurrent replies run one at a
		/// time and each group id gets only one entry.
		/// </summary>
		private static readonly object SyncRoot;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte GetResultCode()
		{
			return this.resultCode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetResultCode(byte value)
		{
			this.resultCode = value;
		}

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
		public uint GetCreator()
		{
			return this.creator;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCreator(uint value)
		{
			this.creator = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterRegistrationPacket(ClusterPacket packet) : base(ClusterKind.Registration, packet)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			PacketBuffer buffer = new PacketBuffer(this.Payload());
			buffer.ReadByte();
			this.SetResultCode(buffer.ReadByte());
			bool failed = this.GetResultCode() != 0;
			if (!failed)
			{
				this.ClusterId = buffer.ReadUInt32();
				// An id of 10000 or less stops processing: nothing is added and the rest of the
				// payload is not read.
				bool isValidId = this.ClusterId > 10000u;
				if (isValidId)
				{
					object syncRoot = ClusterRegistrationPacket.SyncRoot;
					lock (syncRoot)
					{
						Cluster cluster = null;
						lock (this.User().Clusters)
						{
							cluster = this.User().Clusters.FirstOrDefault((Cluster item) => item.ClusterId == this.ClusterId);
						}
						bool isNew = cluster == null;
						if (isNew)
						{
							// The public number is not in this reply, so it starts at zero.
							cluster = new Cluster
							{
								ClusterId = this.ClusterId,
								ExternalId = 0u
							};
							this.User().Clusters.Add(cluster);
						}
						cluster.ReadNickUpdates(buffer);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ClusterRegistrationPacket()
		{
			ClusterRegistrationPacket.SyncRoot = new object();
		}
	}
}
