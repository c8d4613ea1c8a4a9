/*
 * Keeps the locally stored license record in step with the license server and exposes the stored
 * license hash. The refresh and reset methods read the stored record through the database context
 * and pass its id and token to UpdateLicenseAsync. That method fetches from the provider, then
 * saves the record or, after a grace period, deletes it, and finally clears the license service
 * cache and the cached hash. The hash is cached in a field and reloaded lazily through
 * LicenseHash, so every write path resets that field to null. Events go to the license logger,
 * which also records them in the database.
 */
using System;
using System.Threading.Tasks;
using cylatroDatabase.classes.cylatroDBClasses;
using CYLATRO.Wawi.License.BusinessLogic;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.BusinessLogic;
using CYLATRO.Wawi.License.Contracts.Model;
using CYLATRO.Wawi.License.Contracts.Provider;
using CYLATRO.Wawi.License.Contracts.Repository;
using CYLATRO.Wawi.License.Properties;
using NLog;

namespace CYLATRO.Wawi.License
{
    public class LicenseControlService : ILicenseControlService
    {
        /// <summary>
        /// Days a stored license may stay after a failed server fetch before UpdateLicenseAsync
        /// deletes it.
        /// </summary>
        private const int LizenzenLoeschenNachTagen = 7;
        /// <summary>
        /// Minimum age in hours of the stored record before RefreshIfRequiredAsync contacts the
        /// server.
        /// </summary>
        private const int RefreshIntervalInHours = 24;
        /// <summary>
        /// Cached copy of the stored cAuthId; null means it has not been loaded yet or was cleared
        /// after an update or delete.
        /// </summary>
        private string _licenseHash;
        private readonly IDatabaseContext _databaseContext;
        private readonly ILicenseProvider _licenseProvider;
        /// <summary>
        /// Internal and not readonly, so code in the same assembly can replace the logger after
        /// construction.
        /// </summary>
        internal ILicenseLogger Logger;
        private readonly ILicenseConverter LicenseConverter;
        private readonly ILicenseService _licenseService;

        public LicenseControlService(IDatabaseContext databaseContext, ILicenseProvider licenseProvider, ILicenseConverter licenseConverter, ILicenseService licenseService)
        {
            _databaseContext = databaseContext;
            _licenseProvider = licenseProvider;
            LicenseConverter = licenseConverter;
            _licenseService = licenseService;
            Logger = new LicenseLogger(_databaseContext, LogManager.GetLogger("LicenseControlService"));
        }

        internal string LicenseHash
        {
            get
            {
                // When no license is stored, ReadLicenseHash leaves the field null, so each later
                // read queries the database again until a license exists.
                if (_licenseHash == null)
                {
                    ReadLicenseHash();
                }

                return _licenseHash;
            }
            set { _licenseHash = value; }
        }

        /// <summary>
        /// Forces a server fetch whatever the record's age. With nothing stored there is no id to
        /// send, so only a notice is logged.
        /// </summary>
        public async Task RefreshAsync()
        {
            cylatroLizenzBase license = null;
            _databaseContext.Execute(context =>
            {
                license = context.DbLicenseRepository.GetLicense();
            });
            if (license == null)
            {
                Logger.LogNotice(LicenseResources.LicenseControlService_Notice_KeineLizenzen);
                return;
            }
            await UpdateLicenseAsync(license.cAuthId, license.cAuthToken).ConfigureAwait(false);
        }

