/*
 * Operations on the stored license: refreshing it from the server, resetting it with a new hash,
 * reading or checking the hash, and deleting it.
 */
using System.Threading.Tasks;

namespace CYLATRO.Wawi.License.Contracts.BusinessLogic
{
    public interface ILicenseControlService
    {
        Task RefreshAsync();

        Task RefreshIfRequiredAsync();

        Task ResetAsync(string licenseHash);

        string GetLicenseHash();

        Task<bool> IsLicenseHashValidAsync(string licenseHash);

        void DeleteLicense();
    }
}
