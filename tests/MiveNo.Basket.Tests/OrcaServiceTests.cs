/*
 * Tests DoorOrcaService: comparing two JSON doors, with dotted names for nested values, prices
 * from its price list and skipped properties, validation and conversion through strategies taken
 * from the container, the type names GetPropertyType gives, and the property list built from
 * OrcaProperty attributes.
 */
using Microsoft.Extensions.DependencyInjection;
using MiveNo.Basket.ConfiguratorInterface.Orca;
using MiveNo.Basket.ConfiguratorInterface.PropertyList;

namespace MiveNo.Basket.Tests;

public class OrcaServiceTests
{
    /// <summary>
    /// The two doors agree on Width and differ in Color, Material and Frame.Depth.
    /// </summary>
    private const string Wood = """{ "Width": 900, "Color": "Red", "Material": "Wood", "Frame": { "Depth": 100 } }""";
    private const string Steel = """{ "Width": 900, "Color": "White", "Material": "Steel", "Frame": { "Depth": 120 } }""";

    public enum Hinge { Left }

    public class DoorConversion : IOrcaConversionStrategy<DoorConfiguration>, IOrcaConversionStrategy<OrcaValidationRequest>
    {
        public Task<OrcaValidationResponse> ConvertAsync(DoorConfiguration configuration) =>
            Task.FromResult(new OrcaValidationResponse { Width = new("width", configuration.Width) });

        /// <summary>
        /// Echoes the settings as property=value pairs joined by semicolons, so the test can see
        /// what reached the strategy.
        /// </summary>
        public Task<OrcaValidationResponse> ConvertAsync(OrcaValidationRequest request) =>
            Task.FromResult(new OrcaValidationResponse { Configuration = string.Join(";", request.Configuration.Select(x => $"{x.Property}={x.Value}")) });
    }

    [Fact]
    public async Task Compare_ListsNestedDifferencesWithChangedPrices()
    {
        var differences = (await new DoorOrcaService(Door.Services()).Compare(Wood, Steel)).Differences;

        // Width is equal, so it is absent; the nested depth is named by its path.
        Assert.Equal(new[] { "Color", "Material", "Frame.Depth" }, differences.Select(x => x.Name));
        // Red is priced 15 and White has no entry, so the new price is 0.
        Assert.Equal(("Red", "White", 15m, 0m), (differences[0].OldValue, differences[0].NewValue, differences[0].OldPrice, differences[0].NewPrice));
        Assert.Equal((200m, 350m), (differences[1].OldPrice, differences[1].NewPrice));
        // Frame.Depth has no price list entry at all, so its price stays null rather than 0.
        Assert.Null(differences[2].OldPrice);
    }

    [Fact]
    public async Task Compare_SkipsListedPropertiesAndEmptyInput()
    {
        var service = new DoorOrcaService(Door.Services());

        // Skips use the attribute names, so "depth" drops the nested Frame.Depth by its own name.
        var skipped = await service.Compare(Wood, Steel, new[] { "color", "depth" });

        Assert.Equal("Material", Assert.Single(skipped.Differences).Name);
        // An empty second input is expected to give no differences rather than an error.
        Assert.Empty((await service.Compare(Wood, string.Empty)).Differences);
    }

    [Fact]
    public async Task ValidateAndConvert_UseTheRegisteredStrategy()
    {
        var service = new DoorOrcaService(Door.Services(s => s
            .AddSingleton<IOrcaConversionStrategy<DoorConfiguration>, DoorConversion>()
            .AddSingleton<IOrcaConversionStrategy<OrcaValidationRequest>, DoorConversion>()));
        var request = new OrcaValidationRequest { Configuration = new[] { new OrcaValidationRequest.ConfigurationSetting { Property = "width", Value = "900" } } };

        Assert.Equal("width=900", (await service.ValidateConfiguration(request)).Configuration);
        Assert.Equal(800, (await service.ConvertToOrca(new DoorConfiguration { Width = 800 })).Width.Value);
    }

    [Fact]
    public async Task ValidateAndConvert_ThrowWithoutAStrategy()
    {
        var service = new DoorOrcaService(Door.Services());

        // With no strategy registered, both calls are expected to throw InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.ValidateConfiguration(new OrcaValidationRequest()));
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.ConvertToOrca(new DoorConfiguration()));
    }

    /// <summary>
    /// bool and string keep their names, long becomes integer, double becomes number, an enum gives
    /// its full name and DateTime its short name.
    /// </summary>
    [Theory]
    [InlineData(typeof(bool), "bool")]
    [InlineData(typeof(string), "string")]
    [InlineData(typeof(long), "integer")]
    [InlineData(typeof(double), "number")]
    [InlineData(typeof(Hinge), "MiveNo.Basket.Tests.OrcaServiceTests+Hinge")]
    [InlineData(typeof(DateTime), "DateTime")]
    public void GetPropertyType_NamesTheType(Type type, string expected)
    {
        Assert.Equal(expected, OrcaServiceBase.GetPropertyType(type));
    }

    [Fact]
    public void GetPropertyType_UnwrapsANullablePropertyAndRejectsBadInput()
    {
        // Given a property name, the property's own type is named; the nullable DoorMaterial? is
        // unwrapped to the enum's full name.
        Assert.Equal("integer", OrcaServiceBase.GetPropertyType(typeof(Frame), nameof(Frame.Depth)));
        Assert.Equal(typeof(DoorMaterial).FullName, OrcaServiceBase.GetPropertyType(typeof(DoorConfiguration), nameof(DoorConfiguration.Material)));
        Assert.Throws<OrcaArgumentNullException>(() => OrcaServiceBase.GetPropertyType(null!));
        var notFound = Assert.Throws<OrcaPropertyTypeNotFoundException>(() => OrcaServiceBase.GetPropertyType(typeof(Frame), "Height"));
        Assert.Equal("Height", notFound.Target);
    }

    [Fact]
    public void AddProperties_ListsMarkedPropertiesWithNestedNamesAndLeafLabels()
    {
        var properties = new DoorOrcaService(Door.Services()).AddProperties(typeof(DoorConfiguration));

        Assert.Equal(new[] { "width", "color", "material", "frame.depth" }, properties.Select(x => x.Name));
        Assert.Equal(("Width", "integer"), (properties[0].Label, properties[0].Type));
        Assert.Equal(new[] { "Frame" }, properties[3].ParentLabels);
        // The active-leaf label replaces Depth because Frame is marked ActiveLeaf.
        Assert.Equal("Active leaf depth", properties[3].Label);
    }
}
