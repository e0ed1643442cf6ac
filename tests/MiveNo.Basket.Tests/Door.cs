/*
 * The caller's side that the tests share: the example's door types, wired as its Program wires them.
 */
using Microsoft.Extensions.DependencyInjection;
using MiveNo.Data.Access.Base.GroupRepositories;
using DoorState = MiveNo.Basket.ServiceInfrastructure.TestableHandlersProcessingState<DoorConfiguration, DoorConfiguration>;

namespace MiveNo.Basket.Tests;

/// <summary>
/// Shared setup for the tests, wired like the example's Program.
/// </summary>
internal static class Door
{
    /// <summary>
    /// Each call builds a new provider, so singletons are never shared between tests; add lets a
    /// test register more services, such as ORCA strategies, before building.
    /// </summary>
    public static ServiceProvider Services(Action<IServiceCollection>? add = null)
    {
        var services = new ServiceCollection()
            .AddSingleton<MaterialRepository>()
            .AddSingleton<IConfiguratorOptionsRepository, OptionsRepositories>()
            .AddAutoMapper(cfg => cfg.AddProfile<DoorDetailsProfile>());
        add?.Invoke(services);
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// Result starts without a material or options for the handler to fill; changedPropertyName
    /// lets a test mark which property the user changed.
    /// </summary>
    public static DoorState State(DoorMaterial? material, int width = 900, string? changedPropertyName = null)
    {
        return new DoorState
        {
            Request = new DoorConfiguration { Width = width, Color = "Red", Material = material },
            Result = new DoorConfiguration { Width = width, Color = "Red" },
            ChangedPropertyName = changedPropertyName,
        };
    }
}
