/*
 * One text entry of a basket item overview, with its number.
 */
namespace Basket.Overview;

public class BasketItemDescriptionElement
{
    public int Id { get; set; }

    public string Text { get; set; }
}
