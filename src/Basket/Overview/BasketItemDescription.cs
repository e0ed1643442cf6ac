namespace Basket.Overview;

/// <summary>
/// The overview of one basket item: groups of elements, which may nest.
/// </summary>
public class BasketItemDescription : IBasketItemDescriptionGroupsContainer
{
    public List<BasketItemDescriptionGroup> Groups { get; set; }

    public List<BasketItemDescriptionElement> Elements { get; set; }
}
