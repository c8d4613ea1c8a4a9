/*
 * Answers license queries from a lazily filled in-memory cache of license objects. On first access
 * the cache is filled from the single database license record, which is accepted only when its
 * signature verifies, is converted into license info objects and is then extended by a built-in
 * free payment-matching license. Every lookup builds a compare object of the requested type,
 * optionally filled through a delegate or a property-name dictionary, and picks the cached entry
 * whose Equals accepts it. ClearCache drops the cache so that the next query reads the database
 * again.
 */
using CYLATRO.Wawi.License.BusinessLogic;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.BusinessLogic;
using CYLATRO.Wawi.License.Contracts.Repository;
using CYLATRO.Wawi.License.Domain;
using CYLATRO.Wawi.License.Repository;
using cylatroDatabase.classes.cylatroDBClasses;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LicenseResources = CYLATRO.Wawi.License.Properties.LicenseResources;
using License = CYLATRO.Wawi.License.Contracts.Model.License;

namespace CYLATRO.Wawi.License
{
    public class LicenseService : ILicenseService
    {
        #region Fields

        private static readonly ILogger Logger = LogManager.GetLogger("LicenseService");

        /// <summary>
        /// Holds the instance that GetInstance creates with the production dependencies. Instances
        /// made through the public constructor are separate from it.
        /// </summary>
        private static LicenseService _instance;

        private readonly IDatabaseContext _databaseContext;

        private readonly ILicenseConverter LicenseConverter;

        private readonly ISignatureValidator SignatureValidator;

        /// <summary>
        /// Receives one message for each error a compare object reports in its state check. It is
        /// internal so that it can be replaced.
        /// </summary>
        internal ILicenseLogger _licenseLogger;

        /// <summary>
        /// Null means the cache is not loaded yet. After a load through CachedLicenses it holds the
        /// converted database licenses plus the free license.
        /// </summary>
        private LicenseInfoBase[] _cachedLicenses;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Test Constructor --> Es sollte vor allem Unittests ermöglicht werden
        /// </summary>
        /// <param name="databaseContext"></param>
        /// <param name="licenseConverter"></param>
        /// <param name="signatureValidator"></param>
        public LicenseService(IDatabaseContext databaseContext, ILicenseConverter licenseConverter, ISignatureValidator signatureValidator)
        {
            _databaseContext = databaseContext;
            LicenseConverter = licenseConverter;
            SignatureValidator = signatureValidator;
            // The logger shares the injected database context.
            _licenseLogger = new LicenseLogger(_databaseContext, Logger);
        }

        private LicenseService()
        {
            // Production wiring: the database context runs units of work on a repository context
            // that wraps a DbLicenseRepository.
            _databaseContext = new DatabaseContext(new RepositoryContext(new DbLicenseRepository()));
            LicenseConverter = new LicenseConverter();
            SignatureValidator = new SignatureValidator();
            _licenseLogger = new LicenseLogger(_databaseContext, Logger);
        }

        /// <summary>
        /// Erzeugt die Singleton-Instanz, falls noch nicht vorhanden und gibt diese zurück.
        /// </summary>
        /// <returns></returns>
        public static LicenseService GetInstance()
        {
            // The instance is created on the first call, and every later call returns that same
            // object.
            return _instance ?? (_instance = new LicenseService());
        }

        #endregion Constructor

        #region Public Properties

