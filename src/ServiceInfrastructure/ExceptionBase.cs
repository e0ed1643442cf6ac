/*
 * Gives errors an HTTP status and a numeric error code. The base defaults to 500 and -1, business
 * errors to 400 and 4000, and service errors keep 500 with 5000. DependencySequence lets business
 * errors through without wrapping them.
 */
using System.Net;

namespace MiveNo.Basket.ServiceInfrastructure
{
    public class ConfiguratorErrorCodes
    {
        public const int ServerErrorCode = 5000;
        public const int BusinessErrorCode = 4000;
    }

    public abstract class JaldetiaExceptionBase : Exception
    {
        /// <summary>
        /// Metadata and Target are only stored here. Business errors can set them, while service
        /// errors always leave them null.
        /// </summary>
        public object Metadata { get; set; }

        public string Target { get; set; }
        public virtual HttpStatusCode StatusCode { get; protected set; } = HttpStatusCode.InternalServerError;

        public virtual int ErrorCode { get; protected set; } = -1;

        protected JaldetiaExceptionBase(
            string message,
            object metadata = null,
            string target = null,
            Exception? innerException = null)
            : base(message, innerException)
        {
            this.Metadata = metadata;
            this.Target = target;
        }
    }

    public abstract class BusinessException : JaldetiaExceptionBase
    {
        /// <summary>
        /// Overriding the property with its own initializer makes derived instances start at 400
        /// rather than the base default.
        /// </summary>
        public override HttpStatusCode StatusCode { get; protected set; } = HttpStatusCode.BadRequest;

        public override int ErrorCode { get; protected set; } = ConfiguratorErrorCodes.BusinessErrorCode;

        protected BusinessException(
            string message,
            object metadata = null,
            string target = null)
            : base(
                message,
                metadata,
                target)
        {
        }
    }

    public abstract class ServiceException : JaldetiaExceptionBase
    {
        public override int ErrorCode { get; protected set; } = ConfiguratorErrorCodes.ServerErrorCode;

        /// <summary>
        /// Takes only a message and an optional inner exception, with no metadata or target.
        /// </summary>
        protected ServiceException(
            string message,
            Exception? innerException = null)
            : base(
                message,
                innerException: innerException)
        {
        }
    }
}
