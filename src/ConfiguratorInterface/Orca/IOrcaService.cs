/*
 * Contract for ORCA handling of a configuration type: its property list, validating and converting
 * a configuration, and comparing two serialized configurations, optionally skipping named
 * properties.
 */
using MiveNo.Basket.ConfiguratorInterface.PropertyList;

namespace MiveNo.Basket.ConfiguratorInterface.Orca;

public interface IOrcaService
{
    Task<DoorPropertyWrapper> GetConfigurationAsync(Type configuration);

    Task<OrcaValidationResponse> ValidateConfiguration(OrcaValidationRequest orcaValidationRequest);

    Task<OrcaValidationResponse> ConvertToOrca<TConfiguration>(TConfiguration configuration);

    Task<CompareResponse> Compare(string first, string second);

    Task<CompareResponse> Compare(string first, string second, string[] propertiesToSkip);

    List<DoorProperties> AddProperties(Type type);
}
