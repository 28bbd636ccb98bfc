/*
 * Every frame, also in the editor, derives sort order from height so lower sprites draw in front;
 * y = 0 gives -200 and y = 1 gives -220.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IsometricSpriteSorting : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer sprRend;

    private void Update()
    {
        sprRend.sortingOrder = (int)((transform.position.y + 10) * -20);
    }
}
