using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 登录状态变更时触发的事件参数
    /// </summary>
    public class LoginStatusChangedQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 当前登录状态
        /// </summary>
        public LoginStatus LoginStatus { get; set; }
        /// <summary>
        /// 其他参数，用于存储相关事件详情，如添加好友请求信息
        /// </summary>
        public string Other { get; set; }
    }
}
