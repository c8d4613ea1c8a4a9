/*
 * Calls to the license server: checking a license hash, and fetching licenses for a hash,
 * optionally with a token.
 */
using System.Threading.Tasks;
using CYLATRO.Wawi.License.Contracts.Model;

namespace CYLATRO.Wawi.License.Contracts.Provider
{
    public interface ILicenseProvider
    {
        Task<ResponseLicense> CheckLicenseAsync(string licenseHash);

        Task<ResponseGetLicenses> GetLicensesAsync(string licenseHash, string licenseToken = null);
    }
}
