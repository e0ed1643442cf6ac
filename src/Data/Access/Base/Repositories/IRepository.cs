namespace MiveNo.Data.Access.Base.Repositories;

/// <summary>
/// Loads the options that fit a configuration; the caller implements it.
/// </summary>
public interface IRepository<TEntity, TModel, TConfiguration>
{
    Task<IList<TModel>> GetAllAsync(TConfiguration configuration);
}
