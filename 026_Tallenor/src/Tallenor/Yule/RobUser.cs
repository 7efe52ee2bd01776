using System;
using Dapper;

namespace Tallenor.Yule
{
    /// <summary>
    /// 参与队列
    /// </summary>
    public class RobUser
    {
        /// <summary>
        /// 主键
        /// </summary>
        [Key]
        public long Id { get; set; }
        /// <summary>
        /// 外Id
        /// </summary>
        public long ExternalId { get; set; }
        /// <summary>
        /// QQ
        /// </summary>
        public long QQ { get; set; }
        /// <summary>
        /// Tili and Fengxian are stored values with no logic attached here.
        /// </summary>
        public long Tili { get; set; }
        public long Fengxian { get; set; }
        /// <summary>
        /// 锁定时间
        /// </summary>
        public DateTime LockTime { get; set; }
    }
}
