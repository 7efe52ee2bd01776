using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 当被邀请入群的事件参数
    /// </summary>
    public class AddedToClusterInviteQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 邀请人的群
        /// </summary>
        public Cluster Cluster { get; set; }
        /// <summary>
        /// 邀请人的群身份信息
        /// </summary>
        public ClusterMember ClusterMember { get; set; }
        /// <summary>
        /// 被邀请人所在群的管理员信息
        /// </summary>
        public ClusterMember ClusterMemberAdmin { get; set; }
    }
}
