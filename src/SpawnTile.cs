/*
 * PlayerPosTile marks a test start cell; SpawnTile holds creature prefabs and picks one with
 * DuckRandom.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class PlayerPosTile: Tile
{
    
}
public class SpawnTile : Tile
{
    [Space(20)]
    public Creature[] elementInst;

    public Creature getRandomCreature()
    {
        int rndIndex = DuckRandom.GetNextValueBetween(0, elementInst.Length);
        return elementInst[rndIndex];
    }

}
