/*
 * Reads, updates and deletes the stored license row, and adds and lists license log rows, through
 * a settable database session. The row type is the one LicenseConverter.ConvertToDbObject
 * produces.
 */
using System.Collections.Generic;
using CYLATRO.Database;
using cylatroDatabase.classes.cylatroDBClasses;

namespace CYLATRO.Wawi.License.Contracts.Repository
{
    public interface IDbLicenseRepository
    {
        DatabaseConnection Session { get; set; }

        void DeleteLicense();

        void UpdateLicense(cylatroLizenzBase license);

        cylatroLizenzBase GetLicense();

        void AddLicenseLog(cylatroLizenzlogBase licenseLog);

        List<cylatroLizenzlogBase> GetLicenseLogs();
    }
}
