/*
 * Builds a kind-126 cluster request naming one member and a time value: the kind byte, ClusterId,
 * three fixed bytes, then QQ and Time as uints. Both properties default to 0 and should be set
 * before ReceiveData runs.
 */
using System.Security.Cryptography;





namespace App.Clusters.Status {
	internal class ClusterStatusRequest : Tallenor.Framework.ClusterMessages.ClusterRequest {



		/// <summary>转换为字节数组

        /// </summary>

		public override byte[] ReceiveData() {

			var writer = new Buffers.PacketBuffer();



			
			writer.WriteByte((byte)GetKind());

			writer.WriteUInt32(ClusterId);



			

			// Three constant bytes sit between ClusterId and QQ; changing their count shifts every
			// later field.
			writer.WriteBytes(new byte[] {
				0x20,
				0,
				0x1
			});


			// The member's number is written after the fixed bytes and before Time.
			writer.WriteUInt32(QQ);

			// Written unchanged as a uint, with no range check; 0 is sent as is.
			writer.WriteUInt32(Time);


			return writer.ToArray();
		}
		private uint qq;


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


		private uint time;


		public uint Time
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this.time;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this.time = value;
			}
		}



        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterStatusRequest(Tallenor.Framework.QQClient client) : base(client, (Kinds.ClusterKind)126)
		{
		}


	}
}
