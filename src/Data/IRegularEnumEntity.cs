namespace MiveNo.Data;

/// <summary>
/// A selectable option backed by an enum: Id holds the enum's name, IdInt its number.
/// </summary>
public interface IRegularEnumEntity<TValue> : IIdentifiable
{
    TValue IdEnum { get; }

    int IdInt { get; }
}
