namespace MiveNo.Basket.ConfiguratorInterface.PropertyList;

/// <summary>
/// Properties of a single door that were input during the configuration workflow.
/// </summary>
public record DoorProperties
{
    /// <summary>
    /// Gets the string labels of all properties and line items that form the control path to
    /// the configuration.
    /// </summary>
    /// <value>
    /// An array of the string labels of the controls that make up the path to the configuration.
    /// </value>
    public string[] ParentLabels { get; init; } = default!;

    /// <summary>
    /// Gets the label of the configuration.
    /// </summary>
    /// <value>
    /// A string containing the label of the configuration.
    /// </value>
    public string Label { get; init; }

    /// <summary>
    /// Gets the name of the configuration.
    /// </summary>
    /// <value>
    /// A string containing the name of the configuration.
    /// </value>
    public string Name { get; init; }

    /// <summary>
    /// Gets the type of the control.
    /// </summary>
    /// <value>
    /// A string containing the type of the door configuration.
    /// </value>
    public string Type { get; init; }
}
