/*
 * Static seeded random source, so one seed string reproduces the same sequence of values.
 * InitRandom must run before any other call, because the generator is null until then.
 */
using UnityEngine;

public class DuckRandom
{
    static System.Random pseudoRandom;


    public static void InitRandom(string seed)
    {
        int hash = seed.GetHashCode();
        Debug.Log("init level with seed (" + seed + ") and its hashcode  (" + hash + ")");
        pseudoRandom = new System.Random(hash);
    }

    public static int GetNextValue0to100()
    {
        return GetNextValueBetween(0, 100);
    }


    /// <summary>
    /// Integer form: max is exclusive, so (0, 100) yields 0 to 99.
    /// </summary>
    public static int GetNextValueBetween(int min, int max)
    {
        return pseudoRandom.Next(min, max);
    }

    public static float GetNextValueBetween(float min, float max)
    {
        return min + (max - min) * (float) pseudoRandom.NextDouble();
    }

    public static float GetNextRandom0to1()
    {
        return (float)pseudoRandom.NextDouble();
    }
}
