/*
 * Holds the current database session and passes it to the license repository whenever it changes,
 * so code inside a unit of work reaches the repository through one context.
 */
using CYLATRO.Wawi.License.Contracts.Repository;
using cylatroDatabase.classes;
using CYLATRO.Database;

namespace CYLATRO.Wawi.License.Repository
{
    public class RepositoryContext : IRepositoryContext
    {
        private DatabaseConnection _session;

        public DatabaseConnection Session
        {
            get => _session;
            set
            {
                // Assigning the same session again does nothing and leaves the repository
                // untouched.
                if (value == Session)
                {
                    return;
                }
                _session = value;
                // The repository's Session is kept in step with this one, which is what lets its
                // methods pass their Session checks.
                DbLicenseRepository.Session = _session;
            }
        }

        public IDbLicenseRepository DbLicenseRepository { get; }

        public RepositoryContext(IDbLicenseRepository dbLicenseRepository)
        {
            DbLicenseRepository = dbLicenseRepository;
        }
    }
}
