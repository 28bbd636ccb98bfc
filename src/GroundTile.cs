/*
 * Ground tile whose Size is the world-space bounds of its sprite, used to step tiles along the
 * level.
 */
using UnityEngine;

public class GroundTile : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer view;

    public Vector3 Size { get { return view.bounds.size; } }
}
