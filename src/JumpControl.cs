/*
 * Runs the jump and brake moves. Space or A starts a jump when the rider is free, then rotates
 * this transform around hook as rotMonitor rises from 0 to 80. Meanwhile hook's grandparent is
 * pushed back by a growing backSpeed. Releasing the button launches the rider with a vertical
 * velocity taken from backSpeed. Past 80 the move turns into braking and rotates back until 160,
 * then clears the flags. A FixedJoint ties the board to this body during the move. The joint is
 * removed, with drag raised to 4, when the move ends or on landing.
 */
using UnityEngine;
using DitzelGames.FastIK;

public class JumpControl : MonoBehaviour
{
    public ReloadControl reloadControl;
    public Transform hook;
    public GameObject board;
    public FastIKFabric leftFootIK;
    public FastIKFabric rightFootIK;
    public BarControl2 bc2;

    public static float rotMonitor;
    public static float backSpeed;

    Vector3 initPos;
    Vector3 initRot;
    Vector3 targetRot = new Vector3(0, 0, 0);

    HinputClasses.Gamepad gamepad;

    public bool unhooked;

    // Start is called before the first frame update
    void Start()
    {
        gamepad = Hinput.gamepad[0];
        backSpeed = 0;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (Input.GetKeyDown("space") || gamepad.A.justPressed)
            if (!BoardControl.jumping && !BarControl2.liftOff && !BoardControl.braking && !BarControl2.waterTouch && !BarControl2.idle)
            {
                BoardControl.jumping = true;
                // Resetting rotMonitor makes the move block capture the starting pose on its first
                // frame.
                rotMonitor = 0;
                backSpeed = 0;
            }

        if (Input.GetKeyUp("space") || gamepad.A.justReleased)
            if (BoardControl.jumping && !BarControl2.liftOff)
            {
                // backSpeed grows by 0.001 per second while rotMonitor climbs 100 per second. A
                // release at 80 therefore comes after 0.8 s, with backSpeed 0.0008 and vertVel 8.
                BarControl2.vertVel = backSpeed * 10000f;
                BarControl2.liftOff = true;
                // A release during the wind-up phase locks the board to the body with zero drag.
                if (rotMonitor < 80 && rotMonitor > 0)
                    if (!board.GetComponent<FixedJoint>())
                    {
                        board.AddComponent<FixedJoint>().connectedBody = gameObject.GetComponent<Rigidbody>();
                        board.GetComponent<Rigidbody>().drag = 0;
                    }
            }

        if (BoardControl.jumping || BoardControl.braking)
        {
            if (rotMonitor == 0)
            {
                initPos = transform.localPosition;
                initRot = transform.localEulerAngles;
            }

            if (rotMonitor < 80)
            {
                rotMonitor += Time.deltaTime * 100f;
                // The turn direction follows the sign of BoardControl.leftRight; the second phase
                // reverses it.
                transform.RotateAround(hook.position, Vector3.up, Time.deltaTime * 100f * BoardControl.leftRight);
                backSpeed += 0.001f * Time.deltaTime;
                Vector3 backForce = new Vector3(0f, 0f, -1f * backSpeed);
                // Moves hook.parent.parent backward along world z by backSpeed every frame.
                hook.parent.parent.position = hook.parent.parent.position + backForce;
                // The joint is added while either foot has not reached its IK target.
                if (!leftFootIK.reached || !rightFootIK.reached)
                    if (!board.GetComponent<FixedJoint>())
                        board.AddComponent<FixedJoint>().connectedBody = gameObject.GetComponent<Rigidbody>();

            }
            else
            {
                // On the ground, past 80 the jump becomes braking, and brakingAccel drops to 0.3
                // until 160.
                if (!BarControl2.liftOff) BoardControl.jumping = false;
                if (!BarControl2.liftOff) BoardControl.braking = true;

                if (rotMonitor > 160)
                    if (!BarControl2.liftOff)
                    {
                        Destroy(board.GetComponent<FixedJoint>());
                        board.GetComponent<Rigidbody>().drag = 4f;
                        board.GetComponent<Rigidbody>().angularDrag = 4f;
                    }

                if (rotMonitor < 160)
                {
                    rotMonitor += Time.deltaTime * 100f;
                    transform.RotateAround(hook.position, Vector3.up, Time.deltaTime * 100f * -BoardControl.leftRight);
                    if (!BarControl2.liftOff) BarControl2.brakingAccel = 0.3f;
                }
                else
                {
                    // At the end of the move, brakingAccel goes back to 1 and both flags are
                    // cleared. The pose is restored only when not airborne.
                    BarControl2.brakingAccel = 1f;
                    BoardControl.braking = false;
                    BoardControl.jumping = false;
                    if (!BarControl2.liftOff)
                    {
                        transform.localPosition = initPos;
                        transform.localEulerAngles = initRot;
                    }
                }
            }
        }
        else if (!BarControl2.liftOff)
        {
            // Landing after an airborne move: once liftOff is clear and rotMonitor is past 160, a
            // board still jointed vibrates the pad, splashes, is released, and resets rotMonitor.
            if (rotMonitor > 160)
            {
                if (board.GetComponent<FixedJoint>())
                {
                    gamepad.Vibrate(HinputClasses.VibrationPreset.Impact);
                    PlaySplash.playSurferSplash = true;
                    Destroy(board.GetComponent<FixedJoint>());
                    board.GetComponent<Rigidbody>().drag = 4f;
                    board.GetComponent<Rigidbody>().angularDrag = 4f;
                    rotMonitor = 0f;
                }
                if (AnimatedTricks.animating)
                {
                    AnimatedTricks.stopAnimating = true;
                    BoardCollission.removeBoard = true;
                }
            }
        }

    }

    /// <summary>
    /// Wraps an angle by a single 360 step; for example, 270 gives -90 and -200 gives 160.
    /// </summary>
    public float correctAngle(float ang)
    {
        float ret = ang;
        if (ang > 180)
            ret = ang - 360;
        if (ang < -180)
            ret = ang + 360;

        return ret;
    }
}
