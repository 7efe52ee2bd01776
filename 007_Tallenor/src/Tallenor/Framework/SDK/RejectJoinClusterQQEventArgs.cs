using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 拒绝入群事件参数
    /// </summary>
    public class RejectJoinClusterQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 拒绝入群申请的群
        /// </summary>
        public Cluster Cluster { get; set; }
        /// <summary>
        /// 执行拒绝入群申请的群管理
        /// </summary>
        public ClusterMember ClusterMemberAdmin { get; set; }
        /// <summary>
        /// 拒绝的原因
        /// </summary>
        public string Message { get; set; }
    }
}
