/*
 * A nested overview group holding child groups and its own text elements.
 */
namespace Basket.Overview;

public class BasketItemDescriptionGroup : IBasketItemDescriptionGroupsContainer
{
    public int Id { get; set; }

    public List<BasketItemDescriptionGroup> Groups { get; set; }

    public List<BasketItemDescriptionElement> Elements { get; set; }
}
