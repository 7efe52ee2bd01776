using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 当添加入群后的事件参数 *添加成功后的参数，没有群主QQ验证参数*
    /// </summary>
    public class AddedToClusterQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 加入的群
        /// </summary>
        public Cluster Cluster { get; set; }
        /// <summary>
        /// 加入人的群成员信息
        /// </summary>
        public ClusterMember ClusterMember { get; set; }
        /// <summary>
        /// 加入的群的管理员
        /// </summary>
        public ClusterMember ClusterMemberAdmin { get; set; }
    }
}
