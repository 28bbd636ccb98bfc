/*
 * Tracks the first touch as world-space offsets from a shared screen-centre position, raising
 * inputDown when it begins and inputUp when it ends or is cancelled. Positions are rebuilt from
 * the centre on each read, so they follow the centre as it moves.
 */
using System;
using UnityEngine;

public class PlayerInput : MonoBehaviour {
    public static PlayerInput inst;

    [SerializeField] private Vector3Variable screenCenterPos;

    private Vector3 touchDownPos {
        get { return screenCenterPos.value + touchDownCenterOffset; }
    }

    private Vector3 movePos {
        get { return screenCenterPos.value + movePosOffset; }
    }

    private Vector3 touchDownCenterOffset;

    private bool    tapDown;
    private Vector3 movePosOffset;
    
    public event Action inputDown;
    
    public event Action inputUp;

    private void Awake() {
        inst = this;
    }

    private void Update() {
        if (Input.touchCount > 0) {
            Touch finger = Input.touches[0];
            if (finger.phase == TouchPhase.Began) {
                fingerTouched(finger.position);
            }

            // Move and end phases count only after a Began was seen, so a touch already in
            // progress is ignored.
            if (tapDown && finger.phase == TouchPhase.Moved) {
                takePos(finger.position);
            }

            if (tapDown && (finger.phase == TouchPhase.Ended || finger.phase == TouchPhase.Canceled)) {
                fingerMovedUp();
            }
        }
    }

    private void fingerTouched(Vector3 screenPos) {
        Vector3 worldScreenPos = Cam.inst.getWorldPoint(screenPos);
        // z is flattened to the 2D plane before the offset is taken.
        worldScreenPos.z = 0;
        touchDownCenterOffset =
            worldScreenPos - screenCenterPos.value;
        movePosOffset = touchDownCenterOffset;
        tapDown = true;
        
        inputDown?.Invoke();
    }

    private void fingerMovedUp() {
        tapDown = false;
        
        inputUp?.Invoke();
    }

    private void takePos(Vector3 screenPos) {
        Vector3 worldScreenPos = Cam.inst.getWorldPoint(screenPos);
        worldScreenPos.z = 0;
        movePosOffset =
            worldScreenPos - screenCenterPos.value;
    }

    public Vector3 getCurrPos() {
        return movePos;
    }

    public Vector3 getDownPos() {
        return touchDownPos;
    }

    /// <summary>
    /// Below the centre by the camera's height minus 2: with height 5 that is 3 units down.
    /// </summary>
    public Vector3 getDefaultPos() {
        return screenCenterPos.value - Vector3.up * (Cam.inst.height - 2);
    }
}
