/*
 * Reads and writes the stored license record and the license log entries through a database
 * session that RepositoryContext assigns before use. Every method that touches the database throws
 * InvalidOperationException while no session is set.
 */
using CYLATRO.Wawi.License.Contracts.Repository;
using cylatroDatabase.classes.cylatroDBClasses;
using CYLATRO.Database;
using System;
using System.Collections.Generic;

namespace CYLATRO.Wawi.License.Repository
{
    using System.Linq;

    public class DbLicenseRepository : IDbLicenseRepository
    {
        #region SQL

        /// <summary>
        /// Removes every row, because the table is used to hold one license record.
        /// </summary>
        private const string DeleteLicenses = @"
DELETE 
FROM 
	dbo.tLizenz";

        #endregion SQL

        public DatabaseConnection Session { get; set; }

        public void DeleteLicense()
        {
            if (Session == null)
            {
                throw new InvalidOperationException(nameof(Session));
            }

            Session.ExecuteNonQuery(DeleteLicenses);
        }

        public void UpdateLicense(cylatroLizenzBase license)
        {
            if (license == null)
            {
                // A null license is rejected before anything is deleted.
                throw new ArgumentNullException(nameof(license));
            }

            DeleteLicense();
            // The existing record is replaced by deleting all rows and then inserting the new one.
            AddLicense(license);
        }

        public void AddLicense(cylatroLizenzBase license)
        {
            if (Session == null)
            {
                throw new InvalidOperationException(nameof(Session));
            }
            if (license == null)
            {
                throw new ArgumentNullException(nameof(license));
            }
            Session.Create(new[] {license});
        }

        public cylatroLizenzBase GetLicense()
        {
            if (Session == null)
            {
                throw new InvalidOperationException(nameof(Session));
            }
            // Only the first record is read. The result is null when the table is empty, which
            // LicenseService.ReadLicenses treats as having no licenses.
            return Session.FindAll<cylatroLizenzBase>().FirstOrDefault();
        }

        public void AddLicenseLog(cylatroLizenzlogBase licenseLog)
        {
            if (Session == null)
            {
                throw new InvalidOperationException(nameof(Session));
            }
            if (licenseLog == null)
            {
                throw new ArgumentNullException(nameof(licenseLog));
            }

            Session.Create(new[] { licenseLog });
        }

        public List<cylatroLizenzlogBase> GetLicenseLogs()
        {
            if (Session == null)
            {
                throw new InvalidOperationException(nameof(Session));
            }
            // The entries are materialized into a list while the session is still open.
            return Session.FindAll<cylatroLizenzlogBase>().ToList();
        }
    }
}
