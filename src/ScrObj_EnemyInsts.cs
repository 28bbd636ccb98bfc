/*
 * Defines an asset, created from the ScrObj/EnemyInsts menu, that holds one Creature prefab
 * reference per enemy kind.
 */
using UnityEngine;

#pragma warning disable 0649

[CreateAssetMenu(fileName = "EnemyInsts", menuName = "ScrObj/EnemyInsts")]
public class ScrObj_EnemyInsts : ScriptableObject {
    public Creature bunny;
    public Creature dummy;
    public Creature dummyExplosive;
    public Creature flieAttacker;
    public Creature flieBomber;
    public Creature flieNeutral;
    public Creature pig;
    public Creature pigExplosive;
    public Creature snail;
    public Creature turtle;
    public Creature zombie;

}
