/*
 * Parses a kind-114 reply about a group the user has joined and makes sure that group is in the
 * user's cluster list. It then reads the group's members into that entry. The status byte decides
 * whether parsing continues, and the mode value decides which header fields come before the member
 * list. ReadNewMembers always runs last, on the same buffer.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Tallenor.Framework.Entities;
using ClientPackets;
using Kinds;
using Packets;
using Buffers;

namespace App.Net.ClusterJoin
{
	internal class ClusterJoinHandler : ClusterPacket
	{
		private byte state;

		private Cluster cluster;

		private uint mode;

		private uint markerId;

		private bool isFinished;

		public byte GetState()
		{
			return this.state;
		}

		public void SetState(byte value)
		{
			this.state = value;
		}

		public Cluster GetCluster()
		{
			return this.cluster;
		}

		public void SetCluster(Cluster value)
		{
			this.cluster = value;
		}

		public uint GetMode()
		{
			return this.mode;
		}

		public void SetMode(uint value)
		{
			this.mode = value;
		}

		public uint GetMarkerId()
		{
			return this.markerId;
		}

		public void SetMarkerId(uint value)
		{
			this.markerId = value;
		}

		public bool GetIsFinished()
		{
			return this.isFinished;
		}

		public void SetIsFinished(bool value)
		{
			this.isFinished = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterJoinHandler(ClusterPacket packet) : base(ClusterKind.JoinRequest, packet)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			ClusterFilter filter = new ClusterFilter();
			PacketBuffer buffer = new PacketBuffer(Payload());
			// The first value is skipped, and only the second is kept as the state.
			buffer.ReadByte();
			SetState(buffer.ReadByte());
			// Any nonzero state ends parsing and leaves the cluster list and its members
			// unchanged.
			if (GetState() != 0)
			{
				return;
			}
			filter.ClusterId = buffer.ReadUInt32();
			uint externalId = buffer.ReadUInt32();
			// The lock covers only the lookup and the insert, so two replies handled under it
			// cannot both add an entry for the same id. The cluster is used without the lock
			// afterwards.
			lock (User().Clusters)
			{
				SetCluster(User().Clusters.FirstOrDefault(new Func<Cluster, bool>(filter.MatchesCluster)));
				if (GetCluster() == null)
				{
					SetCluster(new Cluster
					{
						ClusterId = filter.ClusterId,
						ExternalId = externalId
					});
					User().Clusters.Add(GetCluster());
				}
				else
				{
					GetCluster().ExternalId = externalId;
				}
			}
			SetMode(buffer.ReadUInt32());
			// In mode 3 the marker is read from six units before the end of the buffer. The scan
			// then returns to the saved position and moves forward until it reads that marker
			// again or four or fewer units remain. A following value of 0 sets the finished flag.
			if (GetMode() == 3U)
			{
				GetCluster().ReadClusterInfo(buffer);
				uint position = buffer.Position();
				buffer.Seek(buffer.Length - 6U);
				SetMarkerId(buffer.ReadUInt32());
				buffer.Seek(position);
				while (buffer.Remaining() > 4U && buffer.ReadUInt32() != GetMarkerId())
				{
					// Each unmatched read restarts the scan three units before where that read
					// ended.
					buffer.Seek(buffer.Position() - 3U);
				}
				SetIsFinished(buffer.ReadByte() == 0);
			}
			else if (GetMode() == 2U)
			{
				SetMarkerId(buffer.ReadUInt32());
				SetIsFinished(buffer.ReadByte() == 0);
			}
			GetCluster().ReadNewMembers(buffer);
		}

		private sealed class ClusterFilter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesCluster(Cluster p)
			{
				return p.ClusterId == this.ClusterId;
			}

			public uint ClusterId;
		}
	}
}
