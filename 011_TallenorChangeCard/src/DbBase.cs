/*
 * Wraps one SQLite connection and at most one transaction. The connection opens on construction,
 * using the static DataSource unless a string is passed, and Dispose rolls back any pending
 * transaction and closes it. LockDb is a process-wide object that callers lock around each use.
 */
using System;
using System.Data;
using System.Data.SQLite;


namespace Tallenor.ChangeCard
{
    /// <summary>
    /// 数据库操作基类
    /// </summary>
    public class DbBase : IDisposable
    {
        /// <summary>
        /// 数据库锁.
        /// </summary>
        public static readonly object LockDb = new object();
        /// <summary>
        /// 数据库连接,不需要显式调用 open
        /// </summary>
        public IDbConnection Conn
        {
            get
            {
                if (_conn.State == ConnectionState.Closed)
                {
                    _conn.Open();
                }
                return _conn;
            }
        }

        /// <summary>
        /// 数据库事物.
        /// </summary>
        public IDbTransaction Tran
        {
            get { return _tran; }
        }

        /// <summary>
        /// 创建连接, 或使用自定义连接 不需要显式调用 open
        /// </summary>
        /// <param name="dataSource">数据库连接字符串.</param>
        public DbBase(string dataSource = null)
        {
            // With no argument the static DataSource is used, so it must be set first.
            if (dataSource == null)
            {
                _conn = new SQLiteConnection(DataSource);
            }
            else
            {
                _conn = new SQLiteConnection(dataSource);
            }
            _conn.Open();
        }

        /// <summary>
        /// 开始事务
        /// </summary>
        public void BeginTransation()
        {
            // A second call while a transaction is pending keeps the first one.
            if (_tran == null)
            {
                _tran = _conn.BeginTransaction();
            }
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        void OpenOrClose()
        {
            // Disposing rolls back a transaction left open rather than committing it.
            if (_conn != null && _conn.State == ConnectionState.Open)
            {
                if (_tran != null)
                {
                    _tran.Rollback();
                    _tran = null;
                }
                _conn.Close();
                // After this the instance holds no connection and cannot be reused.
                _conn = null;
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            OpenOrClose();
        }

        /// <summary>
        /// 结束事务
        /// </summary>
        public void EndTransaction()
        {
            if (_tran != null)
            {
                try
                {
                    _tran.Commit();
                }
                finally
                {
                    // _tran is cleared even when Commit throws, so BeginTransation can start a new
                    // one.
                    _tran = null;
                }
            }
        }

        /// <summary>
        /// 回滚事务
        /// </summary>
        public void RollBack()
        {
            if (_tran != null)
            {
                try
                {
                    _tran.Rollback();
                }
                finally
                {
                    // Cleared even when Rollback throws, as in EndTransaction.
                    _tran = null;
                }
            }
        }

        /// <summary>
        /// 连接.
        /// </summary>
        private IDbConnection _conn;

        /// <summary>
        /// 事物对象.
        /// </summary>
        private IDbTransaction _tran;

        /// <summary>
        /// 数据库连接字符串.
        /// </summary>
        public static string DataSource = null;
    }
}
