/*
 * Runs an enemy that repeatedly waits a jittered delay, walks to a picked point and then fires a
 * spread of projectiles. The coroutine started in Start sets moving during the walk so a steering
 * component can read IsMoving and TargPos, and it zeroes velocity when the walk ends. Unlike Pig,
 * nothing interrupts the cycle; it runs until the snail dies.
 */
using System.Collections;
using UnityEngine;

using Random = UnityEngine.Random;

public class Snail : Enemy {
    [SerializeField] protected float       dirOffsetAmount   = 0.1f;
    [SerializeField] protected float       moveDistanceScale = 1.0f;
    [SerializeField] protected float       moveDelay         = 1.0f;
    [SerializeField] protected Transform     shootPos;
    [SerializeField] protected Projectile  snailBullet;

    [SerializeField] protected ScrObj_Projectile snailBulletConfig;

    [Header("Additional Sound Settings")]
    [SerializeField] private AudioClip[] shootSfx;

    protected float           maxMoveDuration = 4.0f;
    protected bool          moving;
    protected float         nextShootTime;
    protected Vector3          targPos;

    protected override void Start() {
        base.Start();
        moving = false;
        
        StartCoroutine(movePeakCycle());
    }

    protected override void FixedUpdate() {
        if (Player.inst.IsAlive && health.IsAlive) {
            lookTarget.lookAtDir(velocity);
        }
        
        if (velocity.magnitude > 0.05f) {
            animat.SetTrigger(walkTrigger);
        }

        if (velocity.magnitude <= 0.05f) {
            animat.SetTrigger(stayTrigger);
        }

        base.FixedUpdate();
    }

    protected virtual IEnumerator movePeakCycle() {
        nextShootTime = Time.time +
                       moveDelay +
                       (moveDelay * (Random.value - 0.5f) * 0.3f);
        while (IsAlive) {
            while (Time.time < nextShootTime) {
                yield return null;
            }

            targPos = findTargPos(moveDistanceScale);

            Vector3 initDir = targPos - transform.position;

            moving = true;
            Vector3 dir = targPos - transform.position;
            float movingDuration = 0;
            // The walk ends within 0.1 of the target, on passing it, or after maxMoveDuration
            // seconds of fixed steps.
            while (dir.magnitude > 0.1f &&
                   Vector3.Dot(dir.normalized, initDir.normalized) > 0
                   && movingDuration < maxMoveDuration) {
                dir = targPos - transform.position;
                movingDuration += Time.fixedDeltaTime;

                yield return new WaitForFixedUpdate();
            }

            nextShootTime = Time.time +
                           moveDelay +
                           (moveDelay * (Random.value - 0.5f) * 0.3f);
            moving = false;

            velocity = Vector3.zero;

            // Firing comes right after each walk, so each delay separates a volley from the next
            // walk.
            if (IsAlive) {
                shoot();
            }
            
            yield return null;
        }
    }

    protected virtual void shoot() {
        Vector3 dir = Vector3.right;

        // GetComponentsInChildren includes shootPos itself at index 0, so the loop starts at 1 and
        // fires one bullet per active child, aimed from shootPos toward that child.
        Transform[] bulletPositions =
            shootPos.GetComponentsInChildren<Transform>();
        for (int i = 1; i < bulletPositions.Length; i++) {
            Projectile bullet = Instantiate(snailBullet,
                shootPos.position,
                Quaternion.identity);

            dir = (bulletPositions[i].position - shootPos.position);
            // Adds vertical jitter of up to ±dirOffsetAmount/2 before renormalizing: a child one
            // unit to the right with dirOffsetAmount 0.1 yields y between -0.05 and 0.05.
            dir = dir.normalized + 
                  Vector3.up * (Random.value - 0.5f) * dirOffsetAmount;
            
            bullet.init(snailBulletConfig, 
                shootPos.position, dir.normalized, myself);
        }

        // One sound per volley; shootSfx needs at least one clip.
        sfxPlayer.PlayClip(shootSfx[Random.Range(0, shootSfx.Length)]);
    }

    public bool IsMoving {
        get { return moving; }
    }

    public Vector3 TargPos {
        get { return targPos; }
    }
}
