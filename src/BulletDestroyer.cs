/*
 * Places four box colliders around the camera view, each centred one unit beyond an edge, and
 * keeps the parent at the shared screen centre every frame.
 */
using UnityEngine;

public class BulletDestroyer : MonoBehaviour
{
    [SerializeField] private Vector3Variable screenCenterPos;
    [SerializeField] private BoxCollider2D bottom, top, left, right;

    void Start()
    {
        transform.position = screenCenterPos.value;
        // Cam.height and width are half extents, so a 1-unit-thick box centred at height+1 starts
        // half a unit past the edge. Its length of 2×width+3 overhangs the view by 1.5 on each
        // side.
        top.transform.position = screenCenterPos.value+Vector3.up*(Cam.inst.height+1);
        top.size = new Vector3((Cam.inst.width*2)+3, 1);
        bottom.transform.position = screenCenterPos.value - Vector3.up * (Cam.inst.height + 1);
        bottom.size = new Vector3((Cam.inst.width * 2)+3, 1);
        left.transform.position = screenCenterPos.value - Vector3.right * (Cam.inst.width + 1);
        left.size = new Vector3(1, (Cam.inst.height * 2)+3);
        right.transform.position = screenCenterPos.value + Vector3.right * (Cam.inst.width + 1);
        right.size = new Vector3(1, (Cam.inst.height * 2)+3);
    }

    private void Update() {
        transform.position = screenCenterPos.value;
    }
}
