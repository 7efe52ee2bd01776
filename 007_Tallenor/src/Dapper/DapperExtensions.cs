/*
 * The project's own CRUD layer over Dapper: one table per class, named after the class (or its [Table]), one column per
 * public property that is not marked [NoSQL]; the key is the [Key] property (else Id). Values always go
 * in as parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Dapper
{
	/// <summary>
	/// 主键
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class KeyAttribute : Attribute
	{
	}

	/// <summary>
	/// 不存入数据库的属性
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class NoSQLAttribute : Attribute
	{
	}

	/// <summary>
	/// 类存在另一个名字的表里
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TableAttribute : Attribute
	{
		public TableAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	public static class DapperExtensions
	{
		public static bool TableExists(this IDbConnection conn, string table)
		{
			return conn.ExecuteScalar<long>("SELECT COUNT(1) FROM sqlite_master WHERE type = 'table' AND name = @table", new { table }) > 0;
		}

		public static T Get<T>(this IDbConnection conn, object id) where T : class
		{
			return conn.Query<T>(string.Format("SELECT * FROM [{0}] WHERE [{1}] = @id", Table(typeof(T)), Key(typeof(T)).Name), new { id }).FirstOrDefault();
		}

		public static IEnumerable<T> GetAll<T>(this IDbConnection conn) where T : class
		{
			return conn.Query<T>(string.Format("SELECT * FROM [{0}]", Table(typeof(T))));
		}

		/// <summary>
		/// 插入一行，返回新行的主键
		/// </summary>
		public static long Insert<T>(this IDbConnection conn, T entity) where T : class
		{
			var key = Key(typeof(T));
			var columns = Columns(typeof(T)).Where(p => p != key).Select(p => p.Name).ToList();
			var sql = string.Format("INSERT INTO [{0}] ({1}) VALUES ({2}); SELECT last_insert_rowid();", Table(typeof(T)),
				string.Join(", ", columns.Select(c => "[" + c + "]")), string.Join(", ", columns.Select(c => "@" + c)));
			return conn.ExecuteScalar<long>(sql, entity);
		}

		public static bool Update<T>(this IDbConnection conn, T entity) where T : class
		{
			var key = Key(typeof(T));
			var columns = Columns(typeof(T)).Where(p => p != key).Select(p => string.Format("[{0}] = @{0}", p.Name));
			var sql = string.Format("UPDATE [{0}] SET {1} WHERE [{2}] = @{2}", Table(typeof(T)), string.Join(", ", columns), key.Name);
			return conn.Execute(sql, entity) > 0;
		}

		private static string Table(Type type) => type.GetCustomAttribute<TableAttribute>()?.Name ?? type.Name;

		private static List<PropertyInfo> Columns(Type type)
		{
			return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.CanRead && p.CanWrite && !p.IsDefined(typeof(NoSQLAttribute), true)).ToList();
		}

		private static PropertyInfo Key(Type type)
		{
			var columns = Columns(type);
			return columns.FirstOrDefault(p => p.IsDefined(typeof(KeyAttribute), true))
				?? columns.First(p => string.Equals(p.Name, "Id", StringComparison.OrdinalIgnoreCase));
		}
	}
}