        public async Task RefreshIfRequiredAsync()
        {
            cylatroLizenzBase license = null;
            _databaseContext.Execute(context =>
            {
                license = context.DbLicenseRepository.GetLicense();
            });
            if (license == null)
            {
                Logger.LogNotice(LicenseResources.LicenseControlService_Notice_KeineLizenzen);
                return;
            }
            // dDatum is compared with local time. A record dated yesterday 10:00, checked today at
            // 09:00, is 23 hours old and so later than now minus 24 hours, and no fetch happens.
            if (license.dDatum > DateTime.Now.AddHours(-RefreshIntervalInHours))
            {
                Logger.LogNotice(LicenseResources.LicenseControlService_Notice_AktualisierungNochNichtErforderlich);
                return;
            }
            await UpdateLicenseAsync(license.cAuthId, license.cAuthToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches a license for a hash supplied by the caller. The stored token is reused only
        /// when the stored record has the same id, compared case-sensitively; otherwise null is
        /// sent as the token.
        /// </summary>
        public async Task ResetAsync(string licenseHash)
        {
            if (string.IsNullOrWhiteSpace(licenseHash))
            {
                throw new ArgumentNullException("licenseHash");
            }
            cylatroLizenzBase license = null;
            _databaseContext.Execute(context =>
            {
                license = context.DbLicenseRepository.GetLicense();
            });
            string licenseToken = null;
            if (license != null && license.cAuthId.Equals(licenseHash))
            {
                licenseToken = license.cAuthToken;
            }
            await UpdateLicenseAsync(licenseHash, licenseToken).ConfigureAwait(false);
        }

        public string GetLicenseHash()
        {
            return LicenseHash;
        }

        /// <summary>
        /// Only asks the server; nothing is stored or cached. Whitespace-only input is rejected
        /// with ArgumentNullException, the same as null.
        /// </summary>
        public async Task<bool> IsLicenseHashValidAsync(string licenseHash)
        {
            if (string.IsNullOrWhiteSpace(licenseHash))
            {
                throw new ArgumentNullException("licenseHash");
            }
            ResponseLicense licenseResponse = await _licenseProvider.CheckLicenseAsync(licenseHash);
            if (!licenseResponse.IsValid)
            {
                Logger.LogError(licenseResponse.Message);
                return false;
            }
            return true;
        }

        #region Privat

        public void DeleteLicense()
        {
            _databaseContext.Execute(context => context.DbLicenseRepository.DeleteLicense());
            // Clearing the cached hash makes the next LicenseHash read go back to the database and
            // find that no license remains.
            _licenseHash = null;
        }
        private void ReadLicenseHash()
        {
            cylatroLizenzBase dbLicense = null;
            _databaseContext.Execute(context =>
            {
                dbLicense = context.DbLicenseRepository.GetLicense();
            });
            if (dbLicense != null)
            {
                _licenseHash = dbLicense.cAuthId;
            }
        }

        private async Task UpdateLicenseAsync(string licenseHash, string licenseToken)
        {
            ResponseGetLicenses response = await _licenseProvider.GetLicensesAsync(licenseHash, licenseToken).ConfigureAwait(false);
            if (!response.IsValid)
            {
                // A rejected token gets exactly one retry without a token, and any other failure
                // message skips the retry. The match is on the message text, ignoring case.
                if (response.Message.Equals(LicenseResources.LicenseServerResponse_Error_TokenNotValid, StringComparison.CurrentCultureIgnoreCase))
                {
                    Logger.LogError(response.Message);
                    Logger.LogNotice(LicenseResources.LicenseControlService_Notice_FalschesToken_Retry);
                    response = await _licenseProvider.GetLicensesAsync(licenseHash, null).ConfigureAwait(false);
                }
            }
            if (response.IsValid)
            {
                cylatroLizenzBase newLicense = LicenseConverter.ConvertToDbObject(response);
                cylatroLizenzBase savedLicense = null;
                _databaseContext.Execute(context =>
                {
                    context.DbLicenseRepository.UpdateLicense(newLicense);
                    // Reads the record back straight after saving so that CompareLicense can
                    // detect a write that did not persist.
                    savedLicense = context.DbLicenseRepository.GetLicense();
                });
                CompareLicense(newLicense, savedLicense);
            }
            else
            {
                Logger.LogError(response.Message);
                cylatroLizenzBase license = null;
                _databaseContext.Execute(context =>
                {
                    license = context.DbLicenseRepository.GetLicense();
                });
                // Example: after a failed fetch, a record dated 10 days ago is older than now
                // minus 7 days and is deleted, while one dated 3 days ago is kept.
                if (license != null && license.dDatum < DateTime.Now.AddDays(-LizenzenLoeschenNachTagen))
                {
                    DeleteLicense();
                }
            }

            // Runs on both success and failure, so the license service and the hash are reloaded
            // from the database on their next use.
            _licenseService.ClearCache();
            _licenseHash = null;
        }

        /// <summary>
        /// Only logs: a mismatch neither throws nor undoes the save.
        /// </summary>
        private void CompareLicense(cylatroLizenzBase newLicense, cylatroLizenzBase savedLicense)
        {
            // When nothing was read back, only a notice is logged if nothing was meant to be saved
            // either; otherwise the save is also reported as failed.
            if (savedLicense == null)
            {
                Logger.LogNotice(LicenseResources.LicenseControlService_Notice_KeineLizenzen);
                if (newLicense == null)
                {
                    return;
                }
                Logger.LogError(LicenseResources.LicenseControlService_Error_LizenzenWurdenNichtGespeichert);
                return;
            }
            // A difference in date, token, signature bytes or license bytes counts as a license
            // that was not saved.
            if (!newLicense.dDatum.Equals(savedLicense.dDatum)
                || newLicense.cAuthToken != savedLicense.cAuthToken
                || !newLicense.bSignatur.SequenceEquals(savedLicense.bSignatur)
                || !newLicense.bLizenzen.SequenceEquals(savedLicense.bLizenzen))
            {
                Logger.LogError(LicenseResources.LicenseControlService_Error_LizenzenWurdenNichtGespeichert);
            }
        }

        #endregion
    }
}
