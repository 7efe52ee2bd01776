/*
 * Parses a kind-143 cluster reply that updates a locally known cluster. OnSend discards the first
 * value, keeps the second as the result code and stops if it is nonzero. Otherwise it reads
 * ClusterId, finds the matching entry in User().Clusters through IsSameCluster, and stops if there
 * is none. With a match, it stores the next uint as that cluster's sync version and the one after
 * as the revision. It then lets the cluster read the rest of the payload through ReadCardUpdates
 * and keeps the returned member list.
 */
using System.Collections.Generic;




using System.Linq;

using System.Security.Cryptography;



namespace App.Clusters.Roster {
	internal class ClusterRosterResponse : ClientPackets.ClusterPacket {
        


        /// <summary>
        /// 从字节数组中解析消息体内容

        /// </summary>
        public override void OnSend() {

			var reader = new Buffers.PacketBuffer(Payload());



			reader.ReadByte();
			SetResultCode(reader.ReadByte());

			// Each early return leaves the later fields at their defaults: a failed reply keeps
			// ClusterId 0, the cluster null, the revision 0 and the members null.
			if (GetResultCode() != 0) {
				return;
			}
		    ClusterId = reader.ReadUInt32();
		    // The lookup must follow the ClusterId read because IsSameCluster compares against it;
		    // doing it earlier would match against 0.
		    SetCluster(User().Clusters.FirstOrDefault(IsSameCluster));


			// An unknown cluster id stops parsing here, so the version and revision that follow
			// are never consumed and GetMembers stays null.
			if (GetCluster() == null) {
				return;
			}

			// Writes straight into the shared local cluster object taken from User().Clusters, so
			// the new sync version is visible there at once.
			GetCluster().SetSyncVersion(reader.ReadUInt32());
			SetRevision(reader.ReadUInt32());


			// ReadCardUpdates gets the same reader, positioned after the revision, so this call
			// must stay last; the list it returns is stored as given.
			SetMembers(GetCluster().ReadCardUpdates(reader));
		}
		
		private byte resultCode;


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public byte GetResultCode()
		{
			return this.resultCode;
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public void SetResultCode(byte value)
		{
			this.resultCode = value;
		}


		private Tallenor.Framework.Entities.Cluster cluster;


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public Tallenor.Framework.Entities.Cluster GetCluster()
		{
			return this.cluster;
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public void SetCluster(Tallenor.Framework.Entities.Cluster value)
		{
			this.cluster = value;
		}


		private uint clusterId;

        //ClusterId

        public uint ClusterId
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this.clusterId;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this.clusterId = value;
			}
		}


		/// <summary>
		/// OnSend never reads or writes this; it stays 0 unless SetExtra is called.
		/// </summary>
		private uint extra;


        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public uint GetExtra()
		{
			return this.extra;
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public void SetExtra(uint value)
		{
			this.extra = value;
		}


		private uint revision;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public uint GetRevision()
		{
			return this.revision;
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public void SetRevision(uint value)
		{
			this.revision = value;
		}


		/// <summary>
		/// Null until a successful parse for a known cluster reaches the final step.
		/// </summary>
		private List<Tallenor.Framework.Entities.ClusterMember> members;

        //ClusterMembers

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public List<Tallenor.Framework.Entities.ClusterMember> GetMembers()
		{
			return this.members;
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public void SetMembers(List<Tallenor.Framework.Entities.ClusterMember> value)
		{
			this.members = value;
		}



        /// <summary>
        /// Kind 143 is also the number that ClusterInfoRequest is built with.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterRosterResponse(ClientPackets.ClusterPacket packet) : base((Kinds.ClusterKind)143, (Packets.Packet)packet)
		{
		}
		/// <summary>
		/// Compares against the current ClusterId, so it is only meaningful after OnSend has read
		/// the id.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool IsSameCluster(Tallenor.Framework.Entities.Cluster cluster)
		{
			return cluster.ClusterId == this.ClusterId;
		}
	}
}
