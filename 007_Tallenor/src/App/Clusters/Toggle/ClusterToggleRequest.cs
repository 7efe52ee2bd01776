/*
 * Builds a kind-125 cluster request whose body is the kind byte, ClusterId, a fixed 0x20 byte and
 * a four-byte field chosen by the broadcast flag. Call SetBroadcast before ReceiveData for the
 * flag to take effect.
 */
using System.Security.Cryptography;



namespace App.Clusters.Toggle {
	internal class ClusterToggleRequest : Tallenor.Framework.ClusterMessages.ClusterRequest {


        /// <summary>转换为字节数组
        /// </summary>

        public override byte[] ReceiveData() {

			var writer = new Buffers.PacketBuffer();



			
			writer.WriteByte((byte)GetKind());

			writer.WriteUInt32(ClusterId);



			


			// The constant byte 0x20 always precedes the flag field; ClusterStatusRequest's fixed
			// bytes also start with 0x20.
			writer.WriteByte(0x20);



			// Both branches write four bytes, so the body length is the same either way: all bits
			// set when broadcasting, a zero uint otherwise.
			if (this.GetBroadcast()) {
				writer.WriteBytes(new byte[] {
					0xFF,
					0xFF,
					0xFF,
					0xFF
				});
			}
			else {
				writer.WriteUInt32(0u);
			}



			return writer.ToArray();
		}
		/// <summary>
		/// Defaults to false, so a request that is never configured sends the zero field.
		/// </summary>
		private bool broadcast;


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public bool GetBroadcast()
		{
			return this.broadcast;
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public void SetBroadcast(bool value)
		{
			this.broadcast = value;
		}



        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterToggleRequest(Tallenor.Framework.QQClient client) : base(client, (Kinds.ClusterKind)125)
		{
		}


    }
}
