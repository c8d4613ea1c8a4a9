/*
 * Conversions used by the license services: server response to stored row, stored JSON bytes to
 * licenses, licenses to typed LicenseInfo objects, and log rows to log entries.
 */
using System.Collections.Generic;
using CYLATRO.Wawi.License.Contracts.Model;
using CYLATRO.Wawi.License.Domain;
using cylatroDatabase.classes.cylatroDBClasses;

namespace CYLATRO.Wawi.License.Contracts.BusinessLogic
{
    public interface ILicenseConverter
    {
        cylatroLizenzBase ConvertToDbObject(ResponseGetLicenses response);

        List<Model.License> ConvertLicenses(byte[] licenses);

        LicenseInfoBase[] ConvertAllToLicenseInfo(List<Model.License> licenses);

        List<LicenseLog> ConvertToLicenseLog(List<cylatroLizenzlogBase> licenseLogs);
    }
}
