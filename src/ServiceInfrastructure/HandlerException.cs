/*
 * Exception type for handler failures that forwards its message and optional inner exception to
 * ServiceException.
 */
using System;

namespace MiveNo.Basket.ServiceInfrastructure
{
    public class HandlerException : ServiceException
    {
        public HandlerException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

}
