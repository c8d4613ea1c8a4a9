/*
 * Gives each test a database of its own: a new SQLite file in the temp folder, built from
 * Schema.sql and set as DbConnectionManager.Current, with a DatabaseContext over it. Because
 * Current and LICENSE_SERVER_URL are process-wide, the assembly turns off parallel tests. The
 * helpers write and read tLizenz and tLizenzlog through DbLicenseRepository inside
 * Context.Execute, and Dispose deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYLATRO.Database;
using CYLATRO.Wawi.License.BusinessLogic;
using CYLATRO.Wawi.License.Contracts.Model;
using CYLATRO.Wawi.License.Repository;
using cylatroDatabase.classes;
using cylatroDatabase.classes.cylatroDBClasses;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CYLATRO.Wawi.License.Tests
{
    /// <summary>
    /// A SQLite file made from the shipped schema, set as DbConnectionManager.Current, and the module's DatabaseContext on it.
    /// </summary>
    internal sealed class TestDatabase : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        public TestDatabase()
        {
            DbConnectionManager.Current = new DbConnectionManager(_file);
            // ownsConnection true closes the SQLite connection afterwards; the file is attached as
            // dbo, so the schema's dbo tables land in it.
            using (var connection = new DatabaseConnection(DbConnectionManager.Current.GetDbConnection(), true))
            {
                // Schema.sql is read from the Repository folder next to the test binaries.
                connection.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Repository", "Schema.sql")));
            }
            Context = new DatabaseContext(new RepositoryContext(new DbLicenseRepository()));
        }

        public DatabaseContext Context { get; }

        /// <summary>
        /// Stores the licence list in tLizenz as LicenseControlService does with a server's answer.
        /// </summary>
        public void StoreLicenses(params Contracts.Model.License[] licenses)
        {
            // The key ABC-123, the token TOKEN and the signature bytes 1, 2, 3 are fixed; with no
            // arguments the list is the JSON "[]".
            var dbLicense = new LicenseConverter().ConvertToDbObject(new ResponseGetLicenses
            {
                LicenseHash = "ABC-123",
                LicenseToken = "TOKEN",
                LicenseData = JsonConvert.SerializeObject(licenses),
                Signature = Convert.ToBase64String(new byte[] { 1, 2, 3 })
            });
            Context.Execute(context => context.DbLicenseRepository.UpdateLicense(dbLicense));
        }

        /// <summary>
        /// Stores an empty licence list in tLizenz as received at the given time.
        /// </summary>
        public void StoreLicensesFrom(DateTime received)
        {
            StoreLicenses();
            var dbLicense = GetLicense();
            // dDatum is the time of receipt that the 7-day and 24-hour tests backdate.
            dbLicense.dDatum = received;
            Context.Execute(context => context.DbLicenseRepository.UpdateLicense(dbLicense));
        }

        public cylatroLizenzBase GetLicense()
        {
            cylatroLizenzBase dbLicense = null;
            // Null when tLizenz holds no row.
            Context.Execute(context => dbLicense = context.DbLicenseRepository.GetLicense());
            return dbLicense;
        }

        public string[] GetLogMessages()
        {
            List<cylatroLizenzlogBase> logs = null;
            Context.Execute(context => logs = context.DbLicenseRepository.GetLicenseLogs());
            // Only the texts, in the order the repository returns them.
            return logs.Select(log => log.cLog).ToArray();
        }

        public void Dispose() => File.Delete(_file);
    }
}
