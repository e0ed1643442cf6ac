/*
 * The assembly calculation service that AddAssemblyCalculations registers, one per DI scope.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    public interface IAssemblyCalculationService<T>
    {
    }

    public class AssemblyCalculationService<T> : IAssemblyCalculationService<T>
    {
    }
}
