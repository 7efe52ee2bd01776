/*
 * Stores per-group configuration and member check-in records in a local database through Dapper,
 * and keeps every group configuration cached in memory. The static constructor builds the
 * connection string and creates the schema and seed rows on first run. It then applies a one-time
 * data upgrade keyed by a version row, loads every configuration into clusterConfigs and rebuilds
 * each ConfigObj from its JSON. Most methods take syncLock and open a short-lived repository per
 * call. Configuration lookups read the cache, check-in methods query ClusterSign, and
 * single-member reads go through signCache.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Tallenor.Framework.Utils;
using Tallenor.Sign;
using Dapper;

#endregion

namespace ClusterStorage
{
	/// <summary>
	/// Hands connectionString to DbBase; each static method creates a short-lived instance in a
	/// using block to reach Conn.
	/// </summary>
	internal class ClusterRepository : DbBase
	{
		/// <summary>
		/// Guards clusterConfigs, signCache and database access; Monitor locks are re-entrant, so
		/// the static constructor can call SaveClusterConfig and GetClusterSign can lock again
		/// while already holding it.
		/// </summary>
		public static readonly object syncLock;
		
		/// <summary>
		/// In-memory copy of the ClusterConfig rows, filled by the static constructor and extended
		/// by SaveClusterConfig inserts.
		/// </summary>
		public static List<ClusterConfig> clusterConfigs;
		
		/// <summary>
		/// Members found by GetClusterSign, matched on ExternalId and QQ; entries whose
		/// LastSentTime is over an hour old are pruned whenever a row is added.
		/// </summary>
		private static List<ClusterSign> signCache;
		
		private static string connectionString;
		
		/// <summary>
		/// Depends on connectionString, so the static constructor must assign it before creating
		/// its first instance.
		/// </summary>
		public ClusterRepository() : base(connectionString) { }
		
		static ClusterRepository()
		{
			syncLock = new object();
			clusterConfigs = new List<ClusterConfig>();
			signCache = new List<ClusterSign>();
			// The store's folder: SQLite does not create it.
			Util.MapPath("App_Data");
			connectionString =
				string.Format("data source={0};initial catalog=TallenorSign;persist security info=False;user id=sa", Util.MapFile("App_Data\\localhost.mdb"));
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					Version version;
					Version upgradeVersion;
					if (!((DapperExtensions.TableExists(db.Conn, "_history")))){
						db.Conn.Execute(
							"CREATE TABLE [_history]  (   [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,   [Ver] nvarchar(4000)  ) ; Insert Into _history Values (1,'0.0.0.0') ");
						// The store's own tables, which nothing else creates.
						db.Conn.Execute("CREATE TABLE ClusterConfig (Id integer NOT NULL PRIMARY KEY, ExternalId bigint NOT NULL, ConfigJSON ntext); CREATE TABLE ClusterSign (Id integer NOT NULL PRIMARY KEY, ExternalId bigint NOT NULL, QQ bigint NOT NULL, Nick ntext, SignCount bigint, MonthSignCount bigint, Continue bigint, LastSignTime datetime, Extcredits bigint, Level int, AddTime datetime, LastSentTime datetime, SentCount bigint, MonthSentCount bigint);");
						// ExternalId 0 is the template that GetClusterConfigByExternalId copies
						// for groups without their own row.
						SaveClusterConfig(new ClusterConfig
						{
							ExternalId = 0
						});
						// ExternalId 1 is the shared configuration; while its Status is false,
						// groups of 10000 or more get their own rows instead.
						SaveClusterConfig(new ClusterConfig
						{
							ExternalId = 1,
							ConfigObj =
								new ConfigObj
								{
									Status = false
								}
						});
					}
					// Version parsing turns "1.1.1606.01" into 1.1.1606.1, so a stored 1.1.1606.1
					// or later skips the upgrade.
					version = new Version(db.Conn.Get<Dapper._history>(1L).Ver);
					upgradeVersion = new Version("1.1.1606.01");
					if (((version < upgradeVersion))){
						db.Conn.Execute(
							"CREATE TABLE [configdescript] (   [Id] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,   [ExternalId] bigint NOT NULL DEFAULT((0)),  [ConfigJSON] ntext NULL DEFAULT(NULL)) ;");
						DapperExtensions.GetAll<ClusterConfig>(db.Conn).ToList()
							.ForEach(delegate(ClusterConfig config)
							         {
								         // Named groups T, K and V are numbered 1, 2 and 3 in
								         // order, so $1, $2 and $3 re-emit the tag text, key and
								         // digits; JSON that does not match is written back
								         // unchanged.
								         config.ConfigJSON = Regex.Replace(config.ConfigJSON,
									         "{\"Tags\":\\[\"(?<T>.*?)\"\\],\"(?<K>.*?)\":(?<V>[0-9]*)}",
									         "\"Tags\":[\"$1\"],\"$2\":$3}");
								         DapperExtensions.Update(db.Conn, config);
							         });
						// Stamping the new version makes the upgrade run once per store.
						db.Conn.Execute("Update _history Set Ver=@ver Where Id=1", new { ver = upgradeVersion.ToString() });
					}
					// Replaces the list, including entries SaveClusterConfig added while seeding,
					// with a fresh read of the table.
					clusterConfigs = (from _ in DapperExtensions.GetAll<ClusterConfig>(db.Conn)
								  select _).ToList();
				}
			}
			// ConfigObj is marked NoSQL and not loaded from the table, so each cached entry gets
			// its settings by rebuilding it from ConfigJSON.
			clusterConfigs.ForEach(delegate(ClusterConfig t)
			                   {
				                   t.ConfigObj = JSON.Deserialize<ConfigObj>(t.ConfigJSON);
			                   });
		}
		
		internal static void SaveClusterConfig(ClusterConfig config)
		{
			// Only ConfigJSON is a column, so ConfigObj is serialized into it before the write.
			config.ConfigJSON = JSON.Serialize(config.ConfigObj);
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					// Id 0 marks an unsaved config: it is inserted, takes the returned key and
					// joins the cache; any other Id updates the row and leaves the cache list as
					// is.
					if (((config.Id == 0))){
						config.Id = DapperExtensions.Insert(db.Conn, config);
						clusterConfigs.Add(config);
					} else DapperExtensions.Update(db.Conn, config);
				}
			}
		}
		
		internal static ClusterConfig GetClusterConfigByExternalId(uint externalId)
		{
			lock (syncLock)
			{
				// Ids below 10000 get only an exact cache match, or null; nothing is created for
				// them.
				if (externalId < 10000)
					return clusterConfigs.FirstOrDefault(delegate(ClusterConfig t)
					                                     {
						                                     return t.ExternalId == externalId;
					                                     });
				ClusterConfig config = clusterConfigs.FirstOrDefault(delegate(ClusterConfig t)
				                                                     {
					                                                     return t.ExternalId == 1;
				                                                     });
				// An enabled shared config (ExternalId 1, Status true) is returned to every id of
				// 10000 or more, ahead of any row of its own.
				if (config != null && config.ConfigObj.Status)
					return config;
				config = clusterConfigs.FirstOrDefault(delegate(ClusterConfig t)
				                                       {
					                                       return t.ExternalId == externalId;
				                                       });
				// Example: id 12345 with the shared config off and no row gets a JSON.Clone of the
				// ExternalId 0 entry; Id is reset to 0 so SaveClusterConfig inserts it and caches
				// it for later calls.
				if (config == null)
				{
					config = JSON.Clone<ClusterConfig>(clusterConfigs.FirstOrDefault(delegate(ClusterConfig t)
					                                                                 {
						                                                                 return t.ExternalId == 0;
					                                                                 }));
					config.Id = 0;
					config.ExternalId = externalId;
					SaveClusterConfig(config);
				}
				return config;
			}
		}
		
		internal static int DeleteByExternalIds(List<long> ids)
		{
			// The cache removal and the config delete both spare ExternalId 10000 and below, so
			// the seeded entries 0 and 1 stay.
			clusterConfigs.RemoveAll(delegate(ClusterConfig _)
			                     {
				                     return (_.ExternalId > 10000) && ids.Contains(_.ExternalId);
			                     });
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					db.Conn.Execute("Delete From ClusterConfig Where ExternalId>10000 And ExternalId In @ids", new { ids });
					// ClusterSign rows go for every listed id with no 10000 bound, and the
					// returned count covers only these rows; Dapper expands @ids into an IN list.
					return db.Conn.Execute("Delete From ClusterSign Where ExternalId In @ids",
						new
						{
							ids = ids
						});
				}
			}
		}
		
		internal static int UpdateSignSentTime(uint externalId, DateTime sentTime)
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					// Removes this group's rows whose LastSentTime is before sentTime and returns
					// how many went; a null LastSentTime fails the comparison and the row stays.
					return db.Conn.Execute("Delete From ClusterSign Where ExternalId=@id And LastSentTime<@dt",
						new
						{
							id = externalId,
							dt = sentTime
						});
				}
			}
		}
		
		internal static int MarkSignSent(uint externalId, DateTime sentTime)
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					// Removes this group's rows whose LastSignTime is before sentTime or null,
					// returning the number removed.
					return db.Conn.Execute(
						"Delete From ClusterSign Where ExternalId=@id And (LastSignTime Is Null Or LastSignTime<@dt)", new
						                                                                              {
							                                                                              id = externalId,
							                                                                              dt = sentTime
						                                                                              });
				}
			}
		}
		
		internal static List<ClusterConfig> GetAllClusterConfigs()
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					// Reads straight from the table, bypassing the cache; ConfigObj is not rebuilt
					// from ConfigJSON here.
					return DapperExtensions.GetAll<ClusterConfig>(db.Conn).ToList();
				}
			}
		}
		
		internal static long GetLatestSignId(uint externalId, DateTime since)
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					// Returns how many of this group's rows have LastSignTime strictly after
					// since, not an Id; 0 when none do.
					return db.Conn.Query<long>("Select Count(*) From ClusterSign Where ExternalId=@id And LastSignTime>@dt", new
					{
						id = (long)externalId,
						dt = since
					}).FirstOrDefault();
				}
			}
		}
		
		internal static long GetSignCount()
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
						return db.Conn.Query<long>("Select Count(*) From ClusterSign").FirstOrDefault();
				}
			}
		}
		
		internal static void SaveClusterSign(ClusterSign sign)
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					// Id 0 means a new row; Insert's key is written back so later saves update it.
					// signCache is not touched here.
					if (((sign.Id == 0)))
						sign.Id = DapperExtensions.Insert(db.Conn, sign);
					else DapperExtensions.Update(db.Conn, sign);
				}
			}
		}

		
		internal static ClusterSign GetClusterSign(uint headid, uint qq)
		{
			lock (syncLock)
			{
				ClusterSign sign = (from _ in signCache
								 where _.ExternalId == headid && _.QQ == qq
								 select _).FirstOrDefault();
				if (sign != null) return sign;
				lock (syncLock)
				{
					using (ClusterRepository db = new ClusterRepository())
					{
						sign = db.Conn.Query<ClusterSign>("Select * From ClusterSign Where ExternalId=@id And QQ=@qq",
							new
							{
								id = (long)headid,
								qq = (long)qq
							}).FirstOrDefault();
						// Only found rows are cached, so an unknown member is queried on every
						// call and null is returned.
						if (sign != null)
						{
							signCache.Add(sign);
							DateTime dt = DateTime.Now.AddHours(-1);
							// Pruning follows the add, so a row last sent over an hour ago is
							// dropped at once yet still returned.
							signCache.RemoveAll(delegate(ClusterSign t)
							                     {
								                     return ((t.LastSentTime < dt));
							                     });
						}
						return sign;
					}
				}
			}
		}
		
		/// <summary>
		/// count is put straight into the SQL text as LIMIT n, so it must be a non-negative integer.
		/// Latest check-ins first.
		/// </summary>
		internal static List<ClusterSign> GetRecentClusterSigns(long headid, int count)
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					return
						db.Conn.Query<ClusterSign>(
							$"SELECT * FROM ClusterSign WHERE ExternalId=@id ORDER BY LastSignTime DESC LIMIT {count}", new
							                                                                               {
								                                                                               id = headid
							                                                                               }).ToList();
				}
			}
		}
		
		/// <summary>
		/// Members of this group who sent since sendVS, most messages this month first.
		/// </summary>
		internal static List<ClusterSign> GetClusterSignsSince(long headid, int count, DateTime sendVS)
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					// LastSentTime at or after sendVS counts, so a member whose last send equals
					// sendVS is included.
					return
						db.Conn.Query<ClusterSign>(
							$"SELECT * FROM ClusterSign WHERE ExternalId=@id And LastSentTime>=@tag ORDER BY MonthSentCount DESC LIMIT {count}", new
							                                                                                                     {
								                                                                                                     id = headid,
								                                                                                                     tag = sendVS
							                                                                                                     }).ToList();
				}
			}
		}
		
		/// <summary>
		/// Members of this group, most check-ins first.
		/// </summary>
		internal static List<ClusterSign> GetClusterSignPage(long headid, int count)
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					return
						db.Conn.Query<ClusterSign>(
							$"SELECT * FROM ClusterSign WHERE ExternalId=@id ORDER BY SignCount DESC LIMIT {count}", new
							                                                                               {
								                                                                               id = headid
							                                                                               }).ToList();
				}
			}
		}
		
		/// <summary>
		/// Same filter as GetClusterSignsSince, but ranked by MonthSignCount, most check-ins this
		/// month first; count goes into LIMIT as text.
		/// </summary>
		internal static List<ClusterSign> GetClusterSignsBetween(long headid, int count, DateTime sendVS)
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					return
						db.Conn.Query<ClusterSign>(
							$"SELECT * FROM ClusterSign WHERE ExternalId=@id And LastSentTime>=@tag ORDER BY MonthSignCount DESC LIMIT {count}", new
							                                                                                                      {
								                                                                                                      id = headid,
								                                                                                                      tag = sendVS
							                                                                                                      }).ToList();
				}
			}
		}
		
		/// <summary>
		/// Members of this group who sent after sendVS, longest streak first.
		/// </summary>
		internal static List<ClusterSign> GetClusterSignsBefore(long headid, int count, DateTime sendVS)
		{
			lock (syncLock)
			{
				using (ClusterRepository db = new ClusterRepository())
				{
					// The test is strictly after, so a member whose LastSentTime equals sendVS is
					// left out, unlike GetClusterSignsSince.
					return
						db.Conn.Query<ClusterSign>(
							$"SELECT * FROM ClusterSign WHERE ExternalId=@id And LastSentTime>@tag ORDER BY Continue DESC LIMIT {count}", new
							                                                                                                     {
								                                                                                                     id = headid,
								                                                                                                     tag = sendVS
							                                                                                                     }).ToList();
				}
			}
		}
	}
}
