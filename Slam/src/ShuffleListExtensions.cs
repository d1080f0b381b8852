/*
 * IList extensions that shuffle a list in place or pick one random element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rand = UnityEngine.Random;

public static class ShuffleListExtensions {
    /// <summary>
    /// Fisher-Yates: each slot from the end swaps with a random index in [0, n]. Lists of zero or
    /// one item stay unchanged.
    /// </summary>
    public static void Shuffle<T> (this IList<T> list) {
        System.Random rnd = new System.Random();

        int n = list.Count;
        while (n > 1) {
            n--;
            int k = rnd.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static T RandomItem<T>(this IList<T> list) {
        if (list.Count == 0) {
            throw new IndexOutOfRangeException("Cannot select a random item from an empty list");
        }
        // The int Range excludes its maximum.
        return list[Rand.Range(0, list.Count)];
    }
}
