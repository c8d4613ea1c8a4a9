/*
 * ZahlungsabgleichFree license kind. Both constructors pass through to LicenseInfoBase, and
 * LicenseApp.ZahlungsabgleichFree decides its equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoZahlungsabgleichFree : LicenseInfoBase
    {
        public LicenseInfoZahlungsabgleichFree(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoZahlungsabgleichFree()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.ZahlungsabgleichFree;
    }
}
