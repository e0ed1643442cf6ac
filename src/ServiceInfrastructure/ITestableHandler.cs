/*
 * Extends a handler with hooks for exhaustive testing: the repositories and properties it touches,
 * whether it preselects a value, whether options may be empty, and branching that turns one state
 * into a list of states before or after processing.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using MiveNo.Data;

    public interface ITestableHandler<TRequest, TResult, TState> : IHandler<TRequest, TResult, TState>
        where TRequest : IConfiguration
        where TResult : IConfiguration
        where TState : ITestableHandlersProcessingState<TRequest, TResult>
    {
        bool IsValuePreselectedAutomatically { get; }

        List<Type> UsedRepositoriesTypes { get; }

        List<string> ImpactedPropertiesNames { get; }

        bool SkipBranching(TState state);

        Task CollectFilteringProperties(TState state);

        bool AllowEmptyOptions(TState state);

        List<TState> PreProcessBranching(TState state);

        List<TState> PostProcessBranching(TState state, object processingLogicData);
    }
}
