/*
 * Processing state that also carries a text log, to which TestableEnumHandler appends one line per
 * chosen value on each branch.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using MiveNo.Data;
    using System.Text;

    public class TestableHandlersProcessingState<TRequest, TResult> : HandlersProcessingState<TRequest, TResult>, ITestableHandlersProcessingState<TRequest, TResult>
        where TRequest : IConfiguration
        where TResult : IConfiguration
    {
        public StringBuilder Log { get; } = new StringBuilder();
    }
}
