/*
 * When spawned, sets the tween's end value to the move offset rotated into this object's local
 * frame.
 */
using UnityEngine;

public class SetRelativeTransformTweenVector : MonoBehaviour
{
    private Transform m_transform;
    public dfTweenVector3 tweenVector;

    public Vector3 move = new Vector3(0, -25, 0);

    void OnSpawned()
    {
        m_transform = transform;
        tweenVector.EndValue = Quaternion.Inverse(m_transform.rotation) * move;
    }
}
