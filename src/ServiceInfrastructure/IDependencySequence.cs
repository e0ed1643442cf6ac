/*
 * Fluent builder for a handler run: Init sets the shared state, each Register call adds a handler
 * type and returns the builder for chaining, and Run executes the handlers and returns the state.
 * Sequential handlers are registered with the request properties they depend on, given as
 * expressions; async ones take none.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using MiveNo.Data;
    using System.Linq.Expressions;

    public interface IDependencySequence<TRequest, TResult, TState>
        where TRequest : IConfiguration
        where TResult : IConfiguration
        where TState : IHandlersProcessingState<TRequest, TResult>
    {
        IDependencySequence<TRequest, TResult, TState> Init(TState initialState);

        IDependencySequence<TRequest, TResult, TState> RegisterSequentialHandler<THandler>(params Expression<Func<TRequest, object>>[] properties)
            where THandler : IHandler<TRequest, TResult, TState>;

        IDependencySequence<TRequest, TResult, TState> RegisterAsyncHandler<THandler>()
            where THandler : IHandler<TRequest, TResult, TState>;

        Task<TState> Run();
    }
}
