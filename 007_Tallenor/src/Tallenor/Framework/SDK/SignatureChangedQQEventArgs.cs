using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 个性签名变更时的事件参数
    /// </summary>
    public class SignatureChangedQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 个性签名变更的好友
        /// </summary>
        public Friend friend { get; set; }
    }
}
