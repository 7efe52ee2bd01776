/*
 * Parses a kind-122 cluster reply and, on success, passes data from the payload into the matching
 * local cluster. OnSend discards the first value read, stores the second as the result code and
 * stops on any nonzero code. Otherwise it reads ClusterId and finds the first entry in
 * User().Clusters that IsSameCluster matches. If one exists, it calls Seek with an argument
 * derived from the payload length, then hands the next value read to that cluster through
 * SetProfileData.
 */
using System.Linq;

using System.Security.Cryptography;



namespace App.Clusters.Join {
	internal class ClusterJoinResponse : ClientPackets.ClusterPacket {


        /// <summary>从字节数组中解析消息体内容
        /// </summary>

        public override void OnSend() {

			var reader = new Buffers.PacketBuffer(Payload());



			reader.ReadByte();
			SetResultCode(reader.ReadByte());
			

			// Any nonzero code returns before ClusterId is read, so ClusterId stays 0 and no local
			// cluster is changed; check GetResultCode before trusting ClusterId.
			if (GetResultCode() != 0) {
				return;
			}
            
			ClusterId = reader.ReadUInt32();





			// FirstOrDefault yields null when no local cluster has this id (for example, id 1001
			// is read but User().Clusters holds no 1001), and the update below is then skipped.
			var list = User().Clusters.FirstOrDefault(IsSameCluster);
			if (list != null) {
				// The argument counts back 66 from reader.Length: with a Length of 100 it is 34.
				reader.Seek(reader.Length - 66);



				// Runs only for a matched cluster, so a reply for an unknown cluster consumes
				// nothing past the id.
				list.SetProfileData(reader.ReadBlock());


			}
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


		private uint clusterId;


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


		private uint externalId;


		public uint ExternalId
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this.externalId;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this.externalId = value;
			}
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public byte[] GetPayload()
		{
			return this.payload;
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public void SetPayload(byte[] value)
		{
			this.payload = value;
		}


		private byte[] payload;


		/// <summary>
		/// Passes kind 122 to the base class, the same kind number that ClusterLeaveRequest is
		/// built with.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterJoinResponse(ClientPackets.ClusterPacket packet) : base((Kinds.ClusterKind)122, (Packets.Packet)packet)
		{
		}


        /// <summary>
        /// Predicate for FirstOrDefault; it compares against the ClusterId that OnSend has just
        /// assigned, so the lookup must come after that read.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool IsSameCluster(Tallenor.Framework.Entities.Cluster cluster)
		{
			return cluster.ClusterId == this.ClusterId;
		}

	}
}
