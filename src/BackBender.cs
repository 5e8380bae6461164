/*
 * Bends this transform a little each frame so the two FastIKFabric hand chains can reach their
 * targets. While either hand falls short, it pitches forward 0.2 degrees per frame up to
 * maxXRotation and yaws toward the unreached side, up to ±maxYRotation. Once both hands reach, it
 * eases back toward the rest angles recorded in Start at 0.05 degrees per frame. Steps are per
 * frame, not scaled by deltaTime.
 */
using UnityEngine;
using DitzelGames.FastIK;

public class BackBender : MonoBehaviour
{
    public FastIKFabric leftHandIK;
    public FastIKFabric rightHandIK;

    private float restXRotation;
    public float maxXRotation;

    private float restYRotation;
    public float maxYRotation;

    private float currentXRotation;
    private float currentYRotation;

    // Use this for initialization
    void Start()
    {
        // Rest angles are stored in signed form so they compare directly with the limits and with
        // later readings, e.g. a local x of 350 is stored as -10.
        restXRotation = correctAngle(transform.localEulerAngles.x);
        restYRotation = correctAngle(transform.localEulerAngles.y);
    }

    // Update is called once per frame
    void Update()
    {
        if (!leftHandIK.reached || !rightHandIK.reached)
        {
            currentXRotation = correctAngle(transform.localEulerAngles.x);
            if (currentXRotation < maxXRotation)
            {
                transform.Rotate(0.2f, 0, 0, Space.Self);
            }

            // When both hands fall short, both yaw checks can fire in one frame, and the +0.2 and
            // -0.2 steps may cancel. Each check rereads the angle because the previous Rotate
            // changed it.
            if (!leftHandIK.reached)
            {
                currentYRotation = correctAngle(transform.localEulerAngles.y);
                if (currentYRotation < maxYRotation)
                {
                    transform.Rotate(0, 0.2f, 0, Space.Self);
                }
            }

            if (!rightHandIK.reached)
            {
                currentYRotation = correctAngle(transform.localEulerAngles.y);
                if (currentYRotation > -maxYRotation)
                {
                    transform.Rotate(0, -0.2f, 0, Space.Self);
                }
            }
        }
        else
        {
            currentXRotation = correctAngle(transform.localEulerAngles.x);
            if (currentXRotation > restXRotation)
            {
                transform.Rotate(-0.05f, 0, 0, Space.Self);
            }

            // This branch runs only when both hands have reached, so both conditions hold;
            // together they step yaw back toward restYRotation from whichever side it is on.
            if (leftHandIK.reached)
            {
                currentYRotation = correctAngle(transform.localEulerAngles.y);
                if (currentYRotation > restYRotation)
                {
                    transform.Rotate(0, -0.05f, 0, Space.Self);
                }
            }

            if (rightHandIK.reached)
            {
                currentYRotation = correctAngle(transform.localEulerAngles.y);
                if (currentYRotation < restYRotation)
                {
                    transform.Rotate(0, 0.05f, 0, Space.Self);
                }
            }
        }
    }

    /// <summary>
    /// Maps Unity's 0..360 euler readings into signed form so they compare against signed limits,
    /// e.g. 270 returns -90 and -200 returns 160.
    /// </summary>
    public float correctAngle(float ang)
    {
        float nang = ang;

        if (ang > 180)
        {
            nang = ang - 360;
        }

        if (ang < -180)
        {
            nang = ang + 360;
        }

        return nang;
    }
}
