namespace MiveNo.Basket.ConfiguratorInterface.Orca;

public class CompareResponse
{
    public List<Difference> Differences { get; set; } = new();
}

/// <summary>
/// One property whose value differs, with the prices of its part when they differ too.
/// </summary>
public class Difference
{
    public string Name { get; set; }

    public string OldValue { get; set; }

    public string NewValue { get; set; }

    public decimal? OldPrice { get; set; }

    public decimal? NewPrice { get; set; }
}

public class AttributePrice
{
    public string Part { get; set; }

    public decimal Price { get; set; }
}
