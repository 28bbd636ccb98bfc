/*
 * Fires automatically while the shared moveVelocity value exceeds shootTreshold and releases the
 * trigger otherwise, or while the pointer is over UI or a level is generating. init applies the
 * gun stored as equipped in the shop, and each shot shakes the camera and flashes the screen.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;

public class PlayerShooter : Shooter {
    [SerializeField]
    private Vector3Variable moveVelocity;
    [SerializeField]
    private Color shootScreenColor;
    [SerializeField]
    private float shootTreshold = 0.1f;
    
    public override void equipGun(Gun gun) {
        base.equipGun(gun);
        currentGun.shootEvent += onShoot;
    }

    private void onShoot(Vector3 dir) {
        Vector2 shakeDir = Random.insideUnitCircle.normalized;
        // Shake x points against the shot: a shot to the right gives negative x, and dir.x of 0
        // counts as right because Mathf.Sign(0) is 1.
        shakeDir.x = Mathf.Abs(shakeDir.x) * -Mathf.Sign(dir.x);
        Cam.inst.Shake(currentGun.cameraShakeAmount, 0.1f, shakeDir);
        ColorScreen.inst.MakeColor(shootScreenColor,
            Time.deltaTime * 2, false);
    }

    public override void init(Creature _owner) {
        base.init(_owner);
        
        var items = Shop.inst.getItemsForCategory(ShopCategory.guns);
        string gunKey = ScrObj_Gun.EquipedGun;
        foreach (var item in items) {
            if (gunKey.Equals(item.prefsKey)) {
                ((ScrObj_Gun)item).apply();
                break;
            }
        }
    }

    protected override void Update() {
        if (CanShoot) {
            if (moveVelocity.value.magnitude > shootTreshold) {
                makeTriggerDown();
            } else {
                makeTriggerUp();
            }
        } else {
            makeTriggerUp();
        }
        // Trigger state is set before base.Update so it acts on this frame's decision.
        base.Update();
    }

    private bool CanShoot {
        get {
            return !EventSystem.current.IsPointerOverGameObject() &&
                   (PatternEditor.IsEditorOn || !LevelGenerator.inst.IsGenerating);
        }
    }
}
