/*
 * Enemy that shoots from the child points of shootPos on a jittered timer and hides after taking
 * damage. A hit starts hideProcess, which keeps Health immune and the hidden animation on for
 * hideDuration; blocked hits while hidden restart that count and play a sound. The shooting
 * coroutine pauses while hidden, which is tracked by hideCor being set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Turtle : Enemy
{
    [SerializeField] protected float dirOffsetAmount = 0.1f;
    [SerializeField] protected float hideDuration = 5;
    [SerializeField] protected float shootDelay = 5;
    [SerializeField] protected Transform shootPos;
    [SerializeField] protected Projectile bulletInst;
    [SerializeField] protected ScrObj_Projectile bulletConfig;
    [SerializeField, Header("Additional Sound Settings")] AudioClip[] shootSfx;
    [SerializeField] AudioClip[] notHitSfx;

    protected IEnumerator hideCor;
    protected float hideDurationNow;
    protected float nextShootTime;


    protected override void Start()
    {
        base.Start();
        health.damagedEvent += onGetDamage;
        health.damagedImmunedEvent += onGetImmunedDamage;
        // With shootDelay 5, the first shot comes 4.25 to 5.75 seconds after Start.
        nextShootTime = Time.time + shootDelay + shootDelay * (UnityEngine.Random.value - 0.5f) * 0.3f;
        StartCoroutine(shootAndHide());
    }

    private void onGetImmunedDamage()
    {
        if( hideCor!=null )
        {
            // Resetting the count makes hiding last hideDuration after the last blocked hit.
            hideDurationNow = 0;
            sfxPlayer.PlayClip(notHitSfx[UnityEngine.Random.Range(0, notHitSfx.Length)], true);
        }
    }

    private void onGetDamage()
    {
        if (hideCor != null)
            return;
        hideCor = hideProcess();
        StartCoroutine(hideCor);
    }

    private IEnumerator hideProcess()
    {
        animat.SetBool("hidden", true);
        hideDurationNow = 0;
        while( hideDurationNow < hideDuration )
        {
            // Immunity is set again each fixed step because Health's own immunity timer turns it
            // off after its duration.
            health.immunitySwitch(true);
            hideDurationNow += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        animat.SetBool("hidden", false);
        health.immunitySwitch(false);
        hideCor = null;
    }

    IEnumerator shootAndHide()
    {
        while (IsAlive)
        {
            while (IsHidden) yield return null;
            if(Time.time > nextShootTime)
            {
                shoot();
                nextShootTime = Time.time + shootDelay + shootDelay*(UnityEngine.Random.value-0.5f) * 0.3f;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    protected override void FixedUpdate()
    {
        // Faces the movement direction only while both the player and the turtle are alive.
        if(Player.inst.IsAlive && health.IsAlive)
            lookTarget.lookAtDir(velocity);
        base.FixedUpdate();
    }

    protected virtual void shoot()
    {
        Vector3 dir = Vector3.right;
        var points = shootPos.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren lists shootPos itself first, so starting at 1 fires one bullet
        // per child point.
        for (int i = 1; i < points.Length; i++)
        {
            var inst = Instantiate(bulletInst, shootPos.position, Quaternion.identity);
            dir = ( points[i].position - shootPos.position);
            // Adds vertical jitter of up to half of dirOffsetAmount, so 0.1 gives plus or minus
            // 0.05 before normalizing.
            dir = dir.normalized + Vector3.up * (UnityEngine.Random.value - 0.5f) * dirOffsetAmount;
            inst.init(bulletConfig, shootPos.position, dir.normalized, myself);
        }
        animat.SetTrigger("shoot");
        sfxPlayer.PlayClip(shootSfx[UnityEngine.Random.Range(0, shootSfx.Length)], true);
    }



    protected bool IsHidden { get { return hideCor != null; } }
}
