using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 当被群签到的事件参数
    /// </summary>
    public class SignQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 签到人所在的群
        /// </summary>
        public Cluster Cluster { get; set; }
        /// <summary>
        /// 签到信息
        /// </summary>
        public string Message { get; set; }
    }
}
