/*
 * A row keyed by Id for Dapper, pairing two QQ numbers with a time.
 */
using System;
using Dapper;

namespace Tallenor.Yule
{
    /// <summary>
    /// 日志
    /// </summary>
    public class RobLog
    {
        [Key]
        public long Id { get; set; }
        public long QQ1 { get; set; }
        public long QQ2 { get; set; }
        public DateTime Time { get; set; }
    }
}
