/*
 * Gives a unit of work access to the license repository.
 */
namespace CYLATRO.Wawi.License.Contracts.Repository
{
    public interface IRepositoryContext
    {
        IDbLicenseRepository DbLicenseRepository { get; }
    }
}
