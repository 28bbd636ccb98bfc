/*
 * Base for houses a creature can enter. Repeated knockKnock calls add up time; once walkInDelay is
 * reached, the knocker walks in, is hidden and locked, and the animator bool is set. The animation
 * catcher's event then calls onDoneWalkin, which runs the subclass hook doneSpecialAction before
 * showing and unlocking the creature. CanWalkIn stays false after one visit until reset.
 */
using UnityEngine;
using System;

public class House : MonoBehaviour
{

    [SerializeField] float walkInDelay = 4;
    [SerializeField, Range(0, 1)] float houseChance = 1f;
    [SerializeField] bool inwalkable;
    [SerializeField] Collider2D doorCol;
    [SerializeField] protected SpriteRenderer rend;
    [SerializeField] AnimationEventCatcher catcher;
    [SerializeField] protected Animator animat;
    [Space(20), SerializeField] AudioPlayer sfxPlayer;
    [SerializeField] AudioClip[] walkInSfx;
    [SerializeField] AudioClip[] walkOutSfx;

    protected bool wasWalkedIn;
    protected Creature lockedChar;
    protected float knockDuration = 0;
    protected bool isKnocking = false;
    protected const string walkedBool = "walked";
    protected virtual void Awake()
    {
        if (catcher != null)
            catcher.houseDoneWalkinEvent += onDoneWalkin;
        isKnocking = false;
    }
    public void walkIn(Creature whoWalksIn)
    {
        // Random.Range with ints excludes the upper bound, so the index stays inside the clip
        // array.
        sfxPlayer.PlayClip(walkInSfx[UnityEngine.Random.Range(0, walkInSfx.Length)],true);
        lockedChar = whoWalksIn;
        whoWalksIn.makeInvisible();
        whoWalksIn.lockMovement();
        if( animat!=null)
            animat.SetBool(walkedBool, true);
    }

    public void onDoneWalkin()
    {
        sfxPlayer.PlayClip(walkOutSfx[UnityEngine.Random.Range(0, walkOutSfx.Length)], true);
        wasWalkedIn = true;
        // The hook runs while the visitor is still hidden and locked.
        doneSpecialAction();
        lockedChar.makeVisible();
        lockedChar.unlockMovement();
    }

    protected virtual void doneSpecialAction()
    {
    }

    public void reset()
    {
        wasWalkedIn = false;
        if (animat != null)
            animat.SetBool(walkedBool, false);
    }

    public Vector3 Size { get { return rend.bounds.size; } }

    public bool CanWalkIn { get { return inwalkable && !wasWalkedIn; } }

    public void knockKnock( float incTime, Creature whoIsThere)
    {
        lockedChar = whoIsThere;
        if ( !isKnocking )
        {
            isKnocking = true;
            knockDuration = 0;
        }
        else
        {
            knockDuration += incTime;
        }
        if (knockDuration >= walkInDelay)
        {
            stopKnocking();
            EnterHouseLoading.inst.done();
            walkIn(whoIsThere);
        }
    }

    public void stopKnocking()
    {
        isKnocking = false;
        knockDuration = 0;
    }

    public float EnterProgress { get { return Mathf.Clamp01(knockDuration / walkInDelay); } }

    public float GetChance()
    {
        if ( !inwalkable )
        {
            // A house that cannot be entered reports chance 1 regardless of houseChance.
            return 1;
        }
        return houseChance; 
    }
}
