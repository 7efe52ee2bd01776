/*
 * Describes an outgoing cluster request. It always goes out with command code
 * CommandId.CommandCode.Cluster and records a ClusterKind along with a ClusterId.
 */
using Kinds;
using Protocol;

namespace Tallenor.Framework.ClusterMessages
{
	internal class ClusterRequest : PendingRequest
	{
		private ClusterKind kind;

		/// <summary>
		/// ClusterId stays 0 until a caller assigns it, because no constructor sets it.
		/// </summary>
		public uint ClusterId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), System.Runtime.CompilerServices.SpecialName]
		public ClusterKind GetKind()
		{
			return this.kind;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining), System.Runtime.CompilerServices.SpecialName]
		public void SetKind(ClusterKind value)
		{
			this.kind = value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ClusterRequest(QQClient client, ClusterKind kind) : base(client, CommandId.CommandCode.Cluster)
		{
			this.SetKind(kind);
		}
	}
}
