using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 当好友状态变更时的事件参数
    /// </summary>
    public class StatusChangedQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 状态变更的好友
        /// </summary>
        public Friend friend { get; set; }
    }
}
