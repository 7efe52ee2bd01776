/*
 * Parses a kind-126 cluster reply into a result code and ClusterId. Unlike the join, transfer and
 * roster replies, it reads ClusterId whatever the result code is, and it never looks up or changes
 * a local cluster. Acting on the outcome is left to whoever reads GetResultCode and ClusterId
 * after OnSend.
 */
using System.Security.Cryptography;



namespace ClusterMoveReply {
	internal class ClusterMoveResponse : ClientPackets.ClusterPacket {
		/// <summary>从字节数组中解析消息体内容

        /// </summary>
        public override void OnSend() {

			var reader = new Buffers.PacketBuffer(Payload());



			// The first value read is discarded and the second becomes the result code; this order
			// is shared with the other replies here.
			reader.ReadByte();
			SetResultCode(reader.ReadByte());
			// Read regardless of the result code, so ClusterId is filled in for failed replies
			// too.
			ClusterId = reader.ReadUInt32();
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



        /// <summary>
        /// Kind 126 is also the number that ClusterStatusRequest is built with.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterMoveResponse(ClientPackets.ClusterPacket packet) : base((Kinds.ClusterKind)126, (Packets.Packet)packet)
		{
		}


	}
}
