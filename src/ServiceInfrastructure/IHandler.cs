/*
 * One step of a DependencySequence run. The sequence sets SkipFullProcessing before Handle and
 * IsProcessed after it.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using MiveNo.Data;

    public interface IHandler<TRequest, TResult, TState>
        where TRequest : IConfiguration
        where TResult : IConfiguration
        where TState : IHandlersProcessingState<TRequest, TResult>
    {
        bool IsProcessed { get; set; }

        bool SkipFullProcessing { get; set; }

        Task Handle(TState state);
    }
}
