namespace MiveNo.Data;

/// <summary>
/// What a handler's request and result are: a door configuration.
/// </summary>
public interface IConfiguration
{
}
