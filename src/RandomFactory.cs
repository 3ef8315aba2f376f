/*
 * Get returns null for an index outside Objects, so GetRandom returns null when Objects is empty.
 */
using System;
using UnityEngine;

public class RandomFactory
{
    public GameObject[] Objects;

    public GameObject Get(int i)
    {
        if (i >= 0 && i < Objects.Length)
        {
            return Objects[i];
        }
        return null;
    }
    public GameObject GetRandom()
    {
        return Get(UnityEngine.Random.Range(0, Objects.Length));
    }
}
