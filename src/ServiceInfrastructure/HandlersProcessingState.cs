/*
 * The state that every handler in a run reads and writes: the request, the result being built, and
 * the name of the changed request property, if any.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using MiveNo.Data;

    public class HandlersProcessingState<TRequest, TResult> : IHandlersProcessingState<TRequest, TResult>
        where TRequest : IConfiguration
        where TResult : IConfiguration
    {
        public TRequest Request { get; set; }

        public TResult Result { get; set; }

        public string? ChangedPropertyName { get; set; }
    }
}
