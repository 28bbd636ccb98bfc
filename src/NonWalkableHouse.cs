/*
 * House variant that, after the base setup, shows a sprite picked from houseSprites with
 * DuckRandom.
 */
using UnityEngine;

public class NonWalkableHouse : House
{
    [SerializeField] Sprite[] houseSprites;
    protected override void Awake()
    {
        base.Awake();
        int rndIndex = DuckRandom.GetNextValueBetween(0, houseSprites.Length);
        rend.sprite = houseSprites[rndIndex];
        
    }
}
