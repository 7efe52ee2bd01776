/*
 * Builds the byte request for a kind-59 group message from the cluster info, sequence and font
 * style set through the accessors. The body is assembled in its own buffer so its length can be
 * written into the outer buffer after the kind, the fixed values 1 and 0 and the cluster id, and
 * before the body bytes.
 */
using System;
using System.Runtime.CompilerServices;
using Tallenor.Framework;
using Tallenor.Framework.ClusterMessages;
using Tallenor.Framework.Entities;
using Kinds;
using Buffers;

namespace App.Net.ClusterDetails
{
	internal class ClusterDetailsPacket : ClusterRequest
	{
		private uint sequence;

		private ClusterIM clusterInfo;

		private FontStyle fontStyle;

		public uint GetSequence()
		{
			return this.sequence;
		}

		public void SetSequence(uint value)
		{
			this.sequence = value;
		}

		public ClusterIM GetClusterInfo()
		{
			return this.clusterInfo;
		}

		public void SetClusterInfo(ClusterIM value)
		{
			this.clusterInfo = value;
		}

		public FontStyle GetFontStyle()
		{
			return this.fontStyle;
		}

		public void SetFontStyle(FontStyle value)
		{
			this.fontStyle = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterDetailsPacket(QQClient client) : base(client, (ClusterKind)59)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)GetKind());
			buffer.WriteByte(1);
			buffer.WriteUInt32(0U);
			buffer.WriteUInt32(ClusterId);
			PacketBuffer body = new PacketBuffer();
			body.WriteBytes(new byte[]
			{
				0,
				1
			});
			// The cluster info must be set before this method runs, because a null value throws
			// here.
			body.WriteByte(GetClusterInfo().GetContentType());
			body.WriteByte(GetClusterInfo().Fragment);
			body.WriteBytes(new byte[]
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
			body.WriteTime(DateTime.Now);
			body.WriteUInt32(GetSequence());
			// A missing font style is replaced by a default one, which stays in the field and is
			// reused by later calls.
			if (GetFontStyle() == null)
			{
				SetFontStyle(new FontStyle());
			}
			GetFontStyle().Write(body);
			body.WriteBytes(GetClusterInfo().GetPayload());
			// The body length is cast to ushort, so a body longer than 65535 units would wrap.
			buffer.WriteUInt16((ushort)body.Position());
			buffer.WriteBytes(body.ToArray());
			return buffer.ToArray();
		}
	}
}
