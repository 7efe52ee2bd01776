using System;
using System.Collections.Generic;

namespace Tallenor.Yule
{
    /// <summary>
    /// Holds the data for one round in a cluster.
    /// </summary>
    public class SangongSession
    {
        /// <summary>
        /// 集群
        /// </summary>
        public Tallenor.Framework.Entities.Cluster Cluster { get; set; }
        /// <summary>
        /// 玩家
        /// </summary>
        public List<Player> Player { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 下注总量
        /// </summary>
        public long Stakes { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public SangongSession()
        {
            this.Player = new List<Player>();
            // Uses local time at construction, so StartTime is when the session object was
            // created.
            this.StartTime = DateTime.Now;
        }
    }
}
