/*
 * Extension methods that copy a Transform's position, rotation and scale into a StoredTransform
 * and write them back, either in local space or in world space.
 */
using UnityEngine;

public static class TransformSerializerExtension
{
    public static StoredTransform SaveLocalTransform(this Transform transform)
    {
        return new StoredTransform { position = transform.localPosition, rotation = transform.localRotation, localScale = transform.localScale };
    }

    public static StoredTransform SaveWorldTransform(this Transform transform)
    {
        // Unity has no settable world scale, so both the world save and the world load use
        // localScale; after reparenting, a restored object can change its apparent size.
        return new StoredTransform { position = transform.position, rotation = transform.rotation, localScale = transform.localScale };
    }

    public static void LoadLocalTransform(this Transform transform, StoredTransform newTransform)
    {
        transform.localPosition = newTransform.position;
        transform.localRotation = newTransform.rotation;
        transform.localScale = newTransform.localScale;
    }

    public static void LoadWorldTransform(this Transform transform, StoredTransform newTransform)
    {
        transform.position = newTransform.position;
        transform.rotation = newTransform.rotation;
        transform.localScale = newTransform.localScale;
    }
}
