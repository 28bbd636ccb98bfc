/*
 * A dropped coin that flies along a throw arc, then becomes collectible and is pulled toward a
 * target. init subscribes to the throw callbacks before starting the throw. Each throw update
 * moves the body and lifts the sprite by the arc height. The finish lands the sprite, enables the
 * hitbox and starts the magnet. pickUp reports the coin to its listeners and destroys it.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer view;

    [SerializeField]
    private Rigidbody2D rbody;

    [SerializeField]
    private Collider2D hitbox;

    [SerializeField]
    protected Throwable throwableComp;

    [SerializeField]
    private Magnet magnetComp;

    public event System.Action<Coin> finishedEvent;

    private Coin myself;

    private void Awake()
    {
        myself = GetComponent<Coin>();

        // The hitbox stays off so the coin cannot be touched mid-flight; only the throw finish
        // enables it.
        hitbox.enabled = false;
    }

    public void init(Vector3 pos, Vector3 dir)
    {
        hitbox.enabled = false;

        throwableComp.processUpdateEvent += onThrowProcessUpdate;
        throwableComp.finishedProcessEvent += onThrowProcessFinished;

        throwableComp.init(pos, dir);
    }

    private void onThrowProcessUpdate(Vector3 pos, float height)
    {
        rbody.position = pos;
        view.transform.position = transform.position + Vector3.up * height;
    }

    private void onThrowProcessFinished(Vector3 pos)
    {
        rbody.position = pos;
        view.transform.position = transform.position + Vector3.up * 0;
        hitbox.enabled = true;

        magnetComp.activateMagnet();
    }

    public void pickUp()
    {
        if (finishedEvent != null)
            finishedEvent.Invoke(myself);
        destroyMe();
    }

    private void destroyMe()
    {
        Destroy(gameObject);
    }
}
