namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 当QQ登陆状态改变时的事件参数
    /// </summary>
    public class QQClientStatusChangedQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 从0开始，每触发1次加1，用于检测是否异常
        /// </summary>
        public int Count { get; set; }
    }
}
