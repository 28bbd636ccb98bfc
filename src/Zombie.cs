using System;
using UnityEngine;

public class Zombie : Enemy
{
    protected override void Start()
    {
        base.Start();
        float new_movespeed = moveSpeed;
        moveSpeed = new_movespeed + (UnityEngine.Random.value - 0.5f) * 0.2f * new_movespeed;
        float new_chspeed = changeSpeed;
        changeSpeed = new_chspeed + (UnityEngine.Random.value - 0.5f) * 0.2f * new_chspeed;
        float new_friction = friction;
        friction = new_friction + (UnityEngine.Random.value - 0.5f) * 0.2f * new_friction;
    }

    protected override void FixedUpdate()
    {
        if (Player.inst.IsAlive && health.IsAlive)
            lookTarget.lookAtDir(velocity);
        base.FixedUpdate();
    }
}
