/*
 * Business errors raised when ORCA type lookup gets a null argument or an unknown property; each
 * passes the name on as the target, which tests read back.
 */
using MiveNo.Basket.ServiceInfrastructure;

namespace MiveNo.Basket.ConfiguratorInterface.Orca;

public class OrcaArgumentNullException : BusinessException
{
    public OrcaArgumentNullException(string argumentName)
        : base($"{argumentName} must not be null", target: argumentName)
    {
    }
}

public class OrcaPropertyTypeNotFoundException : BusinessException
{
    public OrcaPropertyTypeNotFoundException(string propertyName)
        : base($"Property {propertyName} was not found", target: propertyName)
    {
    }
}
