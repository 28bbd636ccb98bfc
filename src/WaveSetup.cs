/*
 * Serializable settings for one wave: density scales how many positions it gets, and each flag
 * adds one creature type to its random pool.
 */
using UnityEngine;

[System.Serializable]
public class WaveSetup
{
    [Range(0, 1)] public float initDelay = 5;
    [Range(0, 1)] public float dencity = 1;
    [Space(20)]
    public bool dummy = true;
    public bool flieNeutral;
    public bool pig;
    public bool dummyExplosive;
    public bool flieBomber;
    public bool flieAttacker;
    public bool zombie;
    public bool snail;
    public bool bunny;
    public bool pigExplosive;
    public bool turtle;
}
