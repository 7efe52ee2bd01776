/*
 * Maps one row of the Cards table that ClusterRepository caches and stores. ToString gives the
 * 【name_externalId】 label used in deletion reports.
 */
using System;
using Dapper;

namespace Tallenor.Card
{
    [Table("Cards")]
    public class ClusterTime
    {
        [Key]
        public long Id { get; set; }

        public long ExternalId { get; set; }


        public string ClusterName { get; set; }

        public DateTime EndTime { get; set; }

        public long AdminQQ { get; set; }

        public string Comments { get; set; }

        public override string ToString()
        {
            return string.Format("【{0}_{1}】", ClusterName, ExternalId);
        }
    }
}
