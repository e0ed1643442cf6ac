namespace MiveNo.Basket.ConfiguratorInterface.Orca;

/// <summary>
/// Marks a model property for AddProperties: its name, labels, type, and whether it nests.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class OrcaPropertyAttribute : Attribute
{
    public enum LeafState
    {
        ActiveLeaf,
        InactiveLeaf,
    }

    public string Name { get; set; }

    public string Label { get; set; }

    public string ActiveLeafLabel { get; set; }

    public string InactiveLeafLabel { get; set; }

    public bool IsComplexType { get; set; }

    public string Type { get; set; }

    /// <summary>
    /// Null unless Leaf is set.
    /// </summary>
    public LeafState? CurrentLeafState { get; private set; }

    /// <summary>
    /// Sets CurrentLeafState; an attribute argument can't be a nullable enum.
    /// </summary>
    public LeafState Leaf
    {
        get => this.CurrentLeafState.GetValueOrDefault();
        set => this.CurrentLeafState = value;
    }
}
