using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 当群管理变更时的事件参数
    /// </summary>
    public class ClusterAdminChangedQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 群管理变更的群
        /// </summary>
        public Cluster Cluster { get; set; }
        /// <summary>
        /// 群管理变更的群成员信息
        /// </summary>
        public ClusterMember ClusterMember { get; set; }
    }
}
