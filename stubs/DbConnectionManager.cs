// Stand-in for cylatroDatabase.classes.DbConnectionManager of the maker's database assembly. The Wawi's SQL Server
// can't be had here: each connection is a SQLite connection with the database file attached as the schema dbo.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace cylatroDatabase.classes
{
    public class DbConnectionManager
    {
        private readonly string _databaseFile;

        public DbConnectionManager(string databaseFile)
        {
            _databaseFile = databaseFile;
        }

        public static DbConnectionManager Current { get; set; }

        public DbConnection GetDbConnection()
        {
            var connection = new SqliteConnection("Data Source=:memory:;Pooling=False");
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "ATTACH DATABASE $file AS dbo";
                command.Parameters.AddWithValue("$file", _databaseFile);
                command.ExecuteNonQuery();
            }
            return connection;
        }
    }
}
