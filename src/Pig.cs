/*
 * Runs an enemy that wanders until hurt, then runs. A coroutine started in Start picks a target
 * and flags moving until the pig nears it, passes it or times out, then stops and waits a jittered
 * delay; the coroutine ends once running is set. Damage sets running, enables touch damage, picks
 * a random run velocity and starts looping run sounds, and collisions redirect that velocity.
 * Properties expose this state for a steering component.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class Pig : Enemy {
    [SerializeField] protected float moveDistanceScale = 1.0f;
    [SerializeField] public  float moveDelay       = 1.0f;
    [SerializeField] public  float runSpeed        = 1.0f;
    protected float                maxMoveDuration = 4.0f;

    [Space(20)]
    [Header("Additional Sounds")]
    [SerializeField] protected AudioClip[] runSfx;

    protected bool     moving;
    protected float    nextMoveTime;
    protected Vector3  targPos;
    protected bool     running;
    protected Vector3  targRunVelocity;

    protected override void Start() {
        base.Start();

        moving = false;
        running = false;
        touchDamager.setDamage(false);

        StartCoroutine(movePeakCycle());
    }

    protected override void onDamaged() {
        base.onDamaged();

        running = true;
        touchDamager.setDamage(true);

        // A random direction of unit length scaled by runSpeed, so the run speed is exactly
        // runSpeed whichever way the pig goes.
        targRunVelocity = Random.insideUnitCircle.normalized * runSpeed;
        animat.SetBool("running", true);

        playNextRunClip();
    }

    /// <summary>
    /// Re-invokes itself after each clip's length, so run sounds play back to back until the pig
    /// dies or stops running; runSfx needs at least one clip.
    /// </summary>
    protected void playNextRunClip() {
        if (IsAlive && IsRunning) {
            var clip = runSfx[Random.Range(0, runSfx.Length)];
            sfxPlayer.PlayClip(clip);
            Invoke(nameof(playNextRunClip), clip.length);
        }
    }

    protected override void onDie() {
        targRunVelocity = Vector3.zero;
        velocity = Vector3.zero;
        base.onDie();
    }

    protected override void OnCollisionEnter2D(Collision2D other) {
        base.OnCollisionEnter2D(other);

        // Only a running pig changes course, using the first contact's normal; collisions while
        // walking leave targRunVelocity unchanged.
        if (IsRunning) {
            targRunVelocity =
                targRunVelocity.GetReflectedDirection(other.contacts[0].normal);
        }
    }

    protected override void FixedUpdate() {
        if (Player.inst.IsAlive && health.IsAlive) {
            lookTarget.lookAtDir(velocity);
        }

        // The two checks split at 0.05, so exactly one animator trigger is set each physics step.
        if (velocity.magnitude > 0.05f) {
            animat.SetTrigger(walkTrigger);
        }

        if (velocity.magnitude <= 0.05f) {
            animat.SetTrigger(stayTrigger);
        }

        base.FixedUpdate();
    }

    protected virtual IEnumerator movePeakCycle() {
        while (IsAlive && !IsRunning) {
            targPos = findTargPos(moveDistanceScale);

            Vector3 initDir = targPos - transform.position;

            moving = true;
            Vector3 dir = targPos - transform.position;
            float movingDuration = 0;
            // Stops on arrival within 0.1, on passing the target (the dot with the starting
            // direction drops to zero or below), or after maxMoveDuration. From (0,0) to (2,0),
            // reaching (2.05,0) gives dir (-0.05,0) and a negative dot.
            while (dir.magnitude > 0.1f &&
                   Vector3.Dot(dir.normalized, initDir.normalized) > 0
                   && movingDuration < maxMoveDuration) {
                dir = targPos - transform.position;
                movingDuration += Time.fixedDeltaTime;

                yield return new WaitForFixedUpdate();

                // Damage during a walk ends the coroutine at once, so wandering never resumes.
                if (IsRunning) {
                    yield break;
                }
            }

            // The delay is moveDelay plus up to ±15%: with moveDelay 1 and Random.value 0.9 it is
            // 1 + 0.4 * 0.3 = 1.12 s.
            nextMoveTime = Time.time +
                           moveDelay +
                           (moveDelay * (Random.value - 0.5f) * 0.3f);
            moving = false;

            velocity = Vector3.zero;

            while (Time.time < nextMoveTime) {
                yield return null;
            }

            yield return null;
        }
    }

    public bool IsRunning {
        get { return running; }
    }

    public bool IsMoving {
        get { return moving; }
    }

    public Vector3 TargRunVelocity {
        get { return targRunVelocity; }
    }

    public Vector3 TargPos {
        get { return targPos; }
    }
}
