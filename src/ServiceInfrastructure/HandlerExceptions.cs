/*
 * These errors are raised by DependencySequence when a handler type is registered twice, when a
 * scope fails, or when handlers are left unprocessed. Each constructor builds its own message.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    public class HandlerAlreadyRegisteredException : HandlerException
    {
        public HandlerAlreadyRegisteredException(HandlerType type, Type handler, Exception? innerException = null)
            : base($"{type} handler {handler} was already registered", innerException)
        {
        }
    }

    public class HandlerProcessingException : HandlerException
    {
        public HandlerProcessingException(Exception? innerException = null)
            : base("Not all sequential/async handlers were processed", innerException)
        {
        }

        /// <summary>
        /// Type names are joined with commas after the colon, without namespaces.
        /// </summary>
        public HandlerProcessingException(IEnumerable<Type> handlers, Exception? innerException = null)
            : base($"Not all sequential/async handlers were processed: {string.Join(", ", handlers.Select(x => x.Name))}", innerException)
        {
        }

        /// <summary>
        /// Used for the async scope, where the failing handler is not known once WhenAll has
        /// faulted.
        /// </summary>
        public HandlerProcessingException(HandlerType type, Exception? innerException = null) : base(
            $"{type} scope processing failed on handler", innerException)
        {
        }

        public HandlerProcessingException(HandlerType type, Type handler, Exception? innerException = null) : base(
            $"{type} scope processing failed on handler {handler}", innerException)
        {
        }
    }
}
