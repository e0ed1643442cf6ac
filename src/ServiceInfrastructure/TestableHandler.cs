/*
 * Base for basket handlers that a test harness can drive: subclasses declare their repository
 * types, impacted result properties and branching hooks. CollectFilteringProperties fetches each
 * declared repository from the repository source by reflection and loads it for the current
 * result. The logging helpers read a request or result property through an expression and append
 * its name and value to the state's log, when the state has one.
 */
using MiveNo.Data;
using MiveNo.Data.Access.Base.GroupRepositories;
using System.Reflection;

namespace MiveNo.Basket.ServiceInfrastructure;

/// <summary>
/// Wrapper for a basket test
/// </summary>
public abstract class TestableHandler<TRequest, TResult, TState, TRepositorySource> :
    Handler<TRequest,
        TResult,
        TState,
        TRepositorySource
    >,
    ITestableHandler<TRequest, TResult, TState>
    where TRequest : IConfiguration
    where TResult : IConfiguration
    where TState : ITestableHandlersProcessingState<TRequest, TResult>
    where TRepositorySource : IConfiguratorOptionsRepository
{
    public abstract bool IsValuePreselectedAutomatically { get; }

    public abstract List<Type> UsedRepositoriesTypes { get; }

    /// <summary>
    /// Optional list of properties for scope optimization
    /// </summary>
    protected abstract List<System.Linq.Expressions.Expression<Func<TResult, Object>>> ImpactedProperties { get; }

    protected TestableHandler(TRepositorySource repositorySource) : base(repositorySource) { }

    public virtual bool SkipBranching(TState state)
    {
        return false;
    }

    public virtual List<string> ImpactedPropertiesNames
    {
        // Returns null rather than an empty list when a subclass supplies no ImpactedProperties;
        // otherwise each expression is resolved to its property name.
        get { return this.ImpactedProperties?.Select(it => PropertyAccessLambdaExtensions.GetPropertyInfo(it).Name).ToList(); }
    }

    public async Task CollectFilteringProperties(TState state)
    {
        // Get is looked up once on the interface and then closed over each declared type below, so
        // the repository types are chosen at run time.
        var methodInfo = typeof(IConfiguratorOptionsRepository).GetMethod(nameof(IConfiguratorOptionsRepository.Get));
        foreach (var type in UsedRepositoriesTypes)
        {
            var repository = methodInfo.MakeGenericMethod(type).Invoke(RepositorySource, null);
            // The repository type is only known at run time, so GetAllAsync is bound dynamically;
            // each call is awaited before the next repository is loaded.
            await ((dynamic)repository).GetAllAsync(state.Result);
        }
    }

    public virtual bool AllowEmptyOptions(TState state)
    {
        return false;
    }

    public virtual List<TState> PreProcessBranching(TState state)
    {
        // Defaults to null, unlike PostProcessBranching, which by default returns the incoming
        // state alone.
        return null;
    }

    public virtual List<TState> PostProcessBranching(TState state, object processingLogicData)
    {
        return new List<TState> { state };
    }

    protected void LogRequestPropertyInfo<TValue>(TState state, System.Linq.Expressions.Expression<Func<TRequest, TValue>> expr, string prefix = "* ")
    {
        LogPropertyInfo(
            state,
            state.Request,
            expr,
            prefix
        );
    }

    protected void LogResultPropertyInfo<TValue>(TState state, System.Linq.Expressions.Expression<Func<TResult, TValue>> expr, string prefix = null)
    {
        LogPropertyInfo(
            state,
            state.Result,
            expr,
            prefix
        );
    }

    protected void LogPropertyInfo<TObject, TValue>(TState state, TObject target, System.Linq.Expressions.Expression<Func<TObject, TValue>> memberLambda, string prefix = null)
    {
        TValue val = target.GetPropertyValue(memberLambda);
        // Name and type come only from a direct member access; any other lambda body leaves both
        // null, so the log line shows an empty name.
        var member = (memberLambda.Body as System.Linq.Expressions.MemberExpression)?.Member;

        string name = member?.Name;
        Type type = (member as System.Reflection.PropertyInfo)?.PropertyType;

        if (val == null)
        {
            state.Log?.AppendLine($"{prefix}{name} = (null)");
            return;
        }

        Type baseType = type != null ? Nullable.GetUnderlyingType(type) ?? type : null;
        // Enums, including nullable ones, also get their numeric value, e.g. a value Red defined
        // as 2 logs "Color = Red (2)".
        string suffix = ((baseType?.IsEnum) ?? false) ? $" ({Convert.ToInt32(val)})" : null;

        state.Log?.AppendLine($"{prefix}{name} = {val}{suffix}");
    }
}
