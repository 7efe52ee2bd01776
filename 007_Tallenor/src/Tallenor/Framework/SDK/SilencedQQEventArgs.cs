using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 当被禁言的事件参数
    /// </summary>
    public class SilencedQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 被禁言的群
        /// </summary>
        public Cluster Cluster { get; set; }
        /// <summary>
        /// 被禁言人的QQ号
        /// </summary>
        public uint QQ { get; set; }
        /// <summary>
        /// 禁言时间
        /// </summary>
        public uint Time { get; set; }
        /// <summary>
        /// 被禁言人的群身份信息
        /// </summary>
        public ClusterMember ClusterMember { get; set; }
        /// <summary>
        /// 禁言人的群身份信息
        /// </summary>
        public ClusterMember ClusterMemberAdmin { get; set; }
    }
}
