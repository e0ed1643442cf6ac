namespace MiveNo.Data;

/// <summary>
/// A configuration whose values are chosen from option lists.
/// </summary>
public interface IConfigurationSelection : IConfiguration
{
}
