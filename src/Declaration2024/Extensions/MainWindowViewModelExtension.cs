using Declaration2024.Services;
using InputClasses;
using Microsoft.Extensions.DependencyInjection;

namespace Declaration2024.Extensions
{
    public static class MainWindowViewModelExtension
    {
        /// <summary>
        /// Singletons, because App resolves each service several times and every part must share
        /// one declaration and one window service.
        /// </summary>
        public static void AddCommonServices(this IServiceCollection collection)
        {
            collection.AddSingleton<IService>(new Service(new DeclarationClass()));
            collection.AddSingleton<IWindowService, WindowsService>();
        }
    }
}
