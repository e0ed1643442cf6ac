/*
 * Base for handlers without a repository. The sequence sets SkipFullProcessing before Handle runs
 * and IsProcessed after it completes, and subclasses supply Handle.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using MiveNo.Data;

    public abstract class Handler<TRequest, TResult, TState> : IHandler<TRequest, TResult, TState>
        where TRequest : IConfiguration
        where TResult : IConfiguration
        where TState : IHandlersProcessingState<TRequest, TResult>
    {
        public bool IsProcessed { get; set; }

        public bool SkipFullProcessing { get; set; }

        public abstract Task Handle(TState state);
    }
}
