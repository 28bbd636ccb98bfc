/*
 * Asset holding one level's settings: the wave list, house candidates and enemy prefabs. Its
 * helpers draw from DuckRandom to pick a house (possibly none) and a creature type enabled by a
 * wave's flags, and turn a wave's density into a position count.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class LevelConfigVariable : ScriptableObject
{

    public int startLevel;
    [SerializeField] ScrObj_EnemyInsts enemyInsts;

    public float levelDistance = 10;
    public string seedPrefix = "Veldalio";
    public int rewardAmount = 10;
    [Range(0,1)] public float coinDropChance = 0.1f;
    [Header("Waves")]
    public WaveSetup[] waves;


    [Header("Houses")]
    [Range(0, 1)] public float distBetweenHouses = 1f;
    public House[] possibleHouses;





    public WaveSetup getWaveByIndex(int waveIndex)
    {
        return waves[waveIndex];
    }

    /// <summary>
    /// Picks a house index with DuckRandom, then keeps that house only if its GetChance value is at
    /// least a second draw; otherwise the caller gets null.
    /// </summary>
    public House getRandomHouse()
    {
        int rndHouseIndex = DuckRandom.GetNextValueBetween(0, possibleHouses.Length);
        House zeHouse = possibleHouses[rndHouseIndex];
        float rndChance = DuckRandom.GetNextRandom0to1();
        if (zeHouse.GetChance() >= rndChance)
            return zeHouse;
        else return null;
    }

    public int getPositionsAmountForWaveIndex(int waveIndex)
    {
        // Example: a distance of 10 and a density of 0.33 give 9.9, rounded up to 10.
        return (int)Mathf.Ceil(levelDistance * 3 * waves[waveIndex].dencity);
    }

    public Creature getRandomCreatureForWave( int waveIndex)
    {
        // Flags are checked in a fixed order and the draw picks one enabled type; at least one
        // flag must be set for the index to be valid.
        var pools = new List<Creature>();
        if (waves[waveIndex].dummy)
            pools.Add(enemyInsts.dummy);
        if (waves[waveIndex].flieNeutral)
            pools.Add(enemyInsts.flieNeutral);
        if (waves[waveIndex].pig)
            pools.Add(enemyInsts.pig);
        if (waves[waveIndex].dummyExplosive)
            pools.Add(enemyInsts.dummyExplosive);
        if (waves[waveIndex].flieBomber)
            pools.Add(enemyInsts.flieBomber);
        if (waves[waveIndex].flieAttacker)
            pools.Add(enemyInsts.flieAttacker);
        if (waves[waveIndex].zombie)
            pools.Add(enemyInsts.zombie);
        if (waves[waveIndex].snail)
            pools.Add(enemyInsts.snail);
        if (waves[waveIndex].bunny)
            pools.Add(enemyInsts.bunny);
        if (waves[waveIndex].pigExplosive)
            pools.Add(enemyInsts.pigExplosive);
        if (waves[waveIndex].turtle)
            pools.Add(enemyInsts.turtle);

        int creatureRndIndex = DuckRandom.GetNextValueBetween(0, pools.Count);
        return pools[creatureRndIndex];

    }


}
