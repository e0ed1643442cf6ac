/*
 * Same handler contract as the repository-less base, plus an options repository passed to the
 * constructor, which DependencySequence resolves from the service provider.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using MiveNo.Data;
    using MiveNo.Data.Access.Base.GroupRepositories;

    public abstract class Handler<TRequest, TResult, TState, TRepositorySource> : IHandler<TRequest, TResult, TState>
        where TRequest : IConfiguration
        where TResult : IConfiguration
        where TState : IHandlersProcessingState<TRequest, TResult>
        where TRepositorySource : IConfiguratorOptionsRepository
    {
        /// <summary>
        /// Set once in the constructor and kept for subclasses to load selectable options from.
        /// </summary>
        protected readonly TRepositorySource RepositorySource;

        protected Handler(TRepositorySource repositorySource)
        {
            this.RepositorySource = repositorySource;
        }

        public bool IsProcessed { get; set; }

        public bool SkipFullProcessing { get; set; }

        public abstract Task Handle(TState state);
    }
}
