/*
 * Steers a keyboard-driven kite rig in LateUpdate. The arrow keys ramp a bar roll angle and a
 * depower offset, and the roll sets a yaw rate for the kite. The kite is swept around the rig's
 * pivot by rotating center about its parent, then held forward of a depower-dependent z limit and
 * above a height floor. A tangle is flagged when the kite's accumulated yaw drifts far from the
 * bar's, and the control, center and bridle lines and the floats are redrawn from the resulting
 * positions. frontspeed is static, so every instance shares it and other classes can read it.
 */
using UnityEngine;

public class BarControl : MonoBehaviour
{
    public Transform center;
    public Transform kite;

    public Transform wind;
    public Transform kiteRight;
    public Transform kiteUp;
    public Transform kiteFront;

    public Transform leftTip;
    public Transform rightTip;
    public Transform leftHook;
    public Transform rightHook;
    public Transform leftKnot;
    public Transform centerKnot;
    public Transform rightKnot;
    public Transform tanglePoint;
    public Transform chickenLoop;

    public Transform depowerLow;
    public Transform depowerHigh;

    public LineRenderer leftLine;
    public LineRenderer rightLine;
    public LineRenderer centerLineHigh;
    public LineRenderer centerLineLow;
    public LineRenderer bridleLine;

    public Transform leftFloat;
    public Transform rightFloat;

    private float kiteHeigt;
    private float kiteHeigt2;

    private Vector3 L2;
    private Vector3 R2;

    private float barangle;
    private float barpressure;
    private float linealAngle;
    private bool tangled;
    public static float frontspeed;

    private float backdamp;
    private float backlerp;

    // Use this for initialization
    void Start()
    {
        // kiteHeigt is the geometric mean of the two tip-to-hook lengths, e.g. lengths 4 and 9
        // give kiteHeigt2 = 36 and kiteHeigt = 6. It later sets where the bridle lines meet.
        kiteHeigt2 = (leftTip.position - leftHook.position).magnitude * (rightTip.position - rightHook.position).magnitude; // the diagonal is the cathetus square
        kiteHeigt = Mathf.Sqrt(kiteHeigt2);

        L2 = center.InverseTransformPoint(leftHook.position);
        R2 = center.InverseTransformPoint(rightHook.position);

        tangled = false;
        linealAngle = 0.0f;
        barangle = 0.0f;
        barpressure = 0.0f;
        frontspeed = 0.0f;
        backdamp = 0.0f;
        backlerp = 0.0f;
    }

    /// <summary>
    /// Moves from toward to by at most |delta| and never overshoots, e.g. from 10 to 45 with delta
    /// 20 gives 30, then 45 on the next call. Unlike Mathf.Lerp the step is constant, and the
    /// target is reached exactly.
    /// </summary>
    float LinearLerp(float from, float to, float delta)
    {
        if (from == to)
            return to;
        delta = Mathf.Abs(delta); // en caso de que nos metan un valor negativo de delta, hay que siempre hay que ir de mayor a menor
        if (to > from)
        {
            float raised = from + delta;
            if (raised > to)
                raised = to;
            return raised;
        }
        float lowered = from - delta;
        if (lowered < to)
            lowered = to;
        return lowered;
    }

