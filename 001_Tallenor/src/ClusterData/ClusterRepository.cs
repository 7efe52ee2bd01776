/*
 * Keeps group configurations and warning records in a local SQLite file under the Data folder. The
 * static constructor runs once under StoreLock: on first run it creates the tables, seeds version
 * row 1 and two template configs and saves them, and otherwise it migrates older versions and then
 * loads the config list from the JSON in that row. GetConfig serves configs from the in-memory
 * list and may add and persist a new entry through SaveConfigs. The remaining methods each open a
 * fresh connection under StoreLock to insert, count, page, delete or update rows, or to run
 * caller-supplied SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;
using Tallenor.Qqunguanjia;
using Dapper;
using System.Text.RegularExpressions;


namespace ClusterData
{
    /// <summary>
    /// 保存服务上下文信息
    /// </summary>
    partial class ClusterRepository : DbBase
    {
        /// <summary>
        /// 上下文锁
        /// </summary>
        private static readonly Object syncRoot = new Object();
        /// <summary>
        /// Serializes every database access in this class, while syncRoot covers only list lookups
        /// in GetConfig; GetConfig takes syncRoot and then StoreLock through SaveConfigs, in that
        /// order.
        /// </summary>
        public static readonly Object StoreLock = new Object();
        /// <summary>
        /// SQLite version 3 file Cache.dat in the Data folder, with pooling of up to 100
        /// connections.
        /// </summary>
        private static String SERVICE_CONFIG_DB = String.Format("Data Source={0};Version=3;UseUTF16Encoding=True;datetimeformat=CurrentCulture;Pooling=true;Max Pool Size=100;", System.IO.Path.Combine(Util.MapPath("Data"), "Cache.dat"));
        /// <summary>
        /// In-memory config list, replaced as a whole by the static constructor and written back as
        /// JSON by SaveConfigs.
        /// </summary>
        public static List<ClusterConfig> ClusterConfigs = new List<ClusterConfig>();
        /// <summary>
        /// Row 1 of _history, holding the schema version and the JSON config; SaveConfigs updates
        /// it, so it must be loaded first.
        /// </summary>
        private static _history history;

        /// <summary>
        /// Each instance opens its own connection to the cache file and is disposed by the using
        /// blocks below.
        /// </summary>
        public ClusterRepository() : base(SERVICE_CONFIG_DB) { }

        static ClusterRepository()
        {
            lock (StoreLock)
            {
                using (var conn = new ClusterRepository())
                {
                    //检查表是否存在，如果不存在，说明是首次加载,则首次配置
                    if (!conn.Conn.TableExists("_history"))
                    {
                        // Seeding version 1.1.0 means later startups skip the migration branch.
                        conn.Conn.Execute(@"
                        create table [_history] ([id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT , [Ver] NVARCHAR(32) NOT NULL,[Config] ntext NOT NULL,[AddTime] datetime);
                        insert into [_history](Ver,Config) values('1.1.0','');
                        create table if not exists [ClusterWarn] ([Id] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, [ExternalId] INTEGER NOT NULL, [QQ] INTEGER NOT NULL, [Message] ntext, [Comments] ntext, [AddTime] datetime NOT NULL);
                        create table if not exists [cluster_member] ([GroupCode] INTEGER NOT NULL, [UIN] INTEGER NOT NULL, [Mute] INTEGER);");

                        // A freshly created AUTOINCREMENT table gives the inserted row id 1.
                        history = conn.Conn.Get<_history>(1);
                        ClusterConfigs = new List<ClusterConfig>();
                        // Entry 0 becomes the shared default for all groups once its Status is
                        // true, and entry 1 is the template cloned for new groups.
                        ClusterConfigs.AddRange(new ClusterConfig[] {
                            new ClusterConfig() { ExternalId =0, Status = false },
                            new ClusterConfig() { ExternalId =1, Status = false }
                        });


                        // Writes the templates into row 1, so the next startup takes the load
                        // path.
                        SaveConfigs();


                        return;
                    }





                    history = conn.Conn.Get<_history>(1);
                    // For example, a stored Ver of 1.0.5 is below 1.1.0 and triggers the
                    // migration.
                    if (new Version(history.Ver) < new Version("1.1.0"))
                    {
                        // Old rows are copied with their id as ExternalId and Status 0.
                        conn.Conn.Execute(@"
                        alter table [ClusterConfig] rename to [_ClusterConfig];
create Table if not exists [ClusterConfig](`ExternalId` INT NOT NULL,`Status` bit NOT NULL);
insert into ClusterConfig(ExternalId, Status)select id as ExternalId, 0 as Status from `_ClusterConfig`");

                        // A Config that is only a quoted word, such as "123", becomes
                        // {"ExternalId":123,"Status":true}.
                        history.Config = Regex.Replace(history.Config, "^\"(\\w+)\"$", "{\"ExternalId\":$1,\"Status\":true}");
                        history.Ver = "1.1.0";
                        conn.Conn.Update(history);
                    }

                    ClusterConfigs = JSON.Deserialize<List<ClusterConfig>>(history.Config);
                }
            }
        }

        internal static ClusterConfig GetConfig(uint ExternalId)
        {
            try
            {
                lock (syncRoot)
                {
                    // Ids below 10000 get a direct lookup with no default and no creation, so an
                    // unknown id yields null.
                    if (ExternalId < 10000)
                    {
                        return ClusterConfigs.FirstOrDefault(t => t.ExternalId == ExternalId);
                    }
                    var tmp = ClusterConfigs.FirstOrDefault(c => c.ExternalId == 0);
                    // While the default is enabled, every id of 10000 or more receives that same
                    // shared object.
                    if (tmp != null && tmp.Status)
                    {
                        //返回默认
                        return tmp;
                    }
                    tmp = ClusterConfigs.FirstOrDefault(c => c.ExternalId == ExternalId);
                    if (tmp == null)
                    {
                        // The clone lets later edits to the new group leave template 1 unchanged.
                        tmp = JSON.Clone(ClusterConfigs.FirstOrDefault(c => c.ExternalId == 1));
                        tmp.ExternalId = ExternalId;
                        ClusterConfigs.Add(tmp);

                        // Persisted at once so the new group survives a restart.
                        SaveConfigs();
                    }
                    return tmp;
                }

            }
            catch (Exception ex)
            {
                // Any exception is logged and the caller gets null.
                QQLog.Write("CacheService.GetConfig:{0},{1},{2}", ex.Message, ex.StackTrace, ExternalId);
            }
            return null;
        }

        internal static void SaveConfigs()
        {
            try
            {
                lock (StoreLock)
                {
                    using (var conn = new ClusterRepository())
                    {
                        // The whole list is rewritten into the single history row.
                        history.Config = JSON.Serialize(ClusterConfigs);

                        conn.Conn.Update(history);
                    }
                }
            }
            catch (Exception ex)
            {
                QQLog.Write("CacheService.Save:{0},{1}", ex.Message, ex.StackTrace);
            }
        }

        internal static void RemoveConfig(uint ExternalId)
        {
            // Only ids above 10000 are removed, so templates 0 and 1 remain; the change stays in
            // memory until the next SaveConfigs.
            if (ExternalId > 10000)
            {
                ClusterConfigs.RemoveAll(t => t.ExternalId == ExternalId);
            }
        }

        internal static void InsertWarning(ClusterWarn w)
        {
            try
            {
                lock (StoreLock)
                {
                    using (var conn = new ClusterRepository())
                    {
                        // Insert returns the generated key, which is copied back onto the record.
                        w.Id = conn.Conn.Insert(w);
                    }
                }
            }
            catch (Exception ex)
            {
                QQLog.Write("AddCheck:{0},{1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Counts the member's warnings in the group.
        /// </summary>
        internal static long QueryFirstLong(long ExternalId, long QQ)
        {
            lock (StoreLock)
            {
                using (var conn = new ClusterRepository())
                {
                    // With no matching warnings the count is 0.
                    return conn.Conn.Query<long>(string.Format(@"select count(*) from ClusterWarn where ExternalId = {0} and QQ={1};",
                        ExternalId, QQ)).FirstOrDefault();

                }
            }
        }

        internal static List<object> QueryPage(long ExternalId, int page, int size)
        {
            lock (StoreLock)
            {
                using (var conn = new ClusterRepository())
                {
                    // Groups warnings by QQ, most warned first, with their messages joined; page
                    // is 1-based, so page 2 with size 20 gives offset 20, limit 20.
                    return conn.Conn.Query<object>(string.Format(@"select QQ,count(QQ) as 'Count',group_concat(Message) as Message from ClusterWarn where ExternalId = {0} group by QQ order by count(QQ) desc limit {1},{2}",
                        ExternalId, (--page * size), size)).ToList();

                }
            }
        }
        internal static int DeleteById(long ExternalId)
        {
            lock (StoreLock)
            {
                using (var conn = new ClusterRepository())
                {
                    // Returns the number of warning rows deleted for the group.
                    return conn.Conn.Execute(string.Format(@"delete from ClusterWarn where ExternalId = {0}" ,
                        ExternalId));

                }
            }
        }

        internal static int UpdateMemberIds(long ExternalId, List<long> qq)
        {
            lock (StoreLock)
            {
                using (var conn = new ClusterRepository())
                {
                    // Sets Mute to the Unix seconds of the first day of next month, with Dapper
                    // expanding @ids into the IN list; the return value is the number of rows
                    // changed.
                    return conn.Conn.Execute(string.Format(@"update cluster_member set `Mute` = strftime('%s', date('now','start of month','+1 month')) where GroupCode = {0} and UIN in @ids",
                        ExternalId), new { ids = qq });

                }
            }
        }

        internal static List<object> QueryRaw(string sql)
        {
            lock (StoreLock)
            {
                using (var conn = new ClusterRepository())
                {
                    // Runs the given SQL as is, returning dynamic rows.
                    return conn.Conn.Query(sql).ToList();

                }
            }
        }
        internal static int ExecuteRaw(string sql)
        {
            lock (StoreLock)
            {
                using (var conn = new ClusterRepository())
                {
                    // Returns the affected row count reported for the given statement.
                    return conn.Conn.Execute(sql);

                }
            }
        }
    }
}
