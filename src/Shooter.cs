/*
 * Holds one gun under gunPos and turns trigger input into shots for an owner Creature.
 * makeTriggerDown and makeTriggerUp set the hold state plus one-frame edge flags, which Update
 * consumes and then clears. While the trigger is held and the gun is off cooldown, Update asks the
 * gun to shoot. createGun replaces whatever sits under gunPos, binds the new gun to the owner and
 * raises changeGunEvent.
 */
using UnityEngine;

public abstract class Shooter : MonoBehaviour {
    [SerializeField] private Transform gunPos;

    protected Gun currentGun;
    protected Creature owner;

    protected bool triggered;
    protected bool triggerHold;
    protected bool triggerDown;
    protected bool triggerUp;

    public event System.Action changeGunEvent;

    protected virtual void Start()
    {
        
    }
    protected virtual void Update() {
        // Nothing fires before init sets the owner, while the owner is dead, or with no gun
        // equipped.
        if (owner == null) {
            return;
        }

        if (!owner.health.IsAlive) {
            return;
        }

        if (currentGun == null) {
            return;
        }

        if (triggerHold && !currentGun.IsCooldown) {
            if (!currentGun.IsTriggered || !currentGun.IsManual) {
                currentGun.tryShoot();
            }
        }

        if (triggerDown) {
            triggered = true;
        }

        if (triggerUp) {
            triggered = false;
        }

        triggerDown = false;
        triggerUp = false;
    }

    public virtual void init(Creature _owner) {
        owner = _owner;
        gameObject.layer = owner.gameObject.layer;
    }

    public void makeTriggerDown() {
        triggerHold = true;
        triggerDown = true;
    }

    public void makeTriggerUp() {
        triggerHold = false;
        triggerUp = true;
    }

    public virtual void equipGun(Gun gun) {
        currentGun = gun;
        currentGun.init(owner);
    }

    public void createGun(Gun gunInst) {
        foreach (Transform child in gunPos.transform) {
            DestroyImmediate(child.gameObject);
        }

        var gun = Instantiate(gunInst, 
            gunPos.position, Quaternion.identity, gunPos.transform);

        equipGun(gun);

        changeGunEvent?.Invoke();
    }
}
