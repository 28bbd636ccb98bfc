/*
 * Abstract weapon that spawns projectiles from the child barrels under shootPos and springs back
 * after recoil. A Shooter calls init to bind the owner, then calls tryShoot. Each shot runs a
 * coroutine that fires bulletsPerShot volleys spaced by bulletsPerShotDelay, with one projectile
 * per barrel aimed by the subclass's getShootDir. Every projectile pushes kickVelocity backward,
 * and Update springs the local position back toward the rest position recorded in init.
 */
using System.Collections;
using UnityEngine;

public abstract class Gun : MonoBehaviour {
	[SerializeField] private Projectile projectileInst;
    [SerializeField] protected ScrObj_Projectile projectileConfig;
    [SerializeField] private SpriteRenderer view;
    [SerializeField] private Transform shootPos;
    [SerializeField] private bool manual = true;
    [SerializeField] protected float dirOffsetAmount = .1f;
    [Space(10)]
    [SerializeField] protected float bulletsPerShotDelay = .1f;
    [SerializeField] protected int bulletsPerShot = 1;
    [SerializeField] public float cameraShakeAmount;
    [Header("Sounds")]
    [SerializeField] private AudioPlayer sfxPlayer;
    [SerializeField] private AudioClip[] shootSfx;

    /// <summary>
    /// True until nextTimeShoot, which shootProcess sets as soon as a burst starts.
    /// </summary>
    public bool IsCooldown => Time.time < nextTimeShoot;
    public bool IsTriggered => triggered;
    public bool IsManual => manual;
    protected float kickForce = 12;

    protected float nextTimeShoot;
    protected Creature owner;
    protected bool triggered;

    protected Vector3 kickVelocity;
    protected Vector3 originalLocalPos;

    public event System.Action<Vector3> shootEvent;

    protected virtual void Start() {
        
    }

    public void tryShoot() {
        if (Time.time > nextTimeShoot) {
            // Fires only once the cooldown has passed; a manual gun also needs triggered to be
            // false.
            if (!triggered || !manual) {
                shoot();
            }
        }
    }

    protected virtual void Update() {
        var pos = transform.localPosition;
        SpringAnim.springVector3(ref pos, ref kickVelocity, originalLocalPos, 0.9f, 37.6991118431f, Time.deltaTime);
        transform.localPosition = pos;
    }

    protected virtual void shoot() {
        StartCoroutine(shootProcess());
    }

    private IEnumerator shootProcess() {
        // GetComponentsInChildren returns shootPos itself first, so the barrel loop starts at
        // index 1 and each child barrel sets one direction from shootPos.
        var barrels = shootPos.GetComponentsInChildren<Transform>();
        Vector3 dir = Vector3.right;

        // recalculate cooldown and add some random
        var cooldown = projectileConfig.cooldownTime + bulletsPerShot * bulletsPerShotDelay;
        // The cooldown covers the whole burst plus a random ±10%. For example, cooldownTime 0.1
        // with 3 bullets and a 0.1 delay gives 0.4 s, so the next shot becomes possible 0.36 to
        // 0.44 s later.
        nextTimeShoot = Time.time + cooldown + cooldown * (Random.value - .5f) * .2f;

        for (int i = 0; i < bulletsPerShot; i++) {
            for (int j = 1; j < barrels.Length; j++) {
                var projectileInst = Instantiate(this.projectileInst, shootPos.position, Quaternion.identity);

                dir = barrels[j].position - shootPos.position;
                dir = getShootDir(dir);

                projectileInst.init(projectileConfig, shootPos.position, dir.normalized, owner);

                kickVelocity += -Vector3.right * kickForce;
            }

            sfxPlayer.PlayClip(shootSfx[Random.Range(0, shootSfx.Length)]);

            yield return new WaitForSeconds(bulletsPerShotDelay);
        }

        // Reports the last barrel's adjusted direction once the whole burst has finished.
        shootEvent?.Invoke(dir);
    }

    public void init(Creature _owner) {
        owner = _owner;
        gameObject.layer = owner.gameObject.layer;
        owner.health.diedEvent += onOwnerDie;

        // change layer on all transform recursive
        var transforms = GetComponentsInChildren<Transform>();
        foreach (var t in transforms)
            t.gameObject.layer = owner.gameObject.layer;

        // Rest position that Update springs the gun back to after each kick.
        originalLocalPos = transform.localPosition;
    }

    private void onOwnerDie() {
        owner.health.diedEvent -= onOwnerDie;
    }

    public abstract Vector3 getShootDir(Vector3 dir);

}
