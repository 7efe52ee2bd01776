/*
 * Carries a withdrawn group message together with the time the withdrawal was recorded.
 */
using System;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 当主动撤回时的事件参数
    /// </summary>
    public class RecallEventArgs : QQEventArgs
    {
        /// <summary>
        /// 被撤回的群消息
        /// </summary>
        public ReceiveClusterIMQQEventArgs ClusterIM { get; set; }
        /// <summary>
        /// 撤回时间
        /// </summary>
        public DateTime Time { get; set; }

        public RecallEventArgs()
        {
            // Defaults to the local clock when the object is constructed; the public setter can
            // still replace it.
            Time = DateTime.Now;
        }
    }
}
