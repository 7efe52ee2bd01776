using System;

namespace Tallenor.Qqunguanjia
{
    public class ClusterWarn
    {
        /// <summary>
        /// Row key; InsertWarning writes the id returned by Insert back into it.
        /// </summary>
        [Dapper.Key]
        public long Id { get; set; }

        /// <summary>
        /// Group the warning belongs to; QueryPage and DeleteById select by it.
        /// </summary>
        public long ExternalId { get; set; }

        /// <summary>
        /// 被警告的QQ
        /// </summary>
        public long QQ { get; set; }

        /// <summary>
        /// 警告理由
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 附带的评价，不影响自动禁言
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// 加入时间
        /// </summary>
        public DateTime AddTime { get; set; }
    }
}
