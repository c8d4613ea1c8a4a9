// Stand-in for the Wawi host's registrar (CYLATRO.Infrastructure.Ioc): it hands each registration on to
// Microsoft.Extensions.DependencyInjection, so a program doing the host's part can resolve the module's services.
using Microsoft.Extensions.DependencyInjection;

namespace CYLATRO.Infrastructure.Ioc
{
    public class TypeRegistrar : ITypeRegistrar
    {
        private readonly ServiceCollection _services = new ServiceCollection();

        private ServiceProvider _serviceProvider;

        public void RegisterTypeInstance<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            _services.AddSingleton<TInterface, TImplementation>();
        }

        public void RegisterType<T>() where T : class
        {
            _services.AddTransient<T>();
        }

        /// <summary>
        /// Gibt den registrierten Dienst T zurück; nach der ersten Anforderung gelten keine weiteren Registrierungen.
        /// </summary>
        public T Resolve<T>()
        {
            return (_serviceProvider ??= _services.BuildServiceProvider()).GetRequiredService<T>();
        }
    }
}
