/*
 * Parses a kind-142 cluster reply. OnSend discards the first value, stores the second as the
 * result code and, only on a zero code, reads two uints in order into ClusterId and QQ. OnSend
 * never assigns the cluster field, so GetCluster returns whatever a caller last passed to
 * SetCluster.
 */
using System.Security.Cryptography;



namespace App.Clusters.Transfer {
	internal class ClusterTransferResponse : ClientPackets.ClusterPacket {
		
		/// <summary>
        /// 从字节数组中解析消息体内容

        /// </summary>
        public override void OnSend() {

			var reader = new Buffers.PacketBuffer(Payload());



			reader.ReadByte();
			SetResultCode(reader.ReadByte());

			// A nonzero code returns before the id reads, leaving ClusterId and QQ at 0.
			if (GetResultCode() != 0) {
				return;
			}
		    // Order matters: the first uint after the code is the cluster id and the second is the
		    // member's number; swapping these lines swaps the values.
		    ClusterId = reader.ReadUInt32();
		    QQ = reader.ReadUInt32();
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


		/// <summary>
		/// Only set through SetCluster; null by default.
		/// </summary>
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


		private uint qq;

        //QQ

        public uint QQ
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this.qq;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this.qq = value;
			}
		}



        /// <summary>
        /// Kind 142 is also the number that ClusterCardRequest is built with.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterTransferResponse(ClientPackets.ClusterPacket packet) : base((Kinds.ClusterKind)142, (Packets.Packet)packet)
		{
		}
		
	}
}
