namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 增加对方为好友的事件参数
    /// </summary>
    public class AddMeFriendQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 加我为好友的人的QQ
        /// </summary>
        public uint QQ { get; set; }
    }
}
