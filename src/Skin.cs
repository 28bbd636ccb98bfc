/*
 * Sets the sprite shown by its SpriteRenderer when init is called.
 */
using UnityEngine;

public class Skin : MonoBehaviour
{
    [SerializeField] SpriteRenderer sprRend;
    public void init(Sprite sprite)
    {
        sprRend.sprite = sprite;
    }
}
