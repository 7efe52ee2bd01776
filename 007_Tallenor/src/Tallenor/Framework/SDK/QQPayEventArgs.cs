namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 扫QQ二维码打赏时触发的事件参数
    /// </summary>
    public class QQPayEventArgs : QQEventArgs
    {
        /// <summary>
        /// 支付QQ
        /// </summary>
        public uint QQ { get; set; }
        /// <summary>
        /// 打赏金额
        /// </summary>
        public decimal Fee { get; set; }
        /// <summary>
        /// 打赏内容
        /// </summary>
        public string Intro { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string Id { get; set; }
    }
}
