/*
 * Extension helpers for Unity objects: fetch or add a component, reset a transform, copy another
 * transform's pose, and get a unit direction between two transforms.
 */
using UnityEngine;

public static class GameObjectExtensions {
    public static T AddMissingComponent<T>(this GameObject go) where T:Component {
        T c = go.GetComponent<T>();
        if (c == null) {
            c = go.AddComponent<T>();
        }
        return c;
    }

    public static Transform SetToLocalOrigin(this Transform t) {
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return t;
    }

    /// <summary>
    /// Scale is reset locally because Unity's world scale is read-only.
    /// </summary>
    public static Transform SetToWorldOrigin(this Transform t) {
        t.position = Vector3.zero;
        t.rotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return t;
    }

    public static Transform AlignWith(this Transform t, Transform ot) {
        t.position = ot.position;
        t.rotation = ot.rotation;
        return t;
    }

    public static Vector3 DirectionTo(this Transform t, Transform to) {
        // Unity normalizes a zero vector to zero, so coincident positions give Vector3.zero.
        return (to.position - t.position).normalized;
    }
}
