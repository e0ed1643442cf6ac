/*
 * State passed through a handler run: the request, the result being built, and the name of the
 * property the user changed, if any. The testable variant adds a text log that handlers write to.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using MiveNo.Data;

    public interface IHandlersProcessingState
    {
    }

    public interface IHandlersProcessingState<TRequest, TResult> : IHandlersProcessingState
        where TRequest : IConfiguration
        where TResult : IConfiguration
    {
        TRequest Request { get; }

        TResult Result { get; }

        string? ChangedPropertyName { get; }
    }

    public interface ITestableHandlersProcessingState<TRequest, TResult> : IHandlersProcessingState<TRequest, TResult>
        where TRequest : IConfiguration
        where TResult : IConfiguration
    {
        System.Text.StringBuilder Log { get; }
    }
}
