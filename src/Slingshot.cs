/*
 * Singleton on-screen drag joystick. A press outside UI starts aiming with the base at the press
 * point, dragging moves the stick up to maxLength away, and release fires fingerUpEvent with the
 * final offset. It reacts only while active, which startSlingshotting and stopSlingshotting
 * control. Player events show the joystick when the avatar is ready or saved and hide it on death.
 * When not aiming, Update parks both parts at the input's default position.
 */
using UnityEngine;

public class Slingshot : MonoBehaviour {

	public static Slingshot inst;

    [SerializeField] private Transform joystickBase;
    [SerializeField] private Transform joystickStick;
    [SerializeField] private float maxLength = 2;

    public bool IsAiming => aiming;

    public event System.Action fingerDownEvent;
    public event System.Action<Vector3> fingerUpEvent;
    public event System.Action<Vector3, float> changeAimEvent;
    
    private Vector3 dir;
    private Vector3 prevMousePos;
    private bool aiming;
    private bool active;

    private void Awake() {
		inst = this;
    }

    private void Start() {
        joystickBase.gameObject.SetActive(false);
        joystickStick.gameObject.SetActive(false);

        PlayerInput.inst.inputDown += onInputDown;
        PlayerInput.inst.inputUp += onInputUp;
        Player.inst.avatarDiedEvent += onAvatarDie;
        Player.inst.playerReadyevent += onAvatarReady;
        Player.inst.playerAvatarSaved += onAvatarReady;
    }

    private void onInputDown() {
        if (active) {
            if (!aiming) {
                // Presses that land over a UI element do not start aiming.
                if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
                    var inputPos = PlayerInput.inst.getDownPos();
                    aiming = true;
                    joystickBase.position = inputPos;
                    joystickStick.position = inputPos;
                    fingerDownEvent?.Invoke();
                }
            }
        }
    }

    private void onInputUp() {
        if (active) {
            if (aiming) {
                // Aiming ends before the event fires, so listeners already see IsAiming as false.
                disableSlingshot();
                fingerUpEvent?.Invoke(dir);
			}
        }
    }

    private void onAvatarDie() {
        joystickBase.gameObject.SetActive(false);
        joystickStick.gameObject.SetActive(false);
    }

    private void onAvatarReady() {
        joystickBase.gameObject.SetActive(true);
        joystickStick.gameObject.SetActive(true);
    }

    void Update() {
        if (!active) {
            return;
        }

        if (aiming) {

            joystickBase.position = PlayerInput.inst.getDownPos();
            var stickPos = PlayerInput.inst.getCurrPos();
            dir = stickPos - PlayerInput.inst.getDownPos();
            // Clamps the stick to a circle of radius maxLength. For example, a 5-unit drag with
            // maxLength 2 puts the stick 2 units out along the same direction.
            if (dir.magnitude > maxLength) {
                stickPos = PlayerInput.inst.getDownPos() + dir.normalized * maxLength;
            }
            dir = stickPos - PlayerInput.inst.getDownPos();

            // The aim event and the stick move happen only when the stick shifts more than 0.01
            // units; the second argument is drag strength from 0 to 1.
            if ((stickPos - prevMousePos).magnitude > .01f) {
                changeAimEvent?.Invoke(dir, Mathf.Clamp01(dir.magnitude / maxLength));
                prevMousePos = stickPos;
                joystickStick.position = stickPos;
            }
        } else {
            setDefaultPosition();
        }
    }

    private void setDefaultPosition() {
        joystickBase.position = PlayerInput.inst.getDefaultPos();
        joystickStick.position = PlayerInput.inst.getDefaultPos();
    }

    public void startSlingshotting() {
        aiming = false;
        active = true;
    }

    public void stopSlingshotting() {
        active = false;
        setDefaultPosition();
    }

    private void disableSlingshot() {
        aiming = false;
        setDefaultPosition();
    }
}
