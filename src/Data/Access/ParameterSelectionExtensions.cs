namespace MiveNo.Data.Access;

public static class ParameterSelectionExtensions
{
    /// <summary>
    /// Keeps the user's value when an item of the list has it as its id, else takes the first
    /// item's id in the value's type (an enum is parsed by name). The list must not be empty.
    /// </summary>
    public static TResult GetDefaultParameterById<T, TResult>(this IEnumerable<T> list, TResult userValue)
        where T : IIdentifiable
    {
        var items = list.ToList();
        if (userValue != null && items.Any(x => x.Id == userValue.ToString()))
        {
            return userValue;
        }

        var type = Nullable.GetUnderlyingType(typeof(TResult)) ?? typeof(TResult);
        var id = items.First().Id;
        return (TResult)(type.IsEnum ? Enum.Parse(type, id) : Convert.ChangeType(id, type));
    }
}
