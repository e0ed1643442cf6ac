namespace MiveNo.Basket.ConfiguratorInterface.PropertyList;

/// <summary>
/// Configuration information to send to ORCA for validation.
/// </summary>
public record OrcaValidationRequest
{
    /// <summary>
    /// Gets or sets the set of door configuration inputs to validate.
    /// </summary>
    /// <value>
    /// An array containing all of the property path and value
    /// combinations to validate.
    /// </value>
    public ConfigurationSetting[] Configuration { get; set; } = default!;

    /// <summary>
    /// Information about a single configuration setting to validate within ORCA.
    /// </summary>
    public record ConfigurationSetting
    {
        /// <summary>
        /// Gets or sets the object path to the order item property, encoded verbatim.
        /// Do not re-encode it as this will cause the validation to fail.
        /// </summary>
        public string Property { get; set; } = default!;

        /// <summary>
        /// Gets or sets the value of the property to validate
        /// </summary>
        public string Value { get; set; } = default!;
    }
}
