/*
 * Rotates this object to a new rotation while carrying the target with it as a temporary child,
 * then restores both objects' original parents.
 */
using UnityEngine;

public class RotationPivot : MonoBehaviour
{
    public Transform target;

    public void SetRotation(Quaternion newRotation)
    {
        Transform parent = transform.parent;
        Transform targetParent = target.transform.parent;

        // Detaching both objects first lets the target be parented under this object even if the
        // target was its ancestor.
        RemoveParents();

        target.transform.SetParent(transform);

        transform.rotation = newRotation;

        // Detaching again before re-parenting keeps the world poses produced by the rotation,
        // since SetParent keeps world position by default.
        RemoveParents();

        transform.SetParent(parent);
        target.transform.SetParent(targetParent);
    }

    void RemoveParents()
    {
        target.transform.SetParent(null);
        transform.SetParent(null);
    }
}
