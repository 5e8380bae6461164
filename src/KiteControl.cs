/*
 * Pushes this kite part's rigidbody along its local up axis in FixedUpdate, from the arrow keys,
 * d-pad and left stick. The right flag flips the sign for left and right, so paired parts pull
 * opposite ways. Up and down push both parts the same way. Parts marked root get no force.
 */
using UnityEngine;

public class KiteControl : MonoBehaviour
{
    float pressure;
    Rigidbody rb;
    public bool root;
    public bool right;

    HinputClasses.Gamepad gamepad;

    void Start()
    {
        gamepad = Hinput.gamepad[0];

        rb = GetComponent<Rigidbody>();
        // pressure is negative, so "-pressure" means +40 along up.
        pressure = -40f;
    }

    void FixedUpdate()
    {
        // Input is ignored only when waterTouch and boardoff are both true.
        if (!BarControl2.waterTouch || !BoardCollission.boardoff)
            if (!root)
            {
                if (Input.GetKey("left") || gamepad.leftStick.left || gamepad.dPad.left)
                {
                    if (right)
                        rb.AddForce(transform.up * -pressure);
                    else
                        rb.AddForce(transform.up * pressure);
                }

                if (Input.GetKey("right") || gamepad.leftStick.right || gamepad.dPad.right)
                {
                    if (right)
                        rb.AddForce(transform.up * pressure);
                    else
                        rb.AddForce(transform.up * -pressure);
                }

                if (Input.GetKey("up") || gamepad.dPad.up)
                {
                    rb.AddForce(transform.up * -pressure);
                }

                if (Input.GetKey("down") || gamepad.dPad.down)
                {
                    rb.AddForce(transform.up * pressure);
                }

                // The stick's vertical axis scales the up force and adds to the d-pad; a value of
                // 0.5 gives 20 along up.
                if (gamepad.leftStick.vertical != 0f)
                    rb.AddForce(transform.up * -pressure * gamepad.leftStick.vertical);
            }

    }
}
