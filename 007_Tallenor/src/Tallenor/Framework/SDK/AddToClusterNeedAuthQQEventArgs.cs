using Tallenor.Framework.Entities;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 进群是否需要验证的参数
    /// </summary>
    public class AddToClusterNeedAuthQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 需要验证的群
        /// </summary>
        public Cluster Cluster { get; set; }
        /// <summary>
        /// 进群人的QQ
        /// </summary>
        public uint QQ { get; set; }
        /// <summary>
        /// 入群验证信息
        /// </summary>
        public string Message { get; set; }
    }
}
