namespace MiveNo.Basket.ConfiguratorInterface.PropertyList;

/// <summary>
/// A option that exists within a selectable property on a model.
/// </summary>
/// <remarks>
/// Designed for communicating a model's option within the front end
/// of the application, where it is used to build UI elements such as dropdowns.
/// </remarks>
public record ModelOption
{
    /// <summary>
    /// Gets a label that names the option.
    /// Should be displayed in the UI.
    /// </summary>
    /// <value>
    /// A string containing the label for the option.
    /// </value>
    public string Label { get; init; } = default!;

    /// <summary>
    /// Gets the value of the option.
    /// Used to return a result of the option to the
    /// back end.
    /// </summary>
    /// <value>
    /// A string containing the value of the option.
    /// </value>
    public string Value { get; init; } = default!;
}