        internal LicenseInfoBase[] CachedLicenses
        {
            get
            {
                if (_cachedLicenses == null)
                {
                    // ReadLicenses must run first because AddFreeLicenses copies the array it
                    // assigns. If ReadLicenses throws, the field stays null and the next access
                    // tries the load again.
                    ReadLicenses();
                    AddFreeLicenses();
                }
                return _cachedLicenses;
            }

            // Assigning null, as ClearCache does, forces a reload on the next read.
            set => _cachedLicenses = value;
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Gibt die aller gelesen Lizenzen zurück
        /// </summary>
        /// <returns></returns>
        public List<LicenseInfoBase> GetAllLicenses()
        {
            if (CachedLicenses.Length == 0)
            {
                return new List<LicenseInfoBase>();
            }
            // Returns a new list on each call, so callers that change it leave the cache
            // untouched.
            return CachedLicenses.ToList();
        }

        /// <summary>
        /// Leert den Cache um die Lizenzen nach einem Update neu zu lesen
        /// </summary>
        public void ClearCache() => CachedLicenses = null;

        /// <summary>
        /// Prüft ob die angegebene Lizenz vorhanden ist
        /// </summary>
        /// <param name="setter"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool LicenseExists<T>(Action<T> setter = null) where T : LicenseInfoBase, new()
        {
            return TryGetLicense(out T _, setter);
        }

        /// <summary>
        /// Prüft ob die angegebene Lizenz vorhanden ist
        /// </summary>
        /// <param name="setter"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool LicenseExists(Type type, Dictionary<string, object> setter = null)
        {
            return TryGetLicense(type, out LicenseInfoBase _, setter);
        }

        /// <summary>
        /// Prüft ob die angegebene Lizenz vorhanden ist und valide ist
        /// </summary>
        /// <param name="setter"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool LicenseExistsAndIsValid<T>(Action<T> setter = null) where T : LicenseInfoBase, new()
        {
            // IsValid is evaluated only when a matching license was found, because of the
            // short-circuit &&.
            return TryGetLicense(out T licenseInfo, setter) && licenseInfo.IsValid();
        }

        public bool LicenseExistsAndIsValid<T>(out string error, Action<T> setter = null) where T : LicenseInfoBase, new()
        {
            // On a miss, error holds the message from LicenseExistsInternal. When the license is
            // found, IsValid(out error) overwrites it with its own text.
            return TryGetLicenseInternal(out T licenseInfo, out error, setter) && licenseInfo.IsValid(out error);
        }

        /// <summary>
        /// Prüft ob die angegebene Lizenz vorhanden ist und valide ist
        /// </summary>
        /// <param name="setter"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool LicenseExistsAndIsValid(Type type, Dictionary<string, object> setter = null)
        {
            return TryGetLicense(type, out LicenseInfoBase licenseInfo, setter) && licenseInfo.IsValid();
        }

        public bool LicenseExistsAndIsValid(Type type, out string error, Dictionary<string, object> setter = null)
        {
            // Same sequence as the generic overload, but the compare object is created by
            // reflection from the given type.
            return TryGetLicenseInternal(type, out LicenseInfoBase licenseInfo, out error, setter) && licenseInfo.IsValid(out error);
        }

        public LicenseInfoBase GetLicense<T>(Action<T> setter = null) where T : LicenseInfoBase, new()
        {
            // Returns null when no cached license matches the request.
            return TryGetLicense(out T licenseInfo, setter) ? licenseInfo : null;
        }

        public LicenseInfoBase GetLicense(Type type, Dictionary<string, object> setter = null)
        {
            return TryGetLicense(type, out LicenseInfoBase licenseInfo, setter) ? licenseInfo : null;
        }

        /// <summary>
        /// Sucht nach der gewünschten Lizenz und gibt diese mir dem gewünschtem Objekt zurück
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="licenseInfo"></param>
        /// <param name="setter"></param>
        /// <returns></returns>
        public bool TryGetLicense<T>(out T licenseInfo, Action<T> setter = null) where T : LicenseInfoBase, new()
        {
            // Discards the error text, so callers only learn whether a match exists.
            return TryGetLicenseInternal(out licenseInfo, out _, setter);
        }

        /// <summary>
        /// Sucht nach der gewünschten Lizenz und gibt diese mir dem gewünschtem Objekt zurück
        /// </summary>
        /// <param name="type"></param>
        /// <param name="licenseInfo"></param>
        /// <param name="setter"></param>
        /// <returns></returns>
        public bool TryGetLicense(Type type, out LicenseInfoBase licenseInfo, Dictionary<string, object> setter = null)
        {
            return TryGetLicenseInternal(type, out licenseInfo, out _, setter);
        }

        public List<LicenseLog> GetLicenseLog()
        {
            List<cylatroLizenzlogBase> dbLogs = null;
            // The delegate runs synchronously inside Execute while the connection is open, so
            // dbLogs is set before the conversion below.
            _databaseContext.Execute(delegate (IRepositoryContext context)
            {
                dbLogs = context.DbLicenseRepository.GetLicenseLogs();
            });
            return LicenseConverter.ConvertToLicenseLog(dbLogs);

        }
        #endregion Public Methods

        #region Private Methods

        private bool TryGetLicenseInternal<T>(out T licenseInfo, out string error, Action<T> setter = null) where T : LicenseInfoBase, new()
        {
            // The compare object comes from the parameterless constructor of T and is then
            // adjusted by the setter. Whether it matches a cached entry is decided by the Equals
            // of the license types.
            var licenseCompare = CreateCompareObject(setter);

            if (LicenseExistsInternal(licenseCompare, out error))
            {
                // LicenseExistsInternal returns only a flag, so the matching entry is looked up
                // again here.
                licenseInfo = (T)CachedLicenses.First(l => l.Equals(licenseCompare));
                return true;
            }
            licenseInfo = null;
            return false;
        }

        private bool TryGetLicenseInternal(Type type, out LicenseInfoBase licenseInfo, out string error, Dictionary<string, object> setter = null)
        {
            // Reflection variant for callers that know the license type only at run time; the
            // setter keys are property names.
            var licenseCompare = CreateCompareObject(type, setter);
            if (LicenseExistsInternal(licenseCompare, out error))
            {
                licenseInfo = CachedLicenses.First(l => l.Equals(licenseCompare));
                return true;
            }

            licenseInfo = null;
            return false;
        }

        private bool LicenseExistsInternal(LicenseInfoBase licenseCompare, out string error)
        {
            error = string.Empty;
            // An empty cache returns false with an empty error, so callers get no message.
            if (CachedLicenses.Length == 0)
            {
                return false;
            }

            // The compare object must first pass its own state check. If it fails, each reported
            // error is logged and a formatted no-license message is returned instead of a search.
            if (!licenseCompare.CheckObjectState(out List<string> errors))
            {
                if (errors.Count > 0)
                {
                    errors.ForEach(x => _licenseLogger.LogError(x));
                }
                error = string.Format(LicenseResources.LicenseService_Error_NoLicenseFound, licenseCompare);
                return false;
            }

            var result = CachedLicenses.Any(l => l.Equals(licenseCompare));
            // For connector licenses a miss is explained further through CheckConnectorLicense.
            if (!result && licenseCompare is LicenseInfoConnector licenseCompareConnector)
            {
                error = CheckConnectorLicense(licenseCompareConnector);
            }
            return result;
        }

        private string CheckConnectorLicense(LicenseInfoConnector licenseCompare)
        {
            // Example: a connector with shop type A is requested for domain X. If the cache holds
            // a connector for X with shop type B, the message names the invalid type A and the
            // licensed type B, taken from the first match. If no connector exists for X, the
            // missing-license message is returned.
            var sameDomains = CachedLicenses.OfType<LicenseInfoConnector>().Where(x=>LicenseInfoConnector.DomainEquals(x.Domain, licenseCompare.Domain)).ToList();
            if (sameDomains.Any())
            {
                return string.Format(LicenseResources.LicenseService_Notice_Connector_ShopTypeNotValid, licenseCompare.ShopType, licenseCompare.Domain, sameDomains.First().ShopType);
            }
            else
            {
                return string.Format(LicenseResources.LicenseService_Notice_Connector_LizenzMissing, licenseCompare.Domain);
            }
        }


        /// <summary>
        /// Liest und speichert alle Lizenzen im Cache
        /// </summary>
        internal void ReadLicenses()
        {
            cylatroLizenzBase dbLicense = null;
            _databaseContext.Execute(delegate (IRepositoryContext context)
            {
                dbLicense = context.DbLicenseRepository.GetLicense();
            });
            // A missing record, or one without a license blob, is logged at debug level and yields
            // an empty cache; it is not treated as an error.
            if (dbLicense?.bLizenzen == null)
            {
                Logger.Debug("Keine Lizenzen vorhanden. (tLizenz oder tLizenz.bLizenzen ist leer)");
                _cachedLicenses = new LicenseInfoBase[0];
                return;
            }
            // The signature is checked over the raw license bytes before any conversion. On
            // failure the cache stays empty, so every lookup reports the license as missing.
            if (!SignatureValidator.Verify(dbLicense.bLizenzen, dbLicense.bSignatur))
            {
                Logger.Error("Signatur ist nicht Valide");
                _cachedLicenses = new LicenseInfoBase[0];
                return;
            }

            try
            {
                // Conversion runs in two steps: first the raw data into license models, then those
                // models into typed license info objects.
                var licenses = LicenseConverter.ConvertLicenses(dbLicense.bLizenzen);
                _cachedLicenses = LicenseConverter.ConvertAllToLicenseInfo(licenses);
            }
            catch (Exception x)
            {
                Logger.Error(x);
                // The exception is rethrown after logging, and _cachedLicenses keeps its previous
                // value.
                throw;
            }
        }

        /// <summary>
        /// Fügt Lizenzen welche im Wawi verwendet werden aber nicht in der DB vorhanden sind im Cache hinzu
        /// </summary>
        private void AddFreeLicenses()
        {
            // The array is copied into a list because an array cannot grow.
            var licenses = _cachedLicenses.ToList();

            //Wawi Zahlungsabgleich
            var freeZahlungAbgleich = new Contracts.Model.License
            {
                nActive = 1,
                oApplication = new()
                {
                    cDescription = "Zahlungsmodul(Free)"
                }
            };
            // The free license is added unconditionally, so after a load through CachedLicenses
            // the cache holds at least this one entry.
            licenses.Add(new LicenseInfoZahlungsabgleichFree(freeZahlungAbgleich));

            _cachedLicenses = licenses.ToArray();
        }

        internal static void ObjectSetter(object obj, Dictionary<string, object> setter)
        {
            foreach (var set in setter)
            {
                // Only public properties matching the key name exactly are set. A value is applied
                // only when its run-time type equals the property type. An int for a long
                // property, or a null value (whose GetType yields null), is skipped silently, as
                // are unknown keys.
                var property = obj.GetType().GetProperty(set.Key);
                if (property != null && property.PropertyType == set.Value?.GetType())
                {
                    property.SetValue(obj, set.Value);
                }
            }
        }

        internal LicenseInfoBase CreateCompareObject(Type type, Dictionary<string, object> setter = null)
        {
            // Activator needs a parameterless constructor. If the created object is not a
            // LicenseInfoBase, the as-cast returns null.
            var licenseCompare = Activator.CreateInstance(type);
            if (setter != null)
            {
                ObjectSetter(licenseCompare, setter);
            }
            return licenseCompare as LicenseInfoBase;
        }

        internal T CreateCompareObject<T>(Action<T> setter = null) where T : LicenseInfoBase, new()
        {
            var licenseCompare = new T();
            // Without a setter, the compare object keeps its default values.
            setter?.Invoke(licenseCompare);
            return licenseCompare;
        }

        #endregion Private Methods
    }
}
