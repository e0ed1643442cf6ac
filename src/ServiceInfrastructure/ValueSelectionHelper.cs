/*
 * Extension that picks a default parameter from an identifiable collection, returning the fallback
 * when the collection is null or empty.
 */
using MiveNo.Data;
using MiveNo.Data.Access;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace MiveNo.Basket.ServiceInfrastructure;

public static class ValueSelectionHelper
{
    public static TResult GetDefaultParameterById<T, TResult>(this IEnumerable<T> collection, TResult userValue, TResult fallbackValue)
        where T : IIdentifiable
    {
        var list = collection?.ToList();

        // Non-empty lists go to another GetDefaultParameterById overload that takes only the user
        // value.
        return list == null || !list.Any()
            ? fallbackValue
            : list.GetDefaultParameterById(userValue);
    }
}
