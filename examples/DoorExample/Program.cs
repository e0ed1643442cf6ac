/*
 * A caller of the library: a door configuration with a material choice, its options repository,
 * an enum handler run by DependencySequence, an ORCA service and basket item details.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using AutoMapper;
using Basket.Types;
using Microsoft.Extensions.DependencyInjection;
using MiveNo.Basket.ConfiguratorInterface.BasketItemDetails;
using MiveNo.Basket.ConfiguratorInterface.Common;
using MiveNo.Basket.ConfiguratorInterface.Configuration;
using MiveNo.Basket.ConfiguratorInterface.Orca;
using MiveNo.Basket.ConfiguratorInterface.PropertyList;
using MiveNo.Basket.ServiceInfrastructure;
using MiveNo.Data;
using MiveNo.Data.Access.Base.GroupRepositories;
using MiveNo.Data.Access.Base.Repositories;
using DoorState = MiveNo.Basket.ServiceInfrastructure.TestableHandlersProcessingState<DoorConfiguration, DoorConfiguration>;

// The container holds what MaterialHandler needs: OptionsRepositories resolves repositories from
// this same provider with GetRequiredService, so MaterialRepository must be registered or the
// lookup throws InvalidOperationException.
var provider = new ServiceCollection()
    .AddSingleton<MaterialRepository>()
    .AddSingleton<IConfiguratorOptionsRepository, OptionsRepositories>()
    .AddAutoMapper(cfg => cfg.AddProfile<DoorDetailsProfile>())
    .BuildServiceProvider();

// Request carries the user's choice, Steel; Result starts with the same width and color but no
// material or options, so those must come from the handler run.
var state = new DoorState
{
    Request = new DoorConfiguration { Width = 900, Color = "Red", Material = DoorMaterial.Steel },
    Result = new DoorConfiguration { Width = 900, Color = "Red" },
};
// One sequential handler bound to Material; at width 900 the repository keeps all three materials,
// because 900 is at most 1000.
await new DependencySequence<DoorConfiguration, DoorConfiguration, DoorState>(provider)
    .Init(state)
    .RegisterSequentialHandler<MaterialHandler>(x => x.Material)
    .Run();
Console.WriteLine($"Options: {string.Join(", ", state.Result.MaterialOptions.Select(x => x.DisplayName))}");
Console.WriteLine($"Selected: {state.Result.Material}");
Console.Write(state.Log);

var handler = ActivatorUtilities.CreateInstance<MaterialHandler>(provider);
// 1 and 3 are the IdInt values of Wood and Glass; HandlerTests expects one copy of the state per
// number, with that material in its result, while state itself keeps Steel.
foreach (var branch in handler.PostProcessBranching(state, new[] { 1, 3 })!)
{
    Console.Write($"Branch {branch.Result.Material}: {branch.Log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Last()}\n");
}

var orca = new DoorOrcaService(provider);
// The inputs agree on Width and differ in Color, Material and Frame.Depth; the price list gives
// Red 15, Wood 200 and Steel 350, so the same inputs in the tests give Color 15 -> 0, Material 200
// -> 350 and no prices for Frame.Depth.
var compare = await orca.Compare(
    """{ "Width": 900, "Color": "Red", "Material": "Wood", "Frame": { "Depth": 100 } }""",
    """{ "Width": 900, "Color": "White", "Material": "Steel", "Frame": { "Depth": 120 } }""");
foreach (var difference in compare.Differences)
{
    Console.WriteLine($"Difference {difference.Name}: {difference.OldValue} -> {difference.NewValue} ({difference.OldPrice} -> {difference.NewPrice})");
}

// Only properties with an OrcaProperty attribute are listed, so MaterialOptions is left out and
// Frame shows through its depth as Frame / Active leaf depth.
foreach (var property in orca.AddProperties(typeof(DoorConfiguration)))
{
    Console.WriteLine($"Property {property.Name} [{property.Type}] {string.Join(" / ", property.ParentLabels.Append(property.Label))}");
}

var details = provider.GetRequiredService<IMapper>().Map<DoorDetails>(state.Result);
// The phase has to be set before SetDataProperties, which prices the material row from it:
// Ordering takes the purchase price, 210 for Steel.
details.SetBasketPhase(BasketPhase.Ordering);
details.SetDataProperties();
foreach (var row in details.GenerateBasketItemDetails<BasketItemDetailResponseDto>())
{
    Console.WriteLine($"Detail {row.Id} {row.Key}: {row.Content} ({row.Price})");
}

/// <summary>
/// Lets System.Text.Json read and write DoorMaterial by name, so the Compare inputs can say "Wood"
/// or "Steel".
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum DoorMaterial
{
    /// <summary>
    /// These numbers are the IdInt values that branching takes, such as the 1 and 3 passed to
    /// PostProcessBranching.
    /// </summary>
    Wood = 1,
    Steel = 2,
    Glass = 3,
}

public class MaterialOption : IRegularEnumEntity<DoorMaterial>, IBasePrice
{
    public DoorMaterial IdEnum { get; init; }

    public int IdInt => (int)this.IdEnum;

    public string Id => this.IdEnum.ToString();

    public string DisplayName { get; init; } = default!;

    public decimal? PurchasePrice { get; init; }

    public decimal? SalesPrice { get; init; }
}

public class Frame
{
    [OrcaProperty(Name = "depth", Label = "Depth", ActiveLeafLabel = "Active leaf depth", Type = "integer")]
    public int Depth { get; set; }
}

public class DoorConfiguration : IConfigurationSelection
{
    [OrcaProperty(Name = "width", Label = "Width", Type = "integer")]
    public int Width { get; set; }

    [OrcaProperty(Name = "color", Label = "Color", Type = "string")]
    public string? Color { get; set; }

    [OrcaProperty(Name = "material", Label = "Material", Type = "MaterialOption")]
    public DoorMaterial? Material { get; set; }

    public IList<MaterialOption>? MaterialOptions { get; set; }

    [OrcaProperty(Name = "frame", Label = "Frame", IsComplexType = true, Leaf = OrcaPropertyAttribute.LeafState.ActiveLeaf)]
    public Frame? Frame { get; set; }
}

/// <summary>
/// The materials a door can have; glass only up to 1000 mm wide.
/// </summary>
public class MaterialRepository : IRepository<MaterialOption, MaterialOption, DoorConfiguration>
{
    /// <summary>
    /// Order matters: with no offered value chosen, the first entry, Wood, becomes the value, as
    /// the handler's log test shows.
    /// </summary>
    public static readonly MaterialOption[] Materials =
    {
        new() { IdEnum = DoorMaterial.Wood, DisplayName = "Oak", PurchasePrice = 120, SalesPrice = 200 },
        new() { IdEnum = DoorMaterial.Steel, DisplayName = "Steel", PurchasePrice = 210, SalesPrice = 350 },
        new() { IdEnum = DoorMaterial.Glass, DisplayName = "Safety glass", PurchasePrice = 300, SalesPrice = 480 },
    };

    public Task<IList<MaterialOption>> GetAllAsync(DoorConfiguration configuration)
    {
        // Glass stays up to 1000 mm inclusive: width 1000 keeps all three, width 1200 leaves Wood
        // and Steel.
        return Task.FromResult<IList<MaterialOption>>(Materials.Where(x => x.IdEnum != DoorMaterial.Glass || configuration.Width <= 1000).ToList());
    }
}

public class OptionsRepositories(IServiceProvider services) : IConfiguratorOptionsRepository
{
    public T Get<T>() => services.GetRequiredService<T>();
}

/// <summary>
/// The two selectors tell the base enum handler where the option list and the chosen value live on
/// a configuration.
/// </summary>
public class MaterialHandler(IConfiguratorOptionsRepository repositories)
    : TestableEnumHandler<DoorConfiguration, DoorConfiguration, DoorConfiguration, DoorState, MaterialOption, DoorMaterial, MaterialRepository, IConfiguratorOptionsRepository>(
        repositories, x => x.MaterialOptions!, x => x.Material)
{
    public override bool IsValuePreselectedAutomatically => true;

    /// <summary>
    /// Logs the requested Material, runs the base handler, then logs the result's Material; for a
    /// null request the tests expect "* Material = (null)" and then "Material = Wood (1)".
    /// </summary>
    public override async Task Handle(DoorState state)
    {
        this.LogRequestPropertyInfo(state, x => x.Material);
        await base.Handle(state);
        this.LogResultPropertyInfo(state, x => x.Material);
    }
}

public class DoorOrcaService(IServiceProvider serviceProvider) : OrcaServiceBase(serviceProvider)
{
    /// <summary>
    /// Each entry prices one value of one DoorConfiguration property named by its C# name; values
    /// without an entry, such as White or Glass, get no price.
    /// </summary>
    private static readonly (string Part, string Value, decimal Price)[] PriceList =
    {
        ("Material", "Wood", 200), ("Material", "Steel", 350), ("Color", "Red", 15),
    };

    public override Task<DoorPropertyWrapper> GetConfigurationAsync(Type configuration)
    {
        return Task.FromResult(new DoorPropertyWrapper { Model = this.AddProperties(configuration) });
    }

    protected override Task<IConfiguration> GetConfigurationObject(string configuration)
    {
        return Task.FromResult<IConfiguration>(JsonSerializer.Deserialize<DoorConfiguration>(configuration)!);
    }

    protected override Task<IReadOnlyList<AttributePrice>> GetAttributesPrices(IConfiguration configuration)
    {
        // Reads each entry's property by reflection and compares its ToString with the entry's
        // value, enums giving their names; Wood and Red yield Material 200 and Color 15, and a
        // part naming no property reads as null and never matches.
        IReadOnlyList<AttributePrice> prices = PriceList
            .Where(x => typeof(DoorConfiguration).GetProperty(x.Part)?.GetValue(configuration)?.ToString() == x.Value)
            .Select(x => new AttributePrice { Part = x.Part, Price = x.Price })
            .ToList();
        return Task.FromResult(prices);
    }
}

public class DoorDetailsProfile : BasketItemMappingProfile<DoorConfiguration, DoorDetails>
{
}

public class DoorDetails : BaseBasketItemDetails
{
    public DoorDetails()
    {
        this.Labels = new() { ["width"] = "Width", ["color"] = "Color", ["material"] = "Material" };
    }

    public BasketItemDataProperty Width { get; set; }

    public BasketItemDataProperty Color { get; set; }

    public BasketItemDataProperty MaterialDetail { get; set; }

    public DoorMaterial? Material { get; set; }

    public IList<MaterialOption>? MaterialOptions { get; set; }

    /// <summary>
    /// AutoMapper fills Width and Color with their values; keys, order and basket values come here.
    /// </summary>
    public override void SetDataProperties()
    {
        // The initializer reads the mapped Width.Value before the property is replaced, so the row
        // keeps 900 and shows 900 mm; its order 1 becomes the row id.
        this.Width = new("width", 1) { Value = this.Width.Value, BasketValue = $"{this.Width.Value} mm" };
        this.Color = new("color", 2) { Value = this.Color.Value, BasketValue = this.Color.Value };
        // Shows the option's display name and prices it by phase: Steel gives 210 when ordering
        // and 350 before; with no Material or no options, FirstOrDefault yields null as the price
        // source.
        this.MaterialDetail = new("material", 3)
        {
            BasketValue = GetDisplayNameByIdOrDefault(this.MaterialOptions, this.Material?.ToString()),
            UseCustomPriceValueProperty = true,
            Price = this.GetPriceBasedOnPhase(this.MaterialOptions?.FirstOrDefault(x => x.IdEnum == this.Material)),
        };
    }
}
