using System.Data.SqlClient;
using Tallenor.Framework.Utils;

namespace DatabaseSetup
{
    using Dapper;
    internal class SchemaInitializer : DbBase
    {
        private static readonly object SyncRoot;
        private static string connectionString;

        public SchemaInitializer() : base(connectionString) { }

        /// <summary>
        /// The static constructor runs once, before the type is first used, so the Qiushibaike table
        /// is created only when missing and otherwise left unchanged.
        /// </summary>
        static SchemaInitializer()
        {
            SyncRoot = new object();
            connectionString = string.Format(Strings.StringTable.GetString(0),
                Util.MapFile(Strings.StringTable.GetString(100)));
            lock (SyncRoot)
            {
                using (var db = new SchemaInitializer())
                {
                    if (
                        !DapperExtensions.TableExists(db.Conn,
                            "Qiushibaike"))
                    {
                        db.Conn.Execute(Strings.StringTable.GetString(176));
                    }
                }
            }
        }
    }
}
