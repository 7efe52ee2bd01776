/*
 * Stores and changes per-user point balances and money balances in a SQLite file. The static
 * constructor builds the connection string and creates the Extcredits and QQPay tables when they
 * are absent. Every public method takes the shared lockDb, opens its own short-lived TallenorDb, runs
 * Dapper statements and disposes it. When config.GlobalExtcredits is set, the per-user point
 * methods map every ExternalId to 0, so all groups share one balance. Getters insert a zeroed row
 * when none exists, and updaters call them first so their UPDATE finds a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tallenor.Framework;
using Tallenor.Framework.Utils;

namespace Dapper
{
	/// <summary>
	/// 数据库访问帮助类
	/// </summary>
	public partial class TallenorDb : DbBase
	{
		/// <summary>
		/// The host settings; GlobalExtcredits false keeps balances separate per ExternalId.
		/// </summary>
		public static TallenorConfig config = TallenorConfig.Me;
		/// <summary>
		/// Monitor locks are reentrant per thread, so UpdateExtcredits and UpdateQQPay can call
		/// GetExtcredits and GetQQPay while already holding this lock.
		/// </summary>
		public static readonly object lockDb = new object();
		private static string data;

		public TallenorDb() : base(data)
		{
		}

		static TallenorDb()
		{
			Util.MapPath("Data", true);
			data = string.Format(@"Data Source={0}", Util.MapFile(@"Data\Data.db"));
			try
			{
				lock (lockDb)
				{
					using (TallenorDb db = new TallenorDb())
					{
						if (!DapperExtensions.TableExists(db.Conn, "Extcredits"))
						{
							SqlMapper.Execute(db.Conn, "create table Extcredits ( Id integer NOT NULL PRIMARY KEY  ,ExternalId INTEGER NOT NULL , QQ INTEGER NOT NULL , Extcredits0 INTEGER NOT NULL DEFAULT 0  , Extcredits1 INTEGER NOT NULL DEFAULT 0 , Extcredits2 INTEGER NOT NULL DEFAULT 0 , Extcredits3 INTEGER NOT NULL DEFAULT 0 , Extcredits4 INTEGER NOT NULL DEFAULT 0 , Extcredits5 INTEGER NOT NULL DEFAULT 0 , Extcredits6 INTEGER NOT NULL DEFAULT 0, Extcredits7 INTEGER NOT NULL DEFAULT 0 , Extcredits8 INTEGER NOT NULL DEFAULT 0 , Extcredits9 INTEGER NOT NULL DEFAULT 0 );");
						}
						if (!DapperExtensions.TableExists(db.Conn, "QQPay"))
						{
							SqlMapper.Execute(db.Conn, "create table QQPay ( Id integer NOT NULL PRIMARY KEY, QQ int NOT NULL , Money float NOT NULL DEFAULT 0.0);");
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Setup errors are logged and swallowed, so the type still initializes, but the
				// tables may then be missing.
				QQLog.Error("TallenorDb 构造", ex);
			}
		}

		//统计积分用户数量
		public static Int64 GetExtcreditsCount()
		{
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					// Counts distinct QQ values across all groups, so a user in three groups
					// counts once. Global mode plays no part here.
					return db.Conn.Query<Int64>("SELECT COUNT(1) FROM (SELECT DISTINCT QQ FROM Extcredits);", null).FirstOrDefault();
				}
			}
		}

		//按照ExternalId统计积分记录数量
		public static Int64 GetExtcreditsCount(List<Int64> ExternalIds)
		{
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					// Dapper expands the list into an IN parameter list. DISTINCT applies to the
					// single count row, so the result is the number of matching rows, not of
					// users.
					return db.Conn.Query<Int64>(@"select distinct COUNT(1) from extcredits where ExternalId in @ExternalIds;", new { ExternalIds = ExternalIds }).FirstOrDefault();
				}
			}
		}

		//按照ExternalId，删除积分用户
		public static Int64 DeleteExtcredits(List<Int64> ExternalIds)
		{
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					// Removes whole groups' rows whatever config.GlobalExtcredits says, and
					// returns the number of rows affected.
					return db.Conn.Execute("delete from Extcredits where ExternalId in @ExternalIds;", new { ExternalIds = ExternalIds });
				}
			}
		}
		/// <summary>
		/// 按照ExternalId QQ 的方式查询
		/// </summary>
		/// <param name="QQ">用户QQ</param>
		/// <returns>查询结果</returns>
		public static Extcredits GetExtcredits(Int64 ExternalId, Int64 QQ)
		{
			if (config != null && config.GlobalExtcredits)
			{
				ExternalId = 0;//启用全局积分则，强制使用群0号
			}
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					var x = db.Conn.Query<Extcredits>("select * from Extcredits where ExternalId = @ExternalId and QQ = @QQ;", new { ExternalId = ExternalId, QQ = QQ }).FirstOrDefault();
					if (x == null)
					{
						// A new row has all ten columns at 0 and keeps the Id that Insert returns.
						x = new Extcredits { ExternalId = ExternalId, QQ = QQ };
						x.Id = db.Conn.Insert(x);
					}
					return x;
				}
			}
		}
		//按照Type排序
		public static List<Extcredits> GetExtcredits(Int64 ExternalId, Int64 Type, Int64 Top)
		{
			if (config != null && config.GlobalExtcredits)
			{
				ExternalId = 0;//启用全局积分则，强制使用群0号
			}
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					// Type picks the sort column and Top the row limit, both spliced into the SQL
					// text. For Type 3 and Top 10, the query orders by Extcredits3 desc with LIMIT
					// 10.
					return db.Conn.Query<Extcredits>(string.Format("select * from Extcredits where ExternalId = @ExternalId order by Extcredits{0} desc LIMIT {1} ;", Type.ToString(), Top.ToString()), new { ExternalId = ExternalId }).ToList();
				}
			}
		}

		public static int ClearExtcredits(Int64 Type)
		{
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					// Zeroes one column for every user in every group and returns the number of
					// rows changed.
					return db.Conn.Execute(string.Format("update Extcredits set Extcredits{0} = 0;", Type.ToString()));
				}
			}
		}

		public static int CopyExtcredits(Int64 Type1, Int64 Type2)
		{
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					// Overwrites column Type1 with column Type2 in every row. For Type1 0 and
					// Type2 1, each Extcredits0 becomes its Extcredits1.
					return db.Conn.Execute(string.Format("update Extcredits set Extcredits{0} = Extcredits{1};", Type1.ToString(), Type2.ToString()));
				}
			}
		}

		/// <summary>
		/// 更新结果按照类型定向更新用户积分
		/// </summary>
		/// <param name="QQ">QQ用户</param>
		/// <param name="Type">类型 0～9</param>
		/// <param name="Value">积分值</param>
		public static Int64 UpdateExtcredits(Int64 ExternalId, Int64 QQ, Int64 Type, Int64 Value)
		{
			if (config != null && config.GlobalExtcredits)
			{
				ExternalId = 0;//启用全局积分则，强制使用群0号
			}
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					// Ensures the row exists and captures its value before the write.
					var x = GetExtcredits(ExternalId, QQ);
					// A zero Value skips the write, so the call just returns the current value.
					if (Value != 0)
					{
						db.Conn.Execute(string.Format("update Extcredits set Extcredits{0} = Extcredits{0} + @Value where ExternalId = @ExternalId and QQ = @QQ;", Type), new { Value = Value, ExternalId = ExternalId, QQ = QQ });
					}
					// Returns the value read before the write plus Value: Extcredits2 of 50 with
					// Value -10 gives 40.
					return x.Get(Type) + Value;
				}
			}
		}

		public static Int64 UpdateExtcredits(Int64 ExternalId, Int64 QQ, Int64 Type, Int64 Value, Int64 Type1, Int64 Value1)
		{
			if (config != null && config.GlobalExtcredits)
			{
				ExternalId = 0;//启用全局积分则，强制使用群0号
			}
			// Equal types are refused with -1 before any database access.
			if (Type == Type1)
			{
				return -1;
			}
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					var x = GetExtcredits(ExternalId, QQ);
					// Format argument {1} is an unused blank, so the two columns come from {0} and
					// {2}.
					db.Conn.Execute(string.Format("update Extcredits set Extcredits{0} = Extcredits{0} + @Value,Extcredits{2} = Extcredits{2} + @Value1  where ExternalId = @ExternalId and QQ = @QQ;", Type, " ", Type1), new { ExternalId = ExternalId, QQ = QQ, Type = Type, Value = Value, Type1 = Type1, Value1 = Value1 }); ;
					// Only the first type's new total is returned. The second column changes
					// without being reported.
					return x.Get(Type) + Value;
				}
			}
		}

		public static int DeleteExtcredits(Int64 ExternalId, Int64 QQ)
		{
			return DeleteExtcredits(ExternalId, new List<Int64> { QQ });
		}

		public static int DeleteExtcredits(Int64 ExternalId, List<Int64> QQ)
		{
			if (config != null && config.GlobalExtcredits)
			{
				ExternalId = 0;//启用全局积分则，强制使用群0号
			}
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					// Deletes only this group's rows, or group 0 in global mode, for the listed
					// users, and returns the count removed.
					return db.Conn.Execute(@"delete from Extcredits where ExternalId = @ExternalId and QQ in @QQ;", new { ExternalId = ExternalId, QQ = QQ });
				}
			}
		}


		/// <summary>
		/// 按照QQ查询余额信息
		/// </summary>
		/// <param name="QQ">用户QQ</param>
		/// <returns>查询结果</returns>
		public static QQPay GetQQPay(Int64 QQ)
		{
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					var x = db.Conn.Query<QQPay>("select * from QQPay where QQ = @QQ;", new { QQ = QQ }).FirstOrDefault();
					if (x == null)
					{
						x = new QQPay { QQ = QQ };
						x.Id = db.Conn.Insert(x);
					}
					return x;
				}
			}
		}

		/// <summary>
		/// 更新余额专用
		/// </summary>
		/// <param name="QQ">用户QQ</param>
		/// <param name="Money">增加的金额</param>
		public static decimal UpdateQQPay(Int64 QQ, decimal Money)
		{
			lock (lockDb)
			{
				using (TallenorDb db = new TallenorDb())
				{
					var x = GetQQPay(QQ);
					db.Conn.Execute("update QQPay set Money = Money + @Money where QQ = @QQ;", new { QQ = QQ, Money = Money });
					// Returns the old balance plus Money: 12.5 with Money 3 gives 15.5, and a
					// negative Money lowers it.
					return x.Money + Money;
				}
			}
		}
	}
}
