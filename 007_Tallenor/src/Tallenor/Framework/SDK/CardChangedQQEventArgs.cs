using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 群名片被修改的事件参数
    /// </summary>
    public class CardChangedQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 群名片被修改的群
        /// </summary>
        public Cluster Cluster { get; set; }
        /// <summary>
        /// 群昵称被修改的群成员信息
        /// </summary>
        public ClusterMember ClusterMember { get; set; }
        /// <summary>
        /// 修改的目标用户是否是机器人自己，如果不是则不需要立即获取这个群成员信息
        /// </summary>
        public bool IsRobot { get; set; }
    }
}
