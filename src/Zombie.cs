/*
 * Enemy that faces its movement and whose move speed, change speed and friction each vary by up to
 * 10 percent after setup, so 2 becomes 1.8 to 2.2.
 */
using System;
using UnityEngine;

public class Zombie : Enemy
{
    protected override void Start()
    {
        base.Start();
        moveSpeed += (UnityEngine.Random.value - 0.5f) * 0.2f * moveSpeed;
        changeSpeed += (UnityEngine.Random.value - 0.5f) * 0.2f * changeSpeed;
        friction += (UnityEngine.Random.value - 0.5f) * 0.2f * friction;
    }

    protected override void FixedUpdate()
    {
        if (Player.inst.IsAlive && health.IsAlive)
            lookTarget.lookAtDir(velocity);
        base.FixedUpdate();
    }
}
