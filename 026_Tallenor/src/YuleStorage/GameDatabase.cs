/*
 * Keeps game data in a local SQLite file: a table of JSON configs keyed by name, a per-player
 * table with two bounded stats and a lock time, and an idiom table that is read here but never
 * created. The static constructor prepares the tables, then loads or seeds each of twelve config
 * types into AllConfigs. Every public method takes the shared syncRoot lock and opens a
 * short-lived connection that is disposed before it returns, so database work runs one call at a
 * time. Idiom sessions and player objects come from callers and are updated in place.
 */
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Yule;
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace YuleStorage
{
    class GameDatabase : DbBase
    {
        /// <summary>
        /// This is private, so only this class opens connections; each instance wraps one
        /// connection built from connectionString and is disposed by the using blocks.
        /// </summary>
        GameDatabase() : base(connectionString) { }

        /// <summary>
        /// This runs once before first use. C# runs the static field initializers, including those
        /// declared below, before this body, so syncRoot, connectionString and AllConfigs are ready
        /// here.
        /// </summary>
        static GameDatabase()
        {
            // game_robuser's columns are snake_case (external_id); RobUser's properties are not.
            SqlMapper.SetTypeMap(typeof(RobUser), new CustomPropertyTypeMap(typeof(RobUser), (t, col) => t.GetProperties().FirstOrDefault(p => string.Equals(p.Name, col.Replace("_", ""), StringComparison.OrdinalIgnoreCase))));
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    if (!conn.Conn.TableExists(@"game_config"))
                    {
                        conn.Conn.Execute(@"create table if not exists game_config(name text,data text)");
                    }
                    if (!conn.Conn.TableExists(@"game_robuser"))
                    {
                        conn.Conn.Execute(@"create table if not exists game_robuser(id integer PRIMARY KEY AUTOINCREMENT,external_id integer,qq integer,fengxian integer,tili integer,locktime datetime)");
                    }
                }
            }
            // This fills AllConfigs in a fixed order, one entry per type. Each load inserts a
            // default row if one is missing, so afterwards every listed config has a row that
            // SaveConfig can update.
            AllConfigs.Add(LoadConfig<XiaohuaConfig>());
            AllConfigs.Add(LoadConfig<YizhandaodiConfig>());
            AllConfigs.Add(LoadConfig<ChouqianConfig>());
            AllConfigs.Add(LoadConfig<BullsCowsConfig>());
            AllConfigs.Add(LoadConfig<CaiquanConfig>());
            AllConfigs.Add(LoadConfig<SangongConfig>());
            AllConfigs.Add(LoadConfig<ToubaoConfig>());
            AllConfigs.Add(LoadConfig<RobConfig>());
            AllConfigs.Add(LoadConfig<ChengyujielongConfig>());
            AllConfigs.Add(LoadConfig<PlayConfig>());
            AllConfigs.Add(LoadConfig<RandFileConfig>());
            AllConfigs.Add(LoadConfig<RedConfig>());
        }
        internal static readonly object syncRoot = new object();
        /// <summary>
        /// This returns the config stored under a fresh TConfig's Name. When that row is missing or
        /// blank, it writes the fresh instance's JSON as the row and returns the instance itself.
        /// </summary>
        static TConfig LoadConfig<TConfig>() where TConfig : BaseConfig, new()
        {
            lock (syncRoot)
            {
                using (var config = new GameDatabase())
                {
                    var cfg = new TConfig();
                    var cfg_data = config.Conn.Query<String>(@"select data from game_config where name=@name limit 1", new { name = cfg.Name }).FirstOrDefault();
                    if (!String.IsNullOrWhiteSpace(cfg_data))
                    {
                        return PluginConfig.Init<TConfig>(cfg_data);
                    }
                    else
                    {
                        cfg_data = Tallenor.Framework.Utils.JSON.Serialize(cfg);
                        config.Conn.Execute(@"insert into game_config(name, data) VALUES(@name, @data)", new { name = cfg.Name, data = cfg_data });
                        return cfg;
                    }
                }
            }
        }
        // The first commit holds only a placeholder password and System.Data.SQLite has no encryption here (sqlite3_key
        // is missing, so any Password= fails to open): the game store is a plain file.
        private static string connectionString = String.Format(@"Data Source=""{0}"";Pooling=true;Max Pool Size=10", Tallenor.Framework.Utils.Util.MapFile(@"Data/yule.db"));
        public static List<BaseConfig> AllConfigs = new List<BaseConfig>();
        /// <summary>
        /// This only updates a row whose name matches; when no row has that name, nothing is
        /// stored.
        /// </summary>
        public static void SaveConfig(BaseConfig a)
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    var data = Tallenor.Framework.Utils.JSON.Serialize(a);
                    conn.Conn.Execute(@"update game_config set data=@data where name=@name", new { data = data, name = a.Name });
                }
            }
        }
        /// <summary>
        /// This returns the raw JSON stored under exactly that name, or null when there is no such
        /// row.
        /// </summary>
        public static string GetSerializedConfig(String a)
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    return conn.Conn.Query<String>(@"select data from game_config where name=@name order by name=null desc;", new { name = a }).FirstOrDefault();
                }
            }
        }
        /// <summary>
        /// a is a SQL LIKE pattern and b is written into the query text as the row limit, so b = 3
        /// returns up to three data values in random order and b = 0 returns an empty list.
        /// </summary>
        public static List<String> QueryNameList(String a, Int32 b)
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    return conn.Conn.Query<String>(String.Format(@"select data from game_config where name like @name order by random() limit {0}", b), new { name = a }).ToList();
                }
            }
        }
        /// <summary>
        /// This uses the same LIKE match as QueryNameList but returns one random data value as an
        /// object, or null when nothing matches.
        /// </summary>
        public static Object QueryFirstObject(String a)
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    return conn.Conn.Query<Object>(@"select data from game_config where name like @name order by random() limit 1", new { name = a }).FirstOrDefault();
                }
            }
        }
        /// <summary>
        /// This looks up idiom a by exact name; if it is absent, the session is left unchanged.
        /// Otherwise it becomes the current idiom and joins History, and Next becomes an unused
        /// idiom that links to it, or null.
        /// </summary>
        public static void AdvanceIdiomChain(String a, ChengyujielongSession b)
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    var curr = conn.Conn.Query<Chengyu>(@"select * from idiom where name=@name", new { name = a }).FirstOrDefault();
                    if (curr != null)
                    {
                        b.History.Add(curr.Name);
                        b.Chengyu = curr;
                        // With Sort "text", the next idiom must start with the current one's last
                        // character; any other Sort requires it to end with the current one's
                        // first character. For ABCD, the patterns are "D%" and "%A".
                        if (b.Sort == "text")
                        {
                            // Dapper expands the History list into the in clause, which excludes
                            // every idiom already played, including the one just added.
                            b.Next = conn.Conn.Query<Chengyu>(@"select * from idiom where name like @name and name not in @curr order by name=null desc;", new { name = curr.Name[curr.Name.Length - 1] + "%", curr = b.History }).FirstOrDefault();
                        }
                        else
                        {
                            b.Next = conn.Conn.Query<Chengyu>(@"select * from idiom where name like @name and name not in @curr order by name=null desc;", new { name = "%" + curr.Name[0], curr = b.History }).FirstOrDefault();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This picks random start idioms until one has a follow-up under the same Sort rule. It
        /// then records only the start in History, and this Next is not checked against History.
        /// </summary>
        public static void StartIdiomChain(ChengyujielongSession a)
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    do
                    {
                        a.Chengyu = conn.Conn.Query<Chengyu>(@"select * from idiom order by random() limit 1;").FirstOrDefault();
                        if (a.Sort == "text")
                        {
                            a.Next = conn.Conn.Query<Chengyu>(@"select * from idiom where name like @name order by name=null desc;", new { name = a.Chengyu.Name[a.Chengyu.Name.Length - 1] + "%" }).FirstOrDefault();
                        }
                        else
                        {
                            a.Next = conn.Conn.Query<Chengyu>(@"select * from idiom where name like @name order by name=null desc;", new { name = "%" + a.Chengyu.Name[0] }).FirstOrDefault();
                        }
                    } while (a.Chengyu == null || a.Next == null);
                    a.History.Add(a.Chengyu.Name);
                }
            }
        }
        /// <summary>
        /// This finds the row for this external_id and qq pair. If none exists, it inserts one with
        /// Fengxian 0, Tili 100 and a LockTime in 2010, which is in the past, so GetActiveUsers
        /// skips it.
        /// </summary>
        public static RobUser GetOrCreateUser(Int64 a, Int64 b)
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    var rob = conn.Conn.Query<RobUser>(@"select * from game_robuser where external_id=@external_id and qq=@qq order by id=null desc limit 1", new { external_id = a, qq = b }).FirstOrDefault();
                    if (rob == null)
                    {
                        rob = new RobUser
                        {
                            ExternalId = a,
                            QQ = b,
                            Fengxian = 0,
                            Tili = 100,
                            LockTime = new DateTime(2010, 01, 01)
                        };
                        rob.Id = Insert(conn, rob);
                    }
                    return rob;
                }
            }
        }
        /// <summary>
        /// With a positive Id, Fengxian and Tili are clamped to 0..100 on the caller's object
        /// before the update, so Tili 130 is stored as 100 and Fengxian -5 as 0. Otherwise the
        /// values are inserted unclamped and Id is set from the new row.
        /// </summary>
        public static void SaveUser(RobUser a)
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    if (a.Id > 0)
                    {
                        if (a.Fengxian < 0)
                        {
                            a.Fengxian = 0;
                        }
                        else if (a.Fengxian > 100)
                        {
                            a.Fengxian = 100;
                        }
                        if (a.Tili < 0)
                        {
                            a.Tili = 0;
                        }
                        else if (a.Tili > 100)
                        {
                            a.Tili = 100;
                        }
                        conn.Conn.Execute(@"update game_robuser set external_id=@ExternalId,qq=@QQ,fengxian=@Fengxian,tili=@Tili,locktime=@LockTime where id=@Id", a);
                    }
                    else
                    {
                        a.Id = Insert(conn, a);
                    }
                }
            }
        }

        // RobUser lives in game_robuser, not in a table named after the class.
        static long Insert(GameDatabase conn, RobUser a)
        {
            // Both statements run as one command on this connection, so last_insert_rowid()
            // returns the id just created.
            return conn.Conn.ExecuteScalar<long>(@"insert into game_robuser(external_id,qq,fengxian,tili,locktime) values(@ExternalId,@QQ,@Fengxian,@Tili,@LockTime); select last_insert_rowid();", a);
        }

        /// <summary>
        /// This refills Tili to 100 for every player below it; rows already at 100 are not touched.
        /// </summary>
        public static void ResetStats()
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    conn.Conn.Execute(@"update game_robuser set tili=100 where tili<100");
                }
            }
        }

        /// <summary>
        /// This caps Fengxian at 100; values above it can come from SaveUser's insert path, which
        /// does not clamp.
        /// </summary>
        public static void PurgeTempData()
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    conn.Conn.Execute(@"update game_robuser set fengxian=100 where fengxian>100");
                }
            }
        }

        /// <summary>
        /// This returns players whose LockTime falls in the last minute, such as 11:59:30 through
        /// 12:00:30 when now is 12:00:30. Only four columns are selected, so Tili and LockTime keep
        /// their default values.
        /// </summary>
        public static List<RobUser> GetRecentUsers()
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    var now = DateTime.Now;
                    return conn.Conn.Query<RobUser>(@"select id,external_id,qq,fengxian from game_robuser where locktime>=@locktime1 and locktime<=@locktime2 order by id=null desc", new { locktime1 = now.AddMinutes(-1), locktime2 = now }).ToList();
                }
            }
        }

        /// <summary>
        /// This returns this qq's players whose LockTime is now or later, using the same four
        /// columns as GetRecentUsers.
        /// </summary>
        public static List<RobUser> GetActiveUsers(long a)
        {
            lock (syncRoot)
            {
                using (var conn = new GameDatabase())
                {
                    return conn.Conn.Query<RobUser>(@"select id,external_id,qq,fengxian from game_robuser where qq=@qq and locktime>=@locktime order by id=null desc", new { qq = a, locktime = DateTime.Now }).ToList();
                }
            }
        }
    }
}
