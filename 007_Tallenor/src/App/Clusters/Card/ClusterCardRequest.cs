/*
 * Builds a kind-142 cluster request that sets a member's card text. The body is the kind byte,
 * ClusterId, the member's QQ, three zero bytes, the card as UTF-8 written through WriteBlock, and
 * four fixed trailing bytes.
 */
using System.Security.Cryptography;

using System.Text;



namespace App.Clusters.Card {
	internal class ClusterCardRequest : Tallenor.Framework.ClusterMessages.ClusterRequest {


        /// <summary>转换为字节数组

        /// </summary>

        public override byte[] ReceiveData() {

			var writer = new Buffers.PacketBuffer();



			
			writer.WriteByte((byte)GetKind());

			writer.WriteUInt32(ClusterId);



			


			writer.WriteUInt32(QQ);


			// new byte[3] writes three zero bytes between QQ and the card.
			writer.WriteBytes(new byte[3]);



			// Encoding.UTF8.GetBytes throws ArgumentNullException when Card is null, so set Card
			// first. An empty string gives an empty array. Non-ASCII text grows: a three-character
			// name in Chinese script encodes to nine bytes.
			var bytes = Encoding.UTF8.GetBytes(Card);

			writer.WriteBlock(bytes);


			// Four fixed bytes close the body after the card text.
			writer.WriteBytes(new byte[] {
				0x2,
				0x0,
				0,
				0
			});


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


		private string card;


		public string Card
		{
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this.card;
			}
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this.card = value;
			}
		}



        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterCardRequest(Tallenor.Framework.QQClient client) : base(client, (Kinds.ClusterKind)142)
		{
		}


	}
}
