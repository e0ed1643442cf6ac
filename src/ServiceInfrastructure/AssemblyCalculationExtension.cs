/*
 * Registers AssemblyCalculationService<T> as the scoped implementation of
 * IAssemblyCalculationService<T>, so each DI scope gets its own instance.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using Microsoft.Extensions.DependencyInjection;
    using MiveNo.Data;

    public static class AssemblyCalculationExtension
    {
        public static IServiceCollection AddAssemblyCalculations<T>(this IServiceCollection services)
            where T : IConfiguration
        {
            return services.AddScoped<IAssemblyCalculationService<T>, AssemblyCalculationService<T>>();
        }
    }
}
