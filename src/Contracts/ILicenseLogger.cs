/*
 * Logs license events as exceptions, errors, notices or warnings.
 */
using System;

namespace CYLATRO.Wawi.License.Contracts
{
    public interface ILicenseLogger
    {
        void LogException(Exception exception);

        void LogError(string message);

        void LogNotice(string message);

        void LogWarning(string message);
    }
}
