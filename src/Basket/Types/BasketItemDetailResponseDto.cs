namespace Basket.Types;

/// <summary>
/// One detail row of a basket item.
/// </summary>
public class BasketItemDetailResponseDto
{
    public int Id { get; set; }

    public string Key { get; set; }

    public string Value { get; set; }

    public string Content { get; set; }

    public int Quantity { get; set; }

    public decimal Price { get; set; }
}
