/*
 * Tracks a float health clamped between 0 and maxHealth and raises events for heals, hits, blocked
 * hits, death and the end of immunity. A hit that leaves health above zero starts a timed
 * immunity, during which further hits only raise damagedImmunedEvent; immunitySwitch sets the same
 * flag directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Health : MonoBehaviour
{
    [SerializeField]float maxHealth = 10;
    [SerializeField] float immunityDuration = 0.4f;
    float health;
    bool isImmune;
    public event Action healedEvent;
    public event Action damagedEvent;
    public event Action damagedImmunedEvent;
    public event Action diedEvent;
    public event Action immunityDoneEvent;
    private void Awake()
    {
        health = maxHealth;
    }

    public void heal(int amount, Creature healer)
    {
        // Healing is not blocked at 0 health, so IsAlive can turn true again.
        health = Mathf.Clamp(health + amount, 0, maxHealth);
        if (healedEvent != null) healedEvent();
    }

    public void damage(float amount, Creature damager)
    {

        if ( isImmune )
        {
            if (damagedImmunedEvent != null) damagedImmunedEvent();
            return;
        }
        if (!IsAlive)
            return;

        health = Mathf.Clamp(health - amount, 0, maxHealth);
        // A killing hit skips immunity and damagedEvent; only diedEvent fires.
        if( health <=0)
        {
            die();
            return;
        }
        this.StartCoroutine(makeImmunity());
        if (damagedEvent != null) damagedEvent();
    }

    public void immunitySwitch(bool targState)
    {
        isImmune = targState;
    }

    IEnumerator makeImmunity()
    {
        isImmune = true;
        yield return new WaitForSeconds(immunityDuration);
        isImmune = false;
        if (immunityDoneEvent != null)
            immunityDoneEvent();
    }

    public void die()
    {
        // die only raises the event and does not change health.
        if (diedEvent != null)
            diedEvent();
    }

    public float getHealth()
    {
        return health; 
    }

    public float getHealth01()
    {
        // Example: 3 of 10 gives 0.3.
        return Mathf.Clamp01( health / maxHealth);
    }

    public bool IsAlive
    {
        get { return health > 0; }
    }
}
