/*
 * Sets every value to one value; an empty dictionary first gets a key for each value of TKey,
 * which must be an enum.
 */
using System;
using System.Collections.Generic;

public static class DictionaryExtensions
{
    public static void Populate<TKey, T>(this Dictionary<TKey, T> d, T value)
    {
        if (d.Count == 0)
        {
            if (Enum.GetValues(typeof(TKey)).Length > 0)
            {
                foreach (TKey key in Enum.GetValues(typeof(TKey)))
                    d[key] = value;
            }
        }
        else
        {
            // Copies the keys because writing values while enumerating d.Keys can throw.
            foreach (TKey key in new List<TKey>(d.Keys))
                d[key] = value;
        }
    }
}