    private void LateUpdate()
    {
        // Rotation del Settings
        float barAngleTarget = 0;
        // If both keys are held, right wins because it is tested last; in the same way, down wins
        // over up.
        if (Input.GetKey("left"))
            barAngleTarget = -1.0f;
        if (Input.GetKey("right"))
            barAngleTarget = 1.0f;
        // The bar roll ramps toward ±45 degrees at 100 degrees per second, so a full swing from
        // -45 to 45 takes 0.9 s.
        barangle = LinearLerp(barangle, barAngleTarget * 45, Time.deltaTime * 100f);

        // pressure
        float barPresTarget = 0;
        if (Input.GetKey("up"))
            barPresTarget = -1.0f;
        if (Input.GetKey("down"))
            barPresTarget = 1.0f;
        // Depower moves at 1 unit per second toward ±0.3, so reaching 0.3 from rest takes 0.3 s. A
        // positive value (down key) lowers the bar, since its local y is 0.6 - barpressure.
        barpressure = LinearLerp(barpressure, barPresTarget * 0.3f, Time.deltaTime * 1.0f);

        // posiciona el settings
        transform.localEulerAngles = new Vector3(0.0f, -center.localEulerAngles.y, barangle);
        transform.localPosition = new Vector3(0.0f, 0.6f - barpressure, 0.0f);

        // currentRotation is the bar's yaw, which was just set to the negative of center's yaw, in
        // signed form. It is the reference for the tangle test below.
        float currentRotation = transform.localEulerAngles.y;
        if (currentRotation > 180.0f)
            currentRotation -= 360.0f;
        if (currentRotation < -180.0f)
            currentRotation += 360.0f;

        // The turn rate is twice the bar angle, capped at 50 plus the frontspeed from the previous
        // frame, e.g. barangle 45 gives 90; with frontspeed 40 the cap is also 90, so no clamping
        // occurs.
        float turnSpeed = barangle * 2.0f;
        float maxAngularSpeed = 50.0f + frontspeed;
        turnSpeed = Mathf.Clamp(turnSpeed, -maxAngularSpeed, maxAngularSpeed);


        // Cabeceo de la cometa
        float kiteRotation = kite.localEulerAngles.y;
        if (kiteRotation > 180.0f)
            kiteRotation -= 360.0f;
        if (kiteRotation < -180.0f)
            kiteRotation += 360.0f;
        float oldRotation = kiteRotation;

        // turnSpeed is exactly zero only once barangle is fully back at 0, which LinearLerp
        // reaches exactly.
        if (turnSpeed != 0.0f)
        {
            kiteRotation -= (Time.deltaTime * turnSpeed);
        }
        else
        {
            // si no se esta girando, internamente girar un poquito hacia el wind para compensar
            Vector3 b1 = kiteRight.position - kiteRight.parent.position;
            Vector3 wypnt = wind.position - wind.parent.position;
            float rot1 = Vector3.Angle(b1, wypnt) - 90.0f;
            Vector3 c1 = kiteFront.position - kiteFront.parent.position;
            float a = Vector3.Dot(c1, wypnt);
            // rot1 is 0 when the wind is perpendicular to the kite's right axis, e.g. an angle of
            // 120 gives 30. The sign of the front·wind dot product chooses the direction, and the
            // kite yaws at half of rot1 per second, so 30 gives 15 degrees per second.
            if (a < 0.0f)
            {
                kiteRotation += Time.deltaTime * rot1 * 0.5f;
            }
            else
            {
                kiteRotation -= Time.deltaTime * rot1 * 0.5f;
            }
        }

        kite.localEulerAngles = new Vector3(kite.localEulerAngles.x, kiteRotation, kite.localEulerAngles.z);

        // hay q meterle la rotacion calculada en linealAngle
        linealAngle += kiteRotation - oldRotation;

        // Si el angulo de la cometa es mucho mayor que el angulo del settings es que hay tangle
        if (Mathf.Abs(linealAngle - currentRotation) > 180.0f)
        {
            // This is set when the two angles are more than 180 apart, e.g. 200. The flag is
            // recomputed every frame, so it clears once the gap is back to 180 or less.
            tangled = true;
        }
        else
        {
            tangled = false;
        }



        // El movimiento FRONTAL
        frontspeed = 40f + 20f * Vector3.Dot(wind.position - wind.parent.position, kiteUp.position - kiteUp.parent.position) + barpressure * 40f;
        // frontspeed is 40, plus 20 times the wind·kiteUp dot product, plus 40 times the depower,
        // e.g. dot 0.5 and depower 0.3 give 40 + 10 + 12 = 62 degrees per second around the kite's
        // right axis. The vectors are offsets from each marker's parent, so their lengths scale
        // the dot product.
        center.RotateAround(center.parent.position, kiteRight.position - kiteRight.parent.position, frontspeed * Time.deltaTime);


        // El movimiento TRASERO
        float zthreshold = barpressure * 1.0f - 0.5f;
        float wf = Vector3.Dot(kiteFront.position - kiteFront.parent.position, wind.position - wind.parent.position);
        // Backward motion applies only while the kite's front faces against the wind; otherwise
        // backlerp resets, so the next such episode starts again from 0.
        if (wf < 0.0f)
        {
            Vector3 comLP = center.parent.InverseTransformPoint(kite.position);
            if (comLP.z > zthreshold)
            {
                // backlerp eases toward 5 at a rate scaled by -wf. backdamp rises to 0.5 at
                // backlerp 1 and then falls to 0 at 5, e.g. backlerp 3 gives (1 - 2*0.25)*0.5 =
                // 0.25.
                backlerp = Mathf.Lerp(backlerp, 5.0f, Time.deltaTime * (-wf) * 1.0f);
                if (backlerp < 1.0f) backdamp = backlerp * 0.5f;
                else backdamp = (1.0f - (backlerp - 1.0f) * 0.25f) * 0.5f;
                Vector3 axish = Vector3.Cross(wind.position - wind.parent.position, kite.position - kite.parent.position);
                int i = 0;
                // Each step rotates the kite back by deltaTime degrees until its pivot-space z is
                // at most zthreshold + backdamp, capped at 100 steps so the loop always ends. Up
                // to 10 forward steps of a tenth that size then settle it near the limit.
                while (comLP.z > (zthreshold + backdamp) && i++ < 100)
                {
                    center.RotateAround(center.parent.position, axish, -1.0f * Time.deltaTime);
                    comLP = center.parent.InverseTransformPoint(kite.position);
                }
                i = 0;
                while (comLP.z < (zthreshold + backdamp) && i++ < 10)
                {
                    center.RotateAround(center.parent.position, axish, 0.1f * Time.deltaTime);
                    comLP = center.parent.InverseTransformPoint(kite.position);
                }
            }
        }
        else
        {
            backlerp = 0.0f;
        }

        // movimiento para no irse mucho hacia arriba
        float normalbias = -Vector3.Dot(kiteFront.position - kiteFront.parent.position, Vector3.up);
        float maxheight = 0.0f;
        // normalbias grows as the kite's front points down. Above 0.2 the height floor drops
        // linearly from 2.2 toward 1.0, e.g. normalbias 0.6 gives t = 0.5 and a floor of 1.6.
        if (normalbias > 0.2)
        {
            maxheight = Mathf.Lerp(2.2f, 1.0f, (normalbias - 0.2f) / 0.8f);
        }
        else
        {
            maxheight = 2.2f;
        }
        if (kite.position.y < maxheight)
        {
            Vector3 axisv = Vector3.Cross(Vector3.up, kite.position - center.parent.position);
            int i = 0;
            // kite.position is reread on every step, so the first loop stops as soon as the floor
            // is met, after at most 100 steps of 10·deltaTime degrees. The second loop then
            // reverses any overshoot in steps a tenth that size.
            while (kite.position.y < maxheight && i++ < 100)
            {
                center.RotateAround(center.parent.position, axisv, -10f * Time.deltaTime);
            }
            i = 0;
            while (kite.position.y > maxheight && i++ < 10)
            {
                center.RotateAround(center.parent.position, axisv, 1f * Time.deltaTime);
            }
        }

        // colocamos las lineas de control y los flotadores
        if (tangled)
        {
            leftFloat.LookAt(tanglePoint, -Vector3.forward);
            rightFloat.LookAt(tanglePoint, -Vector3.forward);
        }
        else
        {
            leftFloat.LookAt(leftTip, -Vector3.forward);
            rightFloat.LookAt(rightTip, -Vector3.forward);
        }

        // The Left Line
        Vector3[] lineL = new Vector3[3];
        // When tangled, the line runs from the hook through tanglePoint to the tip. Otherwise the
        // tip is repeated, so the array keeps three points and draws a straight hook-to-tip line.
        if (tangled)
        {
            lineL[0] = leftHook.position;
            lineL[1] = tanglePoint.position;
            lineL[2] = leftTip.position;
        }
        else
        {
            lineL[0] = leftHook.position;
            lineL[1] = leftTip.position;
            lineL[2] = leftTip.position;
        }
        leftLine.SetPositions(lineL);

        // The Right Line
        Vector3[] lineR = new Vector3[3];
        if (tangled)
        {
            lineR[0] = rightHook.position;
            lineR[1] = tanglePoint.position;
            lineR[2] = rightTip.position;
        }
        else
        {
            lineR[0] = rightHook.position;
            lineR[1] = rightTip.position;
            lineR[2] = rightTip.position;
        }

        rightLine.SetPositions(lineR);

        // The center Line
        Vector3[] line2 = new Vector3[3];
        line2[0] = chickenLoop.position;
        line2[1] = transform.position;
        line2[2] = depowerLow.position;
        centerLineLow.SetPositions(line2);

        Vector3[] line2mod = new Vector3[2];
        line2mod[0] = depowerHigh.position;
        // The high center line ends at the bridle meeting point, which lies kiteHeigt plus half
        // the bar's local y from the chicken loop toward centerKnot, e.g. 6 + 0.6*0.5 = 6.3. The
        // bridle line below passes through the same point, so the lines join.
        line2mod[1] = chickenLoop.position + (centerKnot.position - chickenLoop.position).normalized * (kiteHeigt + transform.localPosition.y * 0.5f);
        centerLineHigh.SetPositions(line2mod);

        // The Bridle Line
        Vector3[] lineB = new Vector3[3];
        lineB[0] = leftKnot.position;
        lineB[1] = chickenLoop.position + (centerKnot.position - chickenLoop.position).normalized * (kiteHeigt + transform.localPosition.y * 0.5f);
        lineB[2] = rightKnot.position;
        bridleLine.SetPositions(lineB);
    }
}
