using System;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 插件到期时触发的事件参数
    /// </summary>
    public class LicenceQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 插件使用到期时间
        /// </summary>
        public DateTime ExpTime { get; set; }
    }
}
