/*
 * Reads a cluster reply payload into a status code and then, depending on that status, either a
 * ClusterId or an error Message.
 */
using Kinds;
using ClientPackets;
using Results;

namespace Tallenor.Framework.ClusterResponses
{
	internal class ClusterResponse : ClusterPacket
	{
		private ResultCode status;

		public uint ClusterId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), System.Runtime.CompilerServices.SpecialName]
		public ResultCode GetStatus()
		{
			return this.status;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), System.Runtime.CompilerServices.SpecialName]
		public void SetStatus(ResultCode value)
		{
			this.status = value;
		}

		public string Message
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterResponse(ClusterPacket packet) : base(ClusterKind.Response, packet)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			// The buffer reads the payload in order, so the sequence of reads here has to follow
			// the layout of the payload.
			Buffers.PacketBuffer buffer = new Buffers.PacketBuffer(this.Payload());
			// The first value is read and thrown away so that the next read lands on the status.
			buffer.ReadByte();
			this.SetStatus((ResultCode)buffer.ReadByte());
			// When the status is Success, only ClusterId is filled and Message stays null. For
			// any other status, Message is decoded as UTF-8 and ClusterId stays 0.
			if (this.GetStatus() == ResultCode.Success)
			{
				this.ClusterId = buffer.ReadUInt32();
				return;
			}
			this.Message = System.Text.Encoding.UTF8.GetString(buffer.ReadBlock());
		}
	}
}
