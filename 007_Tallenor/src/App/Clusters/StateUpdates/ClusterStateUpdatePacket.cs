/*
 * Serializes a request that changes a group's state: the kind byte, group id, state and request
 * number are written in that order. Only the Role state adds anything more, the flag with three
 * zero bytes on each side.
 */
using Tallenor.Framework;
using Tallenor.Framework.ClusterMessages;
using Kinds;
using Buffers;
using States;
using System.Runtime.CompilerServices;

namespace App.Clusters.StateUpdates
{
	internal class ClusterStateUpdatePacket : ClusterRequest
	{
		/// <summary>
		/// Only sent when the state is Role; for other states it is kept but never written.
		/// </summary>
		private bool stateFlag;

		private ClusterState state;

		private uint requestId;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetStateFlag()
		{
			return this.stateFlag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetStateFlag(bool value)
		{
			this.stateFlag = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterState GetState()
		{
			return this.state;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetState(ClusterState value)
		{
			this.state = value;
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterStateUpdatePacket(QQClient client) : base(client, ClusterKind.StateUpdate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] ReceiveData()
		{
			PacketBuffer buffer = new PacketBuffer();
			buffer.WriteByte((byte)this.GetKind());
			buffer.WriteUInt32(this.ClusterId);
			buffer.WriteByte((byte)this.GetState());
			buffer.WriteUInt32(this.RequestId);
			// Other states end right after the request number: 1 kind byte, 4 id bytes, 1 state
			// byte and 4 request bytes, 10 in all.
			bool isRoleChange = this.GetState() == ClusterState.Role;
			if (isRoleChange)
			{
				buffer.WriteBytes(new byte[3]);
				buffer.WriteBoolean(this.GetStateFlag());
				buffer.WriteBytes(new byte[3]);
			}
			return buffer.ToArray();
		}
	}
}
