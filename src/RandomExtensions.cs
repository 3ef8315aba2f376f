/*
 * Rnd picks a uniformly random element; the int Range excludes its upper bound, and the
 * IEnumerable overload copies items into a list first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public static class RandomExtensions
{
    public static T Rnd<T>(this T[] items)
    {
        return items[UnityEngine.Random.Range(0, items.Length)];
    }

    public static T Rnd<T>(this IEnumerable<T> items)
    {
        var itemsAsList = items.ToList();

        return itemsAsList[UnityEngine.Random.Range(0, itemsAsList.Count())];
    }
}
