namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 当有人想添加本账号为好友时触发的事件参数
    /// </summary>
    public class AddMeFriendNeedAuthQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 申请人的QQ
        /// </summary>
        public uint QQ { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string Nick { get; set; }
        /// <summary>
        /// 请求验证消息
        /// </summary>
        public string Message { get; set; }
    }
}
