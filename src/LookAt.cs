using UnityEngine;

/// <summary>
/// Turns this object toward its target after the animation, unless a trick clip has taken over.
/// </summary>
public class LookAt : MonoBehaviour
{
    public static bool disableCalculations;

    public Transform target;

    void LateUpdate()
    {
        if (disableCalculations || target == null)
            return;

        transform.LookAt(target);
    }
}
