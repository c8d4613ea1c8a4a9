/*
 * Command-line driver that points the global connection manager at wawi.db, applies the schema
 * script, initializes the LicenseModule on a new TypeRegistrar and resolves the control and
 * license services from it. The first argument picks one verb, whose result is printed as
 * True/False or as tab-separated lines. The exit code is 1 when there are no arguments or the verb
 * is unknown, and 0 otherwise.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CYLATRO.Database;
using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.BusinessLogic;
using cylatroDatabase.classes;

namespace CYLATRO.Wawi.License.Example
{
    /// <summary>
    /// Macht den Teil der Wawi: startet das LicenseModule und führt das Verb der Argumente auf seinen Diensten aus.
    /// </summary>
    public static class Program
    {
        private const string Usage = "Verben: reset KEY | check KEY | refresh | refresh-if-required | hash | delete | licenses | exists APP [Name=Wert ...] | log";

        public static async Task<int> Main(string[] args)
        {
            // Without a verb, only the usage text is printed and the database is never touched.
            if (args.Length == 0)
            {
                Console.WriteLine(Usage);
                return 1;
            }

            // The file path is resolved against the current working directory, whereas the schema
            // script below is read from the application base directory.
            DbConnectionManager.Current = new DbConnectionManager(Path.GetFullPath("wawi.db"));
            using (var connection = new DatabaseConnection(DbConnectionManager.Current.GetDbConnection(), true))
            {
                // Runs the schema script on every start, before any service is resolved, and
                // disposes the connection right after.
                connection.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Repository", "Schema.sql")));
            }

            var registrar = new TypeRegistrar();
            new LicenseModule(registrar).Initialize();
            var controlService = registrar.Resolve<ILicenseControlService>();
            var licenseService = registrar.Resolve<ILicenseService>();

            switch (args[0])
            {
                case "reset":
                    await controlService.ResetAsync(args[1]);
                    break;
                case "check":
                    Console.WriteLine(await controlService.IsLicenseHashValidAsync(args[1]));
                    break;
                case "refresh":
                    await controlService.RefreshAsync();
                    break;
                case "refresh-if-required":
                    await controlService.RefreshIfRequiredAsync();
                    break;
                case "hash":
                    Console.WriteLine(controlService.GetLicenseHash());
                    break;
                case "delete":
                    controlService.DeleteLicense();
                    break;
                case "licenses":
                    foreach (var license in licenseService.GetAllLicenses())
                    {
                        Console.WriteLine($"{license}\t{license.GetCountInfo()}\t{license.GetExpiredInfo()}");
                    }
                    break;
                case "exists":
                    // Each argument after APP is split at its first '=' only, so Name=a=b gives
                    // key Name and value "a=b", and values stay strings. Every such argument needs
                    // an '=' and all names must differ, otherwise the indexing or ToDictionary
                    // throws.
                    var setter = args.Skip(2).Select(a => a.Split('=', 2)).ToDictionary(p => p[0], p => (object)p[1]);
                    // The app name is matched case-insensitively, so "wms" selects LicenseApp.Wms,
                    // and LicenseMapper turns it into the LicenseInfo type that is checked.
                    var exists = licenseService.LicenseExistsAndIsValid(LicenseMapper.GetType(Enum.Parse<LicenseApp>(args[1], true)), out var error, setter);
                    Console.WriteLine($"{exists}\t{error}");
                    break;
                case "log":
                    foreach (var log in licenseService.GetLicenseLog())
                    {
                        Console.WriteLine($"{log.Created}\t{log.Type}\t{log.Message}");
                    }
                    break;
                default:
                    Console.WriteLine(Usage);
                    return 1;
            }
            return 0;
        }
    }
}
