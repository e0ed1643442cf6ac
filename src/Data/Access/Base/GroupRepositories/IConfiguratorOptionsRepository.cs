namespace MiveNo.Data.Access.Base.GroupRepositories;

/// <summary>
/// Hands out the options repositories; the caller implements it.
/// </summary>
public interface IConfiguratorOptionsRepository
{
    T Get<T>();
}
