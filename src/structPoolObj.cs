/*
 * Pairs a Transform with a Vector3 radius, both set by the constructor and kept in public fields.
 */
using UnityEngine;

public class structPoolObj
{
    public Transform transform;
    public Vector3 radius;

    public structPoolObj(Transform transform, Vector3 radius)
    {
        this.transform = transform;
        this.radius = radius;
    }
}
