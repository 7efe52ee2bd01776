/*
 * One row of the trade table, which Dapper maps to the columns by property name. The [Key] on Id
 * marks the column that Update uses and that Insert fills.
 */
using System;

namespace Tallenor.Pay
{
    using Dapper;

    public class Trade
    {
        public Trade()
        {

        }

        [Key]
        public long Id { get; set; }

        public string Type { get; set; }

        public DateTime TradeTime { get; set; }

        public string Info { get; set; }

        public string TradeNo { get; set; }

        public string UserName { get; set; }

        public string UserId { get; set; }

        public decimal Amount { get; set; }

        public string Status { get; set; }

        public string PutStatus { get; set; }
    }
}
