// Stand-in for CYLATRO.Database.DatabaseConnection of the maker's database assembly: runs SQL on a connection and
// maps rows of cylatro<Name>Base to the table dbo.t<Name>, columns to properties by name.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace CYLATRO.Database
{
    public class DatabaseConnection : IDisposable
    {
        private readonly DbConnection _connection;
        private readonly bool _ownsConnection;

        public DatabaseConnection(DbConnection connection, bool ownsConnection)
        {
            _connection = connection;
            _ownsConnection = ownsConnection;
        }

        public int ExecuteNonQuery(string sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = sql;
                return command.ExecuteNonQuery();
            }
        }

        public void Create<T>(IEnumerable<T> rows)
        {
            var properties = typeof(T).GetProperties();
            foreach (var row in rows)
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = $"INSERT INTO {GetTableName<T>()} ({string.Join(", ", properties.Select(p => p.Name))}) VALUES ({string.Join(", ", properties.Select(p => "@" + p.Name))})";
                    foreach (var property in properties)
                    {
                        var parameter = command.CreateParameter();
                        parameter.ParameterName = "@" + property.Name;
                        parameter.Value = property.GetValue(row) ?? DBNull.Value;
                        command.Parameters.Add(parameter);
                    }
                    command.ExecuteNonQuery();
                }
            }
        }

        public List<T> FindAll<T>() where T : new()
        {
            var rows = new List<T>();
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = $"SELECT * FROM {GetTableName<T>()}";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new T();
                        for (var i = 0; i < reader.FieldCount; i++)
                        {
                            var property = typeof(T).GetProperty(reader.GetName(i));
                            if (property != null && !reader.IsDBNull(i))
                            {
                                property.SetValue(row, Convert.ChangeType(reader.GetValue(i), property.PropertyType, CultureInfo.InvariantCulture));
                            }
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        public void Dispose()
        {
            if (_ownsConnection)
            {
                _connection.Dispose();
            }
        }

        private static string GetTableName<T>()
        {
            var name = typeof(T).Name;
            return "dbo.t" + name.Substring("cylatro".Length, name.Length - "cylatro".Length - "Base".Length);
        }
    }
}
