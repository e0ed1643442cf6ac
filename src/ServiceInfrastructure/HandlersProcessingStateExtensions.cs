/*
 * Returns a deep copy of the state with modify applied only to the copy, leaving the original
 * untouched. A null state gives null.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    using Force.DeepCloner;

    public static class HandlersProcessingStateExtensions
    {
        public static T? DeepClone<T>(this T state, Action<T> modify)
            where T : class, IHandlersProcessingState
        {
            if (state == null)
            {
                return null;
            }

            var clone = state.DeepClone();
            modify?.Invoke(clone);
            return clone;
        }
    }
}
