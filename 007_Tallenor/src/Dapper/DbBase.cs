/*
 * Wraps one SQLite connection and at most one transaction. The connection opens at construction,
 * and Conn reopens it whenever it is found closed. BeginTransation, EndTransaction and RollBack
 * manage the transaction, and Dispose rolls back any transaction still open before closing.
 */
using System;
using System.Data;
using System.Data.SQLite;

namespace Dapper
{
	public class DbBase : IDisposable
	{

		private IDbConnection _Conn;

		public IDbConnection Conn
		{
			get
			{
				if (this._Conn.State == ConnectionState.Closed)
					this._Conn.Open();
				return this._Conn;
			}
		}

		private IDbTransaction _Tran;

		public IDbTransaction Tran { get { return this._Tran; } }

		public DbBase(string conn)
		{
			this._Conn = new SQLiteConnection(conn);
			this._Conn.Open();
		}

		public void ChangePassword(string newPassword)
		{
			SQLiteConnection cnn = this.Conn as SQLiteConnection;
			cnn.ChangePassword(newPassword);
		}

		public void BeginTransation()
		{
			if (this._Tran == null)
			{
				this._Tran = this._Conn.BeginTransaction();
			}
		}

		private void InnerDispose()
		{
			if (_Conn != null && _Conn.State == ConnectionState.Open)
			{
				if (this._Tran != null)
				{
					// Dispose treats an unfinished transaction as rolled back, not committed.
					this._Tran.Rollback();
					this._Tran = null;
				}
				this._Conn.Close();
				this._Conn = null;
			}
		}

		public void Dispose()
		{
			InnerDispose();
		}

		public void EndTransaction()
		{
			if (_Tran != null)
			{
				try
				{
					this._Tran.Commit();
				}
				finally
				{
					// Cleared even when Commit throws, so a later BeginTransation can start a
					// fresh one.
					this._Tran = null;
				}
			}
		}

		public void RollBack()
		{
			if (_Tran != null)
			{
				try
				{
					this._Tran.Rollback();
				}
				finally
				{
					this._Tran = null;
				}
			}
		}
	}
}
