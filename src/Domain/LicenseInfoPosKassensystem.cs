/*
 * POS till license kind. Both constructors pass through to LicenseInfoBase, and
 * LicenseApp.PosKassensystem decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public class LicenseInfoPosKassensystem : LicenseInfoBase
    {
        public LicenseInfoPosKassensystem(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoPosKassensystem()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.PosKassensystem;
    }
}
