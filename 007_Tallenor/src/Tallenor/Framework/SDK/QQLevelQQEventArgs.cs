namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 账号的Lv等级
    /// </summary>
    public class QQLevelQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 等级
        /// </summary>
        public string Level { get; set; }
        /// <summary>
        /// 活跃天数
        /// </summary>
        public string ActiveDays { get; set; }
        /// <summary>
        /// 升级剩余天数
        /// </summary>
        public string UpgradeDays { get; set; }
        /// <summary>
        /// 是否为贵族账号（VIP账号）
        /// </summary>
        public string VIP { get; set; }
    }
}
