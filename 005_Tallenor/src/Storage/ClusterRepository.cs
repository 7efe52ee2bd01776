/*
 * Keeps every Cards row in a static in-memory list and keeps that list in step with the database
 * table. The static constructor creates the table if it is missing and loads all rows once, on
 * first use of the class. Reads are served from the list. Writes go to the database first and then
 * to the list. Every access holds syncLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;
using Tallenor.Framework.Utils;
using Tallenor.Card;
using Dapper;

namespace Tallenor.Storage
{
    class ClusterRepository : DbBase
    {
        internal static readonly object syncLock = new object();

        static string connStr = string.Format("data source={0}", Util.MapFile("FR/Tallenor.Card.dat"));
        static List<ClusterTime> ClusterList = null;

        ClusterRepository() : base(connStr) { }

        /// <summary>
        /// Runs once before any member is used. If table creation or loading throws here, the type
        /// cannot be used for the rest of the process.
        /// </summary>
        static ClusterRepository()
        {
            lock (syncLock)
            {
                using (var db = new ClusterRepository())
                {
                    if (!db.Conn.TableExists("Cards"))
                    {
                        db.Conn.Execute(@"
CREATE TABLE Cards
(
	[Id] Integer PRIMARY KEY AUTOINCREMENT NOT NULL,
	[ExternalId] bigint NOT NULL,
	[ClusterName] nvarchar(200) NULL,
	[EndTime] datetime NOT NULL,
	[AdminQQ] [bigint] NULL,
	[Comments] nvarchar(500) NULL
)");
                    }
                    ClusterList = db.Conn.GetAll<ClusterTime>().ToList();
                }
            }
        }

        /// <summary>
        /// Returns a copy of the cached list, taken under the lock.
        /// </summary>
        public static List<ClusterTime> GetClusters()
        {
            lock (syncLock)
            {
                // Copies the list so callers can enumerate it while other threads change the
                // cache. The ClusterTime objects themselves are still shared.
                return ClusterList.ToList();
            }
        }

        internal static ClusterTime FindByExternalId(long extId)
        {
            lock (syncLock)
            {
                // Returns null when nothing matches. Otherwise it returns the cached instance
                // itself, so editing the result changes the cache even before SaveCluster is
                // called.
                return ClusterList.FirstOrDefault(t => t.ExternalId == extId);
            }
        }


        internal static void SaveCluster(ClusterTime ct)
        {
            lock (syncLock)
            {
                using (var db = new ClusterRepository())
                {
                    // Id > 0 means the row is already stored. The update writes only to the
                    // database, so the cache shows the change only if ct is the instance held in
                    // the list.
                    if (ct.Id > 0)
                    {
                        db.Conn.Update(ct);
                    }
                    else
                    {
                        // Storing the generated key sends the next save of this object down the
                        // update path.
                        ct.Id = db.Conn.Insert(ct);
                        ClusterList.Add(ct);
                    }
                }
            }
        }

        /// <summary>
        /// A null argument deletes every row. Otherwise only rows with the given external ids are
        /// deleted. The report lists names from the cache, and the count is the number of rows the
        /// database reports deleted.
        /// </summary>
        internal static string DeleteCluster(IEnumerable<long> extIds = null)
        {
            StringBuilder sb = new StringBuilder("已删除群\r\n");
            int cnt = 0;
            lock (syncLock)
            {
                using (var db = new ClusterRepository())
                {
                    if (extIds == null)
                    {
                        ClusterList.ForEach(c => sb.AppendFormat("  {0}, {1:G}, {2}\r\n", c, c.EndTime, c.Comments));
                        cnt = db.Conn.Execute("delete from Cards");
                        ClusterList = new List<ClusterTime>();
                    }
                    else
                    {
                        ClusterList.Where(ct => extIds.Contains(ct.ExternalId)).ToList().ForEach(c => sb.AppendFormat("  {0}, {1:G}, {2}\r\n", c, c.EndTime, c.Comments));
                        // Dapper expands the enumerable bound to @ids into a parameter list for
                        // the in clause.
                        cnt = db.Conn.Execute("delete from Cards where ExternalId in @ids", new { ids = extIds });
                        ClusterList.RemoveAll(t => extIds.Contains(t.ExternalId));
                    }
                    sb.AppendFormat("共{0}个", cnt);
                    return sb.ToString();
                }
            }
        }
    }
}
