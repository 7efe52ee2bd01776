/*
 * Builds a kind-143 cluster request: the kind byte, ClusterId, then the slot and count values as
 * uints, in that order. SetSlot and SetCount should be called before ReceiveData; both default to
 * 0 and are written without range checks.
 */
using System.Security.Cryptography;





namespace App.Clusters.Info {
	internal class ClusterInfoRequest : Tallenor.Framework.ClusterMessages.ClusterRequest {



		/// <summary>转换为字节数组

        /// </summary>

		public override byte[] ReceiveData() {

			var writer = new Buffers.PacketBuffer();



			
			writer.WriteByte((byte)GetKind());

			writer.WriteUInt32(ClusterId);



			

			// Slot precedes count; reversing these two writes swaps their positions in the body.
			writer.WriteUInt32(GetSlot());


			writer.WriteUInt32(GetCount());


			return writer.ToArray();
		}
		/// <summary>
		/// The value written right after ClusterId; it is 0 if SetSlot is never called.
		/// </summary>
		private uint slot;


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public uint GetSlot()
		{
			return this.slot;
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public void SetSlot(uint value)
		{
			this.slot = value;
		}


		/// <summary>
		/// Written last in the body; it is 0 if SetCount is never called.
		/// </summary>
		private uint count;


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public uint GetCount()
		{
			return this.count;
		}


		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining), global::System.Runtime.CompilerServices.SpecialName]
		public void SetCount(uint value)
		{
			this.count = value;
		}
		

		/// <summary>
		/// The client and kind 143 go to the base ClusterRequest.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterInfoRequest(Tallenor.Framework.QQClient client) : base(client, (Kinds.ClusterKind)143)
		{
		}
		
	}
}
