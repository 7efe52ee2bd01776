/*
 * Keeps payment trades in a SQLite database file under the "db" folder and creates the trade table
 * the first time the class is used. Every method takes SyncLock, opens a fresh repository
 * connection, runs one Dapper query or command and disposes the connection, so calls in this
 * process run one at a time. QueryPage pages through any type whose class name is also its table
 * name, while the other methods work only on the trade table. GetAllTrades and DeleteTrades work
 * as a pair: the status DeleteTrades writes removes those rows from GetAllTrades results.
 */
namespace Persistence
{
    using System;
    using Dapper;
    using System.Linq;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Tallenor.Framework.Utils;
    using Tallenor.Pay;

    class TradeRepository : DbBase
    {
        /// <summary>
        /// Serializes every database call in this class, table creation included; it is internal,
        /// so other code in the assembly can take the same lock.
        /// </summary>
        internal static readonly object SyncLock = new object();
        /// <summary>
        /// Static field initializers run before the static constructor body, so the path is already
        /// set when the table check below connects.
        /// </summary>
        static string ConnString = string.Format("Data Source={0};Version=3;", System.IO.Path.Combine(Util.MapPath("db"), "Pay.db"));

        TradeRepository() : base(ConnString) { }

        static TradeRepository()
        {
            lock (SyncLock)
            {
                using (var db = new TradeRepository())
                {
                    // Only creates the table when it is missing, so existing data survives
                    // restarts.
                    if (!db.Conn.TableExists("trade"))
                    {
                        db.Conn.Execute(@"CREATE TABLE trade (
  Id integer NOT NULL PRIMARY KEY AUTOINCREMENT,
  Type nvarchar(255) NOT NULL,
  TradeTime datetime NOT NULL,
  Info nvarchar(255) NOT NULL,
  TradeNo nvarchar(255) NOT NULL,
  UserName nvarchar(255) NOT NULL,
  UserId nvarchar(255) NOT NULL,
  Amount decimal(18,2) NOT NULL,
  Status nvarchar(255) NOT NULL,
  PutStatus nvarchar(255) NOT NULL
)");
                    }
                }
            }
        }

        /// <summary>
        /// The caller passes a negative total to have it counted, or a value it already has to skip
        /// the COUNT query on later pages. Example: page 3 with pageSize 10 becomes page 2, giving
        /// LIMIT 10 OFFSET 20.
        /// </summary>
        public static List<T> QueryPage<T>(ref long total, string where = null, int page = 1, int pageSize = 10, string orderBy = "Id", string order = "DESC") {
            // Any value other than "ASC", in any case, becomes "DESC", so null gives "DESC" and
            // "asc" gives "ASC".
            order = string.Equals(order, "ASC", StringComparison.OrdinalIgnoreCase) ? "ASC" : "DESC";
            // orderBy is formatted straight into the SQL, so only a single identifier is kept;
            // "Name DESC" fails the pattern and falls back to Id.
            if (string.IsNullOrEmpty(orderBy) || !Regex.IsMatch(orderBy, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                orderBy = "Id";
            }

            lock (SyncLock)
            {
                using (var db = new TradeRepository())
                {
                    if (string.IsNullOrWhiteSpace(where))
                    {
                        if (total < 0)
                        {
                            total = db.Conn.Query<long>(string.Format("SELECT COUNT(1) FROM {0} ", typeof(T).Name)).FirstOrDefault();
                        }
                        page = page - 1;

                        return db.Conn.Query<T>(
                            string.Format("SELECT * FROM {4} ORDER BY {0} {1} LIMIT {3} OFFSET {2}", orderBy, order, page * pageSize, pageSize, typeof(T).Name)).ToList();
                    }

                    if (total < 0)
                    {
                        total = db.Conn.Query<long>(string.Format("SELECT COUNT(1) FROM {0} WHERE {1} ", typeof(T).Name, where)).FirstOrDefault();
                    }

                    page = page - 1;

                    return db.Conn.Query<T>(
                        string.Format("SELECT * FROM {0} WHERE {1} ORDER BY {2} {3} LIMIT {5} OFFSET {4}", typeof(T).Name, where, orderBy, order, page * pageSize, pageSize)).ToList();
                }
            }
        }

        /// <summary>
        /// Rounds up and returns 1 for an empty result. Example: total 25 with pageSize 10 gives
        /// ceil(2.5) = 3.
        /// </summary>
        public static long GetPageCount(long total, long pageSize = 10)
        {
            return total > 0 ? (int)Math.Ceiling(total * 1.0 / pageSize) : 1;
        }


        public static Trade FindTrade(string tradeNo)
        {
            lock (SyncLock)
            {
                using (var db = new TradeRepository())
                {
                    // Returns the first matching row, or null when no trade has that number.
                    return db.Conn.Query<Trade>(
                        "SELECT * FROM trade WHERE TradeNo = @TradeNo LIMIT 0, 1", new { TradeNo = tradeNo }).FirstOrDefault();
                }
            }
        }

        public static void SaveTrade(Trade trade)
        {
            lock (SyncLock)
            {
                using (var db = new TradeRepository())
                {
                    // An Id above zero marks a row that is already stored.
                    if (trade.Id > 0)
                    {
                        db.Conn.Update(trade);
                    }
                    else
                    {
                        // Writes the new key back, so saving the same object again updates the row
                        // instead of inserting a second one.
                        trade.Id = db.Conn.Insert(trade);
                    }
                }
            }
        }

        public static List<Trade> GetAllTrades()
        {
            lock (SyncLock)
            {
                using (var db = new TradeRepository())
                {
                    return db.Conn.Query<Trade>(
                        "SELECT * FROM trade WHERE PutStatus = '未入账'").ToList();
                }
            }
        }

        internal static long DeleteTrades(List<long> ids)
        {
            lock (SyncLock)
            {
                using (var db = new TradeRepository())
                {
                    // Returns the number of rows changed. Dapper expands the list into the IN
                    // clause.
                    return db.Conn.Execute(
                        "UPDATE trade SET PutStatus = '已入账' WHERE Id in @Ids", new { Ids = ids });
                }
            }
        }
    }
}
