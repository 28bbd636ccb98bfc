/*
 * Follows the player with a smoothed orthographic camera reached through the static inst.
 * LateUpdate aims at the player's CamPos shifted ahead in the look direction and clamps it between
 * leftMinPos and the level's right edge. It then damps toward that point, writes the result into
 * the shared screenCenterPos, adds any shake offset and raises camPosUpdatedEvent. Player events
 * gate following: ready and saved enable it, avatar death pauses it, and player death stops it by
 * clearing the player reference.
 */
using System;
using System.Collections;
using UnityEngine;

public class Cam : MonoBehaviour {
    
    public static Cam inst;
    
    [SerializeField] private Camera cam;
    [SerializeField] float defSmoothTime = 0.1f;
    [SerializeField] float leftMinPos = -5;
    [SerializeField] float camAheadDistance = 2;
    [SerializeField] private Vector3Variable screenCenterPos;
    [SerializeField] bool horzFollow = true;
    [SerializeField] bool vertFollow = true;
 
    [Header("What To Track")]
    [SerializeField]
    private Player player;

    private Vector3 targetPos;
 
    private float smoothTime = 0.3f;
 
    private bool shaking;
    
    private Vector3 shakeDir;
    
    private float shakeForce;
    
    private Vector3 savedShakePos;

    private Vector3 velocity = Vector3.zero;

    private bool canMove;
    
    public event Action camPosUpdatedEvent;

    public float height {
        get => cam.orthographicSize;
        set => cam.orthographicSize = value;
    }

    public float width {
        // Half the view width in world units; size 5 on a 1920×1080 screen gives 5×1920/1080 ≈
        // 8.89.
        get => (Screen.width*height)/Screen.height;
    }
    
    private void Awake() {
        // Set in Awake so that Start methods elsewhere, such as the one placing the screen-edge
        // colliders, can already read it.
        inst = this;
        targetPos.z = transform.position.z;
        smoothTime = defSmoothTime;
        screenCenterPos.value = transform.position;
    }
    
    private void Start() {
        canMove = false;
        
        Player.inst.playerReadyevent += onPlayerReady;
        Player.inst.avatarDiedEvent += onPlayerAvatarDie;
        Player.inst.playerDiedEvent += onPlayerDie;
        Player.inst.playerAvatarSaved += onPlayerAvatarSave;
    }
    
    void onPlayerReady() {
        canMove = true;
    }

    void onPlayerAvatarDie() {
        canMove = false;
    }
    
    void onPlayerAvatarSave() {
        canMove = true;
    }

    void onPlayerDie() {
        player = null;
    }
    
    void LateUpdate()
    {
        if (player == null || !canMove)
            return;
        Vector3 playerPos = player.CamPos;

        playerPos.z = transform.position.z;
        playerPos.x += camAheadDistance*Player.inst.LookDir;
        if (!horzFollow) playerPos.x = transform.position.x;
        if (!vertFollow) playerPos.y = transform.position.y;

        // With leftMinPos -5 and width 8.89, the camera x never goes below 3.89, so the view's
        // left edge stays at -5 or to its right.
        if (playerPos.x - width < leftMinPos) {
            playerPos.x = leftMinPos + width;
        }
        // The right clamp runs last, so it wins when the level is narrower than the view.
        var edgeXPos = PatternEditor.IsEditorOn ? 14 : LevelGenerator.inst.EdgeXPos;
        if (playerPos.x + width > edgeXPos) {
            playerPos.x = edgeXPos-width;
        }

        transform.position = Vector3.SmoothDamp(transform.position, playerPos,  ref velocity, smoothTime);
        screenCenterPos.value = transform.position;
        
        // The offset is a random point in the unit circle, or shakeDir times a factor in
        // [-0.5,0.5], scaled by force. It is added after SmoothDamp, so the next frame damps from
        // the shaken position.
        if (shaking)
        {
            Vector3 pos = transform.position;
            pos += (shakeDir == Vector3.zero
                       ? (Vector3)UnityEngine.Random.insideUnitCircle
                       : shakeDir * (UnityEngine.Random.value - 0.5f)) *
                   shakeForce;
            transform.position = pos;
        }
        
        camPosUpdatedEvent?.Invoke();
    }
    
    public void Shake(float force, float duration, Vector3 dir)
    {
        // A shake already running, or a zero force, makes the call do nothing.
        if (shaking || force.Equals(0.0f))
            return;
        shakeDir = dir;
        shakeForce = force;
        savedShakePos = transform.position;
        StartCoroutine(ShakeTimer(duration));
    }

    IEnumerator ShakeTimer(float duration)
    {
        shaking = true;
        yield return new WaitForSeconds(duration);
        shaking = false;
        // Puts the camera back at the x and y saved when the shake began, keeping the current z.
        transform.position = new Vector3(savedShakePos.x, savedShakePos.y, transform.position.z);
    }
    
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(new Vector3(leftMinPos,-10),new Vector3(leftMinPos,10));
        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(transform.position.x-camAheadDistance,-10),new Vector3(transform.position.x-camAheadDistance,10));
    }

    public float LeftPos {
        // World x of the view's left edge.
        get { return transform.position.x - width; }
    }

    public Vector3 getWorldPoint(Vector3 screenPoint) {
        return cam.ScreenToWorldPoint(screenPoint);
    }
}
