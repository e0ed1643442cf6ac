/*
 * Base for test handlers that offer one enum-like choice. OptionsExpression points at the result's
 * list of selectable entities, and ValueExpression points at the selected value on both request
 * and result. Handle either copies the request's value on the short path or loads the options and
 * the selected value. PostProcessBranching then splits the state into one deep clone per permitted
 * option, each with that option selected and logged, so tests can walk every combination.
 */
using Force.DeepCloner;
using MiveNo.Data;
using MiveNo.Data.Access.Base.GroupRepositories;
using MiveNo.Data.Access.Base.Repositories;
using System.Linq.Expressions;

namespace MiveNo.Basket.ServiceInfrastructure
{
    public abstract partial class TestableEnumHandler<TRequest, TResult, TSelection, TState, TEntity, TValue, TRepository, TRepositorySource>
        : TestableHandler<TRequest, TResult, TState, TRepositorySource>
        where TRequest : TSelection
        where TResult : TSelection
        where TSelection : IConfigurationSelection
        where TState : ITestableHandlersProcessingState<TRequest, TResult>
        where TEntity : class, IRegularEnumEntity<TValue>
        where TValue : struct
        where TRepository : IRepository<TEntity, TEntity, TResult>
        where TRepositorySource : IConfiguratorOptionsRepository
    {
        public Expression<Func<TResult, IList<TEntity>>> OptionsExpression { get; }

        public Expression<Func<TSelection, TValue?>> ValueExpression { get; }

        protected TestableEnumHandler(
            TRepositorySource repositorySource,
            Expression<Func<TResult, IList<TEntity>>> optionsExpression,
            Expression<Func<TSelection, TValue?>> valueExpression)
            : base(
                repositorySource)
        {
            this.OptionsExpression = optionsExpression ?? throw new ArgumentNullException(nameof(optionsExpression));
            this.ValueExpression = valueExpression ?? throw new ArgumentNullException(nameof(valueExpression));
        }

        public override async Task Handle(TState state)
        {
            // DependencySequence sets this for handlers that come before the one linked to the
            // changed property. The request's choice is carried over without loading options.
            if (this.SkipFullProcessing)
            {
                this.DoAssignmentsOnShortProcessing(state);
                return;
            }

            // Subclasses can return true to skip loading, and the same answer then allows empty
            // options.
            if (this.SkippingRepositoryCallPredicate(state))
            {
                return;
            }

            await this.GetAndSetOptionsAndSelectedValue(state);
        }

        private async Task GetAndSetOptionsAndSelectedValue(TState state)
        {
            var options = await this.RepositorySource.Get<TRepository>().GetAllAsync(state.Result);
            state.Result.SetPropertyValue(this.OptionsExpression, options);

            // With no options nothing is selected.
            var requestedValue = PropertyAccessLambdaExtensions.GetPropertyValue(state.Request, this.ValueExpression);
            var selectedValue = options.GetDefaultParameterById(requestedValue, null);
            PropertyAccessLambdaExtensions.SetPropertyValue(state.Result, this.ValueExpression, selectedValue);
        }

        protected virtual void DoAssignmentsOnShortProcessing(TState state)
        {
            // ValueExpression is declared on TSelection, which both request and result derive
            // from, so one lambda reads the request and writes the result.
            var selectedValue = PropertyAccessLambdaExtensions.GetPropertyValue(state.Request, this.ValueExpression);
            PropertyAccessLambdaExtensions.SetPropertyValue(state.Result, this.ValueExpression, selectedValue);
        }

        protected virtual bool SkippingRepositoryCallPredicate(TState state)
        {
            return false;
        }

        public override bool AllowEmptyOptions(TState state)
        {
            return this.SkippingRepositoryCallPredicate(state);
        }

        public override List<Type>? UsedRepositoriesTypes => new List<Type> { typeof(TRepository) };
        protected override List<Expression<Func<TResult, object>>> ImpactedProperties => null;

        /// <summary>
        /// When the base gives no names, this falls back to the name of the property
        /// ValueExpression points at.
        /// </summary>
        public override List<string> ImpactedPropertiesNames =>
            base.ImpactedPropertiesNames
            ?? new List<string> { PropertyAccessLambdaExtensions.GetPropertyInfo(this.ValueExpression).Name };

        public override List<TState>? PostProcessBranching(TState state, object processingLogicData)
        {
            var options = state.Result.GetPropertyValue(this.OptionsExpression);

            options = this.FilterOptions(options, processingLogicData);

            // Each clone is independent, so setting its value leaves the state and the other
            // branches unchanged. Null options give null instead of a list.
            return options?.Select(x =>
            {
                var clone = state.DeepClone();
                clone.Result.SetPropertyValue(this.ValueExpression, x.IdEnum);
                clone.Log?.AppendLine($"{(this.ValueExpression.Body as MemberExpression)?.Member.Name} = {x.IdEnum} ({x.IdInt})");

                return clone;
            }).ToList();
        }

        protected virtual IList<TEntity> FilterOptions(IList<TEntity> options, object processingLogicData)
        {
            if (options == null || !options.Any())
            {
                return options;
            }

            // Only an int[] filters the options; anything else, including null, keeps them all.
            // With options whose IdInt values are 1, 2 and 3 and ids [1, 3], two branches are
            // produced.
            if (!(processingLogicData is int[] ids))
            {
                return options;
            }

            var filteredOptions = options.Where(x => ids.Contains(x.IdInt)).ToList();

            return filteredOptions;
        }
    }
}
