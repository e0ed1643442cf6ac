namespace Basket.Types;

/// <summary>
/// Where a basket stands: purchase prices apply once it is ordering, sales prices before.
/// </summary>
public enum BasketPhase
{
    Offering,
    Ordering,
}
