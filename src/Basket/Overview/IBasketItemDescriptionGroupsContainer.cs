/*
 * Shared shape of the overview root and its groups, so both nest alike.
 */
namespace Basket.Overview;

public interface IBasketItemDescriptionGroupsContainer
{
    List<BasketItemDescriptionGroup> Groups { get; }

    List<BasketItemDescriptionElement> Elements { get; set; }
}
