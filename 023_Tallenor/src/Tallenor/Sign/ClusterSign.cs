/*
 * Plain data records for Dapper mapping: ClusterSign holds one entry's sign and sent counters with
 * timestamps, and _history holds an Id with a Ver string; neither class has any behaviour of its
 * own.
 */
using System;
using Dapper;

namespace Tallenor.Sign
{
    public class ClusterSign
    {
        [Dapper.Key]
        public long Id { get; set; }
        public long ExternalId { get; set; }
        public long QQ { get; set; }
        public string Nick { get; set; }
        public long SignCount { get; set; }
        public long MonthSignCount { get; set; }
        public long Continue { get; set; }
        /// <summary>
        /// Nullable, unlike LastSentTime, so a row can exist with no sign time set.
        /// </summary>
        public DateTime? LastSignTime { get; set; }
        public long Extcredits { get; set; }
        public int Level { get; set; }
        public DateTime AddTime { get; set; }
        public DateTime LastSentTime { get; set; }
        public long SentCount { get; set; }
        public long MonthSentCount { get; set; }
    }

    public class _history
    {
        [Dapper.Key]
        public long Id { get; set; }
        public string Ver { get; set; }
    }
}
