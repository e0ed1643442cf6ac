/*
 * Tests the basket details and overview for the example's door: mapped data property values,
 * detail rows with their order, keys, contents and phase-dependent prices, nested overview
 * elements gathered upward, and a key counting up on each read. Details builds a DoorDetails as
 * the example does: map, set the phase, then the data properties.
 */
using AutoMapper;
using Basket.Overview;
using Basket.Types;
using Microsoft.Extensions.DependencyInjection;
using MiveNo.Basket.ConfiguratorInterface.BasketDetails;
using MiveNo.Basket.ConfiguratorInterface.BasketOverview;

namespace MiveNo.Basket.Tests;

public class BasketTests
{
    /// <summary>
    /// The root's group holds the element "Door" and a group that holds the item's own element,
    /// beside a hundred empty sibling groups.
    /// </summary>
    public class NestedOverviewCreator : BaseOverviewCreator<string>
    {
        /// <summary>
        /// The hundred added groups have null Groups and Elements, so Create must get past empty
        /// containers to collect Door and Oak.
        /// </summary>
        protected override void PopulateBaseData(BasketItemDescription result, string itemDetails)
        {
            var inner = new BasketItemDescriptionGroup { Elements = new() { new() { Text = itemDetails } } };
            result.Groups = new() { new() { Groups = new() { inner }, Elements = new() { new() { Text = "Door" } } } };
            result.Groups.AddRange(Enumerable.Range(0, 100).Select(_ => new BasketItemDescriptionGroup()));
        }
    }

    private static DoorDetails Details(BasketPhase phase)
    {
        // Options come straight from the static array, so no handler run is needed for the
        // material row's name and price.
        var configuration = new DoorConfiguration { Width = 900, Color = "Red", Material = DoorMaterial.Steel, MaterialOptions = MaterialRepository.Materials };
        var details = Door.Services().GetRequiredService<IMapper>().Map<DoorDetails>(configuration);
        details.SetBasketPhase(phase);
        details.SetDataProperties();
        return details;
    }

    [Fact]
    public void MappingProfile_MapsPlainValuesIntoDataProperties()
    {
        var details = Door.Services().GetRequiredService<IMapper>().Map<DoorDetails>(new DoorConfiguration { Width = 900, Color = "Red" });

        Assert.Equal(("900", "Red"), (details.Width.Value, details.Color.Value));
    }

    [Fact]
    public void GenerateBasketItemDetails_MakesOrderedRowsWithLabelContentAndPurchasePriceWhenOrdering()
    {
        var rows = Details(BasketPhase.Ordering).GenerateBasketItemDetails<BasketItemDetailResponseDto>().ToList();

        Assert.Equal(new[] { 1, 2, 3 }, rows.Select(x => x.Id));
        // The width row carries no price, so its price reads 0, and its quantity is -1.
        Assert.Equal(("width", "900 mm", "Width: 900 mm", -1, 0m), (rows[0].Key, rows[0].Value, rows[0].Content, rows[0].Quantity, rows[0].Price));
        Assert.Equal(("Steel", 210m), (rows[2].Value, rows[2].Price));

        var unpriced = Details(BasketPhase.Ordering);
        // Copies the material row with its price cleared; the row's price is then expected to be
        // 0.
        unpriced.MaterialDetail = unpriced.MaterialDetail with { Price = null };
        Assert.Equal(0m, unpriced.GenerateBasketItemDetails<BasketItemDetailResponseDto>().Last().Price);
    }

    [Fact]
    public void GenerateBasketItemDetails_TakesSalesPriceBeforeOrderingAndSkipsEmptyValues()
    {
        var details = Details(BasketPhase.Offering);
        // Cleared after SetDataProperties, so the color row has no value and is left out of the
        // rows.
        details.Color = default;

        var rows = details.GenerateBasketItemDetails<BasketItemDetailResponseDto>().ToList();

        Assert.Equal(new[] { "width", "material" }, rows.Select(x => x.Key));
        Assert.Equal(350m, rows[1].Price);
    }

    [Fact]
    public void OverviewCreator_LiftsNestedElementsIntoEachContainer()
    {
        var description = new NestedOverviewCreator().Create("Oak");

        Assert.Equal(new[] { "Door", "Oak" }, description.Groups[0].Elements.Select(x => x.Text));
        Assert.Equal(new[] { "Door", "Oak" }, description.Elements.Select(x => x.Text));
    }

    [Fact]
    public void AutoIncrementKey_CountsUpOnEachRead()
    {
        var key = new AutoIncrementKey(5);

        // Tuple elements are read left to right, so the first read gives the start value 5 and the
        // second 6.
        Assert.Equal((5, 6), (key.Key, key.Key));
    }
}
