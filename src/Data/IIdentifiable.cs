/*
 * An option's string id and the name shown for it.
 */
namespace MiveNo.Data;

public interface IIdentifiable
{
    string Id { get; }

    string DisplayName { get; }
}
