/*
 * Each LateUpdate sets this sprite's sorting order to the nearest ancestor sprite's order plus a
 * fixed offset.
 */
using UnityEngine;

public class SpriteSortingFromParent : MonoBehaviour {

	[SerializeField] private SpriteRenderer mySprRend;
    [SerializeField] private int offsetLayerAmount;
    private SpriteRenderer parentSprRend;

    private void Awake() {
        parentSprRend = transform.parent.GetComponentInParent<SpriteRenderer>();
    }

    private void LateUpdate() {
        if (parentSprRend == null) {
            // Retries the lookup each frame until an ancestor renderer exists, skipping that
            // frame's update.
            parentSprRend = transform.parent.GetComponentInParent<SpriteRenderer>();
            return;
        }
        mySprRend.sortingOrder = parentSprRend.sortingOrder + offsetLayerAmount;
    }

}
