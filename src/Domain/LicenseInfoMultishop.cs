/*
 * Sealed Multishop license kind. Both constructors pass through to LicenseInfoBase, and
 * LicenseApp.Multishop decides equality and sort order.
 */
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Domain
{
    public sealed class LicenseInfoMultishop : LicenseInfoBase
    {
        public LicenseInfoMultishop(Contracts.Model.License serverLicense) : base(serverLicense)
        {
        }

        public LicenseInfoMultishop()
        {
        }

        protected override LicenseApp LicenseType => LicenseApp.Multishop;
    }
}
