/*
 * Serializes a group message, or an answer to a join request or an invitation. ReceiveData writes
 * the kind byte, the group id and the message kind, then a body chosen by that kind. A text
 * message carries the payload, the UTF-8 text and a fixed trailer. Approvals carry the request
 * number and the payload, and denials also carry a reason taken from Message.
 */
using Tallenor.Framework;
using Tallenor.Framework.ClusterMessages;
using Kinds;
using MessageKinds;
using Buffers;
using System.Runtime.CompilerServices;
using System.Text;

namespace App.Clusters.Messages
{
	internal class ClusterMessagePacket : ClusterRequest
	{
		private ClusterMessageKind messageKind;

		/// <summary>
		/// Every handled kind writes this with WriteBlock, so it must be set before ReceiveData
		/// runs.
		/// </summary>
		private byte[] payload;

		private uint requestId;

		private string message;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterMessageKind GetMessageKind()
		{
			return this.messageKind;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMessageKind(ClusterMessageKind value)
		{
			this.messageKind = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] GetPayload()
		{
			return this.payload;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPayload(byte[] value)
		{
			this.payload = value;
		}

		public uint RequestId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.requestId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.requestId = value;
			}
		}

		public string Message
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.message;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.message = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterMessagePacket(QQClient client) : base(client, ClusterKind.Message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] ReceiveData()
		{
			// A null Message is replaced with an empty string, so the UTF-8 encoding below never
			// gets null. This also changes the property itself.
			bool noMessage = this.Message == null;
			if (noMessage)
			{
				this.Message = string.Empty;
			}
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)this.GetKind());
			buffer.WriteUInt32(this.ClusterId);
			buffer.WriteByte((byte)this.GetMessageKind());
			ClusterMessageKind kind = this.GetMessageKind();
			// Any other kind gets no body after these six bytes.
			switch (kind)
			{
			case ClusterMessageKind.Text:
				buffer.WriteBlock(this.GetPayload());
				buffer.WriteBytes(new byte[3]);
				byte[] bytes = Encoding.UTF8.GetBytes(this.Message);
				buffer.WriteBlock(bytes);
				buffer.WriteBytes(new byte[]
				{
					1,
					0,
					1,
					0,
					4,
					0,
					107,
					0,
					0
				});
				break;
			case ClusterMessageKind.Approve:
			case ClusterMessageKind.ApproveInvitation:
				buffer.WriteUInt32(this.RequestId);
				buffer.WriteByte(0);
				buffer.WriteBlock(this.GetPayload());
				break;
			case ClusterMessageKind.Deny:
			case ClusterMessageKind.DenyInvitation:
				buffer.WriteUInt32(this.RequestId);
				byte[] reason = Encoding.UTF8.GetBytes(this.Message);
				// The reason's byte count is written as one byte, so a longer UTF-8 reason is cut
				// to at most 255 bytes at a character boundary.
				if (reason.Length > 255)
				{
					int cut = 255;
					while (cut > 0 && (reason[cut] & 0xC0) == 0x80)
					{
						cut--;
					}
					System.Array.Resize(ref reason, cut);
				}
				buffer.WriteByte((byte)reason.Length);
				buffer.WriteBytes(reason);
				buffer.WriteBlock(this.GetPayload());
				break;
			}
			return buffer.ToArray();
		}
	}
}
