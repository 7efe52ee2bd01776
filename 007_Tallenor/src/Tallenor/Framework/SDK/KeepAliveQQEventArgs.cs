using System;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 保持在线时触发的事件参数
    /// </summary>
    public class KeepAliveQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 心跳包计数器
        /// </summary>
        public uint AliveCount { get; set; }
        /// <summary>
        /// 当前账号状态
        /// </summary>
        public QQStatus QQStatus { get; set; }
        /// <summary>
        /// 服务器时间
        /// </summary>
        public DateTime ServerTime { get; set; }
    }
}
