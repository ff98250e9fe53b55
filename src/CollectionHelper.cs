/*
 * Treats a null collection and one with zero items alike as empty.
 */
using System.Collections.Generic;

public static class CollectionHelper
{
    public static bool IsNullOrEmpty<T>(ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }
}
