/*
 * ZahlungsabgleichSdk license kind. Both constructors pass through to LicenseInfoBase, and
 * LicenseApp.ZahlungsabgleichSdk decides its equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoZahlungsabgleichSdk : LicenseInfoBase
    {
        public LicenseInfoZahlungsabgleichSdk(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoZahlungsabgleichSdk()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.ZahlungsabgleichSdk;
    }
}
