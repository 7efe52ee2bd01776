/*
 * Builds the body of a kind-122 cluster request: the kind as one byte followed by ClusterId as a
 * uint, returned as the writer's byte array.
 */
using System.Security.Cryptography;



namespace App.Clusters.Leave {
	internal class ClusterLeaveRequest : Tallenor.Framework.ClusterMessages.ClusterRequest {


        /// <summary>转换为字节数组
        /// </summary>

        public override byte[] ReceiveData() {

			var writer = new Buffers.PacketBuffer();



			
			// The kind is cast to byte, so only its low eight bits are written.
			writer.WriteByte((byte)GetKind());

			writer.WriteUInt32(ClusterId);


			return writer.ToArray();
		}


		private uint targetId;


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public uint GetTargetId()
		{
			return this.targetId;
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public void SetTargetId(uint value)
		{
			this.targetId = value;
		}
		


		/// <summary>
		/// The client and kind 122 go to the base ClusterRequest.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterLeaveRequest(Tallenor.Framework.QQClient client) : base(client, (Kinds.ClusterKind)122)
		{
		}

	}
}
