/*
 * Builds the outgoing group message request: the kind byte and group id, then one inner block.
 * That block holds two content bytes, a fixed header, the send time, the sequence number, the font
 * style and the message payload. A message must be set before ReceiveData is called, because its
 * content type, its Fragment byte and its payload are read without a null check.
 */
using System;
using Tallenor.Framework.ClusterMessages;
using Buffers;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
namespace ClusterInfoReply
{
	internal class ClusterInfoPacket : Tallenor.Framework.ClusterMessages.ClusterRequest
	{
		private uint sequence;

		private Tallenor.Framework.Entities.ClusterIM message;

		private Tallenor.Framework.Entities.FontStyle fontStyle;

		public uint GetSequence()
		{
			return this.sequence;
		}

		public void SetSequence(uint value)
		{
			this.sequence = value;
		}

		public Tallenor.Framework.Entities.ClusterIM GetMessage()
		{
			return this.message;
		}

		public void SetMessage(Tallenor.Framework.Entities.ClusterIM value)
		{
			this.message = value;
		}

		public Tallenor.Framework.Entities.FontStyle GetFontStyle()
		{
			return this.fontStyle;
		}

		public void SetFontStyle(Tallenor.Framework.Entities.FontStyle value)
		{
			this.fontStyle = value;
		}

		public ClusterInfoPacket(Tallenor.Framework.QQClient client) : base(client, (Kinds.ClusterKind)42)
		{
		}

		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)this.GetKind());
			buffer.WriteUInt32(this.ClusterId);
			PacketBuffer inner = new PacketBuffer();
			inner.WriteBytes(new byte[]
			{
				0,
				1
			});
			inner.WriteByte(this.GetMessage().GetContentType());
			inner.WriteByte(this.GetMessage().Fragment);
			inner.WriteBytes(new byte[]
			{
				0,
				0,
				0,
				0,
				0,
				0,
				77,
				83,
				71,
				0,
				0,
				0,
				0,
				0
			});
			// The time is taken from the local clock when the packet is serialised, not when the
			// message was set.
			inner.WriteTime(DateTime.Now);
			inner.WriteUInt32(this.GetSequence());
			if (this.GetFontStyle() == null)
			{
				// A missing font style is replaced by a default one and stored on the instance, so
				// later calls reuse that same object.
				this.SetFontStyle(new Tallenor.Framework.Entities.FontStyle());
			}
			this.GetFontStyle().Write(inner);
			inner.WriteBytes(this.GetMessage().GetPayload());
			// The finished inner block is added through WriteBlock, not through the WriteBytes
			// call used for the raw byte arrays.
			buffer.WriteBlock(inner.ToArray());
			return buffer.ToArray();
		}
	}
}
