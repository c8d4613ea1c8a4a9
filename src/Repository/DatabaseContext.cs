/*
 * Runs a unit of work against the repositories on a new database connection. The connection comes
 * from the current connection manager and is assigned to the shared repository context before the
 * delegate runs. It is disposed when the delegate returns or throws, so repositories must not keep
 * using the session afterwards.
 */
using CYLATRO.Wawi.License.Contracts.Repository;
using cylatroDatabase.classes;
using CYLATRO.Database;
using System;

namespace CYLATRO.Wawi.License.Repository
{
    public class DatabaseContext : IDatabaseContext
    {
        private readonly RepositoryContext _repositoryContext;

        public DatabaseContext(RepositoryContext repositoryContext)
        {
            _repositoryContext = repositoryContext;
        }

        public void Execute(Action<IRepositoryContext> unitOfWork)
        {
            using (var conn = new DatabaseConnection(DbConnectionManager.Current.GetDbConnection(), true))
            {
                _repositoryContext.Session = conn;
                try
                {
                    unitOfWork(_repositoryContext);
                }
                finally
                {
                    conn.Dispose();
                }
            }
        }
    }
}
