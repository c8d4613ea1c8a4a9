/*
 * Wires the license feature into the host's dependency container. When the host calls Initialize,
 * RegisterTypes binds each license interface to its implementation in the registrar passed to the
 * constructor. FileName and Name give the module's assembly path and its fixed name.
 */
using CYLATRO.Infrastructure.Ioc;
using CYLATRO.Infrastructure.Modularity;
using CYLATRO.Wawi.License.BusinessLogic;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Contracts.BusinessLogic;
using CYLATRO.Wawi.License.Contracts.Model.Web;
using CYLATRO.Wawi.License.Contracts.Provider;
using CYLATRO.Wawi.License.Contracts.Repository;
using CYLATRO.Wawi.License.Provider;
using CYLATRO.Wawi.License.Repository;

namespace CYLATRO.Wawi.License
{
    public class LicenseModule : IModule
    {
        private readonly ITypeRegistrar _typeRegistrar;

        public LicenseModule(ITypeRegistrar typeRegistrar)
        {
            _typeRegistrar = typeRegistrar;
        }

        #region Methoden

        private void RegisterTypes(ITypeRegistrar typeRegistrar)
        {
            //Services
            typeRegistrar.RegisterTypeInstance<ILicenseService, LicenseService>();
            typeRegistrar.RegisterTypeInstance<ILicenseControlService, LicenseControlService>();
            //Repository
            typeRegistrar.RegisterTypeInstance<IDatabaseContext, DatabaseContext>();
            // Registered by concrete type only, with no interface, unlike the other entries.
            typeRegistrar.RegisterType<RepositoryContext>();
            typeRegistrar.RegisterTypeInstance<IDbLicenseRepository, DbLicenseRepository>();
            //Provider
            typeRegistrar.RegisterTypeInstance<ILicenseProvider, LicenseProvider>();
            typeRegistrar.RegisterTypeInstance<IHttpClientFactory, HttpClientFactory>();

            typeRegistrar.RegisterTypeInstance<ILicenseConverter, LicenseConverter>();
            typeRegistrar.RegisterTypeInstance<ISignatureValidator, SignatureValidator>();
        }
        #endregion
        #region IModule

        public void Initialize()
        {
            RegisterTypes(_typeRegistrar);
        }

        /// <summary>
        /// Does nothing, so no registrations are undone on shutdown.
        /// </summary>
        public void Shutdown()
        {
        }
        #endregion

        /// <summary>
        /// Full disk path of the assembly that contains LicenseModule.
        /// </summary>
        public static string FileName
        {
            get { return typeof(LicenseModule).Assembly.Location; }
        }

        public static string Name
        {
            get { return "LicenseModule"; }
        }
    }
}
