using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    ///  有群员退群事件的事件参数
    /// </summary>
    public class MemberExitClusterQQEventArgs : QQEventArgs
    {
        /// <summary>
        ///  退群的群
        /// </summary>
        public Cluster Cluster { get; set; }
        /// <summary>
        ///  退群人的群身份
        /// </summary>
        public ClusterMember ClusterMember { get; set; }
        /// <summary>
        ///  退群人所在群的管理员
        /// </summary>
        public ClusterMember ClusterMemberAdmin { get; set; }
    }
}
