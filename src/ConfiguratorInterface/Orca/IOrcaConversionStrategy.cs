using MiveNo.Basket.ConfiguratorInterface.PropertyList;

namespace MiveNo.Basket.ConfiguratorInterface.Orca;

/// <summary>
/// Validates or converts a configuration of type T for ORCA; registered by the caller.
/// </summary>
public interface IOrcaConversionStrategy<T>
{
    Task<OrcaValidationResponse> ConvertAsync(T configuration);
}
