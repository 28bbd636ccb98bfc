using UnityEngine;

public static class BrinelixHelper
{
    /// <summary>
    /// dir mirrored off a surface with that normal, then times scale. A zero normal, as from a ray
    /// that hit nothing, leaves dir as it is.
    /// </summary>
    public static Vector3 GetReflectedDirection(this Vector3 dir, Vector3 normal, float scale = 1f)
    {
        if (normal == Vector3.zero)
            return dir;
        normal = normal.normalized;
        return (dir - 2f * Vector3.Dot(dir, normal) * normal) * scale;
    }
}
