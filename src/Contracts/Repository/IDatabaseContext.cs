/*
 * Runs a unit of work, handing it a repository context through the callback.
 */
using System;

namespace CYLATRO.Wawi.License.Contracts.Repository
{
    public interface IDatabaseContext
    {
        void Execute(Action<IRepositoryContext> unitOfWork);
    }
}
