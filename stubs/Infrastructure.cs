// Stand-in for the Wawi host's module contracts (CYLATRO.Infrastructure): the host creates each IModule with its
// ITypeRegistrar and calls Initialize(), which registers the module's services in the host's container.
namespace CYLATRO.Infrastructure.Modularity
{
    public interface IModule
    {
        void Initialize();

        void Shutdown();
    }
}

namespace CYLATRO.Infrastructure.Ioc
{
    public interface ITypeRegistrar
    {
        /// <summary>
        /// Registriert TImplementation als eine gemeinsame Instanz für TInterface.
        /// </summary>
        void RegisterTypeInstance<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface;

        /// <summary>
        /// Registriert T, bei jeder Anforderung wird eine neue Instanz erzeugt.
        /// </summary>
        void RegisterType<T>() where T : class;
    }
}
