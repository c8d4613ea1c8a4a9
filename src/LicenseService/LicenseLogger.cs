/*
 * Writes license events both to an NLog logger and, as a row in the license log table, through the
 * database context. Each public log method forwards the message to NLog at the matching level,
 * then finds its caller's name from the stack trace and stores message, type and caller together.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

using NLog;
using cylatroDatabase.classes.cylatroDBClasses;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.Repository;


namespace CYLATRO.Wawi.License
{
    public class LicenseLogger : ILicenseLogger
    {
        private readonly IDatabaseContext _databaseContext;
        private readonly ILogger _logger;

        public LicenseLogger(IDatabaseContext databaseContext, ILogger logger)
        {
            _databaseContext = databaseContext;
            _logger = logger;
        }

        /// <summary>
        /// NoInlining on all four public methods keeps their frames on the stack, which
        /// GetStackTrace relies on when it skips frames.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogException(Exception exception)
        {
            _logger.Error(exception);
            string stackTrace = GetStackTrace();
            Log(exception.Message, LicenseLogType.Error, stackTrace);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogError(string message)
        {
            _logger.Error(message);
            string stackTrace = GetStackTrace();
            Log(message, LicenseLogType.Error, stackTrace);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogNotice(string message)
        {
            _logger.Info(message);
            string stackTrace = GetStackTrace();
            Log(message, LicenseLogType.Notice, stackTrace);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogWarning(string message)
        {
            _logger.Warn(message);
            string stackTrace = GetStackTrace();
            Log(message, LicenseLogType.Warning, stackTrace);
        }

        private void Log(string message, LicenseLogType logType, string stackTrace)
        {
            // Every entry is stamped with local time, and nTyp holds the numeric value of the log
            // type.
            _databaseContext.Execute(context => context.DbLicenseRepository.AddLicenseLog(new cylatroLizenzlogBase
            {
                dDatum = DateTime.Now,
                cLog = message,
                nTyp = (int)logType,
                cAufruf = stackTrace
            }));
        }

       
        private static string GetStackTrace()
        {
            // Skipping two frames drops GetStackTrace and the public log method, so frame 0 is the
            // method that called LogError or one of its siblings.
            MethodBase method = new StackTrace(2, false).GetFrame(0).GetMethod();
            string className = method.ReflectedType.FullName;
            return GetShortClassName(className) + "." + method.Name;
        }
        /// <summary>
        /// Drops leading namespace segments until at most one dot remains. For example,
        /// "CYLATRO.Wawi.License.LicenseControlService" becomes "License.LicenseControlService",
        /// and the caller's method name is then appended after a dot.
        /// </summary>
        private static string GetShortClassName(string classname)
        {
            if (classname.Count(c => c == '.') > 1)
            {
                return GetShortClassName(classname.Substring(classname.IndexOf('.') + 1));
            }
            return classname;
        }

    }
}
