/*
 * Simulates the kite and rider each Update and shares the state through static fields such as
 * waterTouch, speed2D, liftOff, barpressure and idle. Each frame it first either turns the rider
 * into a frozen ragdoll once, when the kite is in the water with the board off, or rolls this bar
 * to match the two kite tips. It then either lowers the rider height while KiteTerrain reports a
 * terrain hit, or reads keyboard and gamepad input to roll center, set depower, hold the kite
 * above a height floor and move the rider toward the kite. In that case the height comes from the
 * board, lift-off or water and terrain sampling, and the lines are redrawn.
 */
using Crest;
using UnityEngine;
using UnityEngine.Animations;

public class BarControl2 : MonoBehaviour
{
    public BoardCollission boardCollission;

    public Transform center;
    public Transform kite;
    public Transform surfer;
    public Transform board;

    public Transform kiteFront;

    public Transform leftTip;
    public Transform rightTip;
    public Transform leftHook;
    public Transform rightHook;
    public Transform leftKnot;
    public Transform centerKnot;
    public Transform rightKnot;
    public Transform chickenLoop;

    public LineRenderer leftLine;
    public LineRenderer rightLine;
    public LineRenderer centerLine;
    public LineRenderer bridleLine;

    public Transform leftFloat;
    public Transform rightFloat;

    public GameObject depower;

    public WaterProbe kwp;

    public float kiteHeigt;
    private float kiteHeigt2;

    private Vector3 L2;
    private Vector3 R2;

    private float barangle;
    private float angx;

    public static bool waterTouch; // indica CUALQUIER contacto de la cometa con el agua
    public static float accel;
    public static Vector3 speed2D;
    public static float speed = 0;

    public static float heightRider = 1;
    public static float leftORright = 1;

    public static bool liftOff;

    public LayerMask surferLayer;
    public LayerMask terrainLayer;

    public static float waterHeight;

    public static float brakingAccel = 1;
    public static float vertVel = 0;

    public static bool playOnce = false;

    public static float barpressure;

    public static bool idle;

    public static bool onwater = true;
    public PositionConstraint[] camPosConstraints;

    private SampleHeightHelper shh = new SampleHeightHelper();

    HinputClasses.Gamepad gamepad;

    /// <summary>
    /// Static fields keep their values across scene loads, so Awake resets them before any Start or
    /// Update reads them. barpressure, waterHeight and onwater are not reset here.
    /// </summary>
    private void Awake()
    {
        waterTouch = false;
        accel = 0.0f;
        speed = 0.0f;
        speed2D = new Vector3(0.0f, 0.0f, 0.0f);
        heightRider = 1;
        leftORright = 1;
        liftOff = false;
        brakingAccel = 1;
        vertVel = 0;
        playOnce = false;

        idle = true;
    }

    // Use this for initialization
    void Start()
    {
        // The first Hinput gamepad is polled in Update alongside the keyboard.
        gamepad = Hinput.gamepad[0];

        // kiteHeigt2 is the squared distance used in Update to drop from each tip to its hook
        // height, e.g. tip-to-hook lengths 4 and 9 give 36.
        kiteHeigt2 = (leftTip.position - leftHook.position).magnitude * (rightTip.position - rightHook.position).magnitude; // the diagonal is the cathetus square
        kiteHeigt = Mathf.Sqrt(kiteHeigt2);

        // Update keeps the x and z of these hook points in center's space and replaces only their
        // y.
        L2 = center.InverseTransformPoint(leftHook.position);
        R2 = center.InverseTransformPoint(rightHook.position);

        barangle = 0.0f;
        angx = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        // waterTouch is written later in this method, so this test sees the value from the
        // previous frame unless other code changes it.
        if (waterTouch && BoardCollission.boardoff)
        {
            // surfear lands in the water!
            if (!playOnce)
            {
                // playOnce limits this block to the first such frame until Awake clears it. The
                // Rigidbody on the parent of maleObjects[0] is removed, then every body in the set
                // chosen by UISettings.surfer (0 means male, any other value female) loses its
                // CharacterJoint and becomes kinematic.
                playOnce = true;
                Destroy(boardCollission.maleObjects[0].transform.parent.GetComponent<Rigidbody>());
                if (UISettings.surfer == 0)
                {
                    for (int i = 0; i < boardCollission.maleObjects.Length; i++)
                    {
                        Destroy(boardCollission.maleObjects[i].GetComponent<CharacterJoint>());
                        boardCollission.maleObjects[i].GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
                else
                {
                    for (int i = 0; i < boardCollission.femaleObjects.Length; i++)
                    {
                        Destroy(boardCollission.femaleObjects[i].GetComponent<CharacterJoint>());
                        boardCollission.femaleObjects[i].GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
                speed2D = new Vector3(0, 0, 0);
                FloatsLines();
            }
        }
        else
        {
            // Each hook sits at distance kiteHeigt from its tip: newY = tip.y - sqrt(kiteHeigt2 -
            // x² - z²), e.g. 36 with x 3 and z 0 gives tip.y - 5.2. If x² + z² exceeds kiteHeigt2,
            // the root is NaN.
            Vector3 lt = center.InverseTransformPoint(leftTip.position);
            float newY = lt.y - Mathf.Sqrt(kiteHeigt2 - Mathf.Pow(lt.x, 2) - Mathf.Pow(lt.z, 2));
            L2 = new Vector3(L2.x, newY, L2.z);

            Vector3 rt = center.InverseTransformPoint(rightTip.position);
            float newY2 = rt.y - Mathf.Sqrt(kiteHeigt2 - Mathf.Pow(rt.x, 2) - Mathf.Pow(rt.z, 2));
            R2 = new Vector3(R2.x, newY2, R2.z);

            // The bar rolls to the angle of L2 - R2 in center's x-y plane and sits at their
            // midpoint, e.g. a difference of (1, 1) gives 45 degrees.
            Vector3 dif = L2 - R2;
            float rot = Mathf.Rad2Deg * Mathf.Atan2(dif.y, dif.x);

            // Any exception from these assignments is caught, leaving the pose from the previous
            // frame.
            try
            {
                transform.localEulerAngles = new Vector3(0, 0, rot);
                transform.localPosition = (L2 + R2) * 0.5f;
            }
            catch
            {

            }
        }


        // CASE 1: SURFER TOUCHING SEABED ONTO THE BEACH
        if (KiteTerrain.terrainHit)
        {
            waterTouch = true;

            RaycastHit hit;
            // The ray looks down 100 units on terrainLayer only. position.y - hit.distance is the
            // ground height below the bar, which is compared with the water level.
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, 100f, terrainLayer))
            {
                if (transform.position.y - hit.distance > waterHeight) // surfer above terrain
                {
                    // Over ground above the water, the kite drops only while the gap exceeds 1;
                    // with ground below the water or no hit, it drops while the bar is more than
                    // 1.5 above waterHeight. Each drop lowers heightRider at 7 units per second,
                    // moves the pivot there and redraws the lines.
                    if (hit.distance > 1)
                    {
                        depower.SetActive(false); // no trim for STAND UP
                        heightRider -= (Time.deltaTime * 7); // descenso rapido de la cometa, pa q caida la mire el usuario!
                        center.parent.position = new Vector3(center.parent.position.x, heightRider, center.parent.position.z);
                        FloatsLines();
                    }
                }
                else // surfer inside terrain ending up underwater
                {
                    if (transform.position.y - waterHeight > 1.5f) //siempre estático
                    {
                        depower.SetActive(false); // no trim for SITTING
                        heightRider -= (Time.deltaTime * 7); // descenso rapido de la cometa, pa q caida la mire el usuario!
                        center.parent.position = new Vector3(center.parent.position.x, heightRider, center.parent.position.z);
                        FloatsLines();

                    }
                }
            }
            else
            {
                if (transform.position.y - waterHeight > 1.5f) //siempre estático
                {
                    depower.SetActive(false); // no trim for SITTING
                    heightRider -= (Time.deltaTime * 7); // descenso rapido de la cometa, pa q caida la mire el usuario!
                    center.parent.position = new Vector3(center.parent.position.x, heightRider, center.parent.position.z);
                    FloatsLines();
                }
            }
        }
        // CASE 2: SURFER AWAYFROM THE BEACH AND ALLOWED TO FLY
        else
        {
            // Rotation del Settings
            float barAngleTarget = 0;
            // Later tests override earlier ones: right beats left, and any nonzero stick
            // horizontal replaces both with its analog value.
            if (Input.GetKey("left") || gamepad.dPad.left)
                barAngleTarget = -1.0f;
            if (Input.GetKey("right") || gamepad.leftStick.right || gamepad.dPad.right)
                barAngleTarget = 1.0f;
            if (gamepad.leftStick.horizontal != 0)
                barAngleTarget = gamepad.leftStick.horizontal;

            if (barAngleTarget == 0)
            {
                // The bar eases toward zero at rate 2, or 1.5 while touching water, and toward ±90
                // at rate 2, or 0.5 in water, so in water it answers input four times slower.
                barangle = Mathf.Lerp(barangle, 0, Time.deltaTime * (2f - (waterTouch ? 0.5f : 0f)));
            }
            else
            {
                barangle = Mathf.Lerp(barangle, barAngleTarget * 90, Time.deltaTime * (2f - (waterTouch ? 1.50f : 0f))); // speed = 2.0f - 1.5f == 0,5 ó 2.0f
            }


            // pasa la rotación del barcontrol al center para luego llamar al angulo en steering2d
            center.Rotate(0.0f, 0.0f, Time.deltaTime * barangle);

            // barangle acts as a roll rate: center rolls barangle degrees per second, so a held 90
            // adds 90 degrees each second. The roll is then read back in signed form.
            float angulo = center.localEulerAngles.z;
            if (angulo > 180)
                angulo -= 360.0f;

            // idle is true only while center's roll is within 5 degrees of level and horizontal
            // speed is under 2.
            idle = Mathf.Abs(angulo) < 5f && speed2D.magnitude < 2f;


            // El cabeceo de la cometa
            kite.localEulerAngles = new Vector3(kite.localEulerAngles.x, -barangle, kite.localEulerAngles.z);

            // This object's local yaw follows 80% of center's roll, e.g. 30 gives 24. The kite's
            // yaw above is simply -barangle.
            float angulo2 = center.localEulerAngles.z;
            if (angulo2 > 180)
                angulo2 -= 360.0f;

            // El cabeceo de la surfer
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, angulo2 * 0.8f, transform.localEulerAngles.z);


            // Movimiento para mantenerla por encima del mar, activado en TODAS las circunstancias!
            float normalbias = -Vector3.Dot((kiteFront.position - kiteFront.parent.position).normalized, Vector3.up);
            float maxheight = 2.5f;
            // With the front pointing down, the floor shrinks with the square of normalbias and
            // follows the probe's water level, e.g. 0.5 gives Lerp(2.5, 1, 0.25) = 2.125 plus
            // waterHeight - 1. Otherwise the floor is a fixed 2.5.
            if (normalbias > 0)
            {
                maxheight = Mathf.Lerp(2.5f, 1.0f, normalbias * normalbias) + kwp.waterHeight - 1.0f;
            }
            if (kite.position.y < maxheight)
            {
                // A hit splash is requested only on the frame the kite first dips with its front
                // well down. Leaving the water on a later frame requests the kite splash instead.
                if (!waterTouch && normalbias > 0.4f)
                {
                    PlaySplash.playHit = true;
                }
                waterTouch = true;

                leftORright = 1f;
                // Roll readings above 180, which are negative in signed form, give -1, so the
                // corrections below turn the other way.
                if (center.localEulerAngles.z < 0f || center.localEulerAngles.z > 180f)
                    leftORright = -1f;

                int i = 0;
                // The kite is rolled in up to 100 steps of 10·deltaTime degrees until it clears
                // the floor, then in up to 10 steps of deltaTime back. Both loops are capped so
                // they always end.
                while (kite.position.y < maxheight && i++ < 100)
                {
                    center.Rotate(0.0f, 0.0f, -10f * Time.deltaTime * leftORright, Space.Self);
                }
                i = 0;
                while (kite.position.y > maxheight && i++ < 10)
                {
                    center.Rotate(0.0f, 0.0f, Time.deltaTime * leftORright, Space.Self);
                }
            }
            else
            {
                if (waterTouch)
                {
                    PlaySplash.playKiteSplash = true;
                }
                waterTouch = false;
            }


            // Movimiento FRONTAL
            barpressure = 0.0f;
            if (Input.GetKey("up") || gamepad.leftStick.up || gamepad.dPad.up)
                barpressure = -1.0f;
            if (Input.GetKey("down") || gamepad.leftStick.down || gamepad.dPad.down)
                barpressure = 1.0f;
            // As with steering, a nonzero stick vertical overrides the keys and d-pad. It is
            // negated so that pushing the stick up gives negative barpressure, the same as the up
            // key.
            if (gamepad.leftStick.vertical != 0)
                barpressure = -gamepad.leftStick.vertical;


            // Angulo para que cuando se acerca el mar la cometa se parezca más al agua.
            if (barpressure == 0f)
            {
                // angx eases at rate 4 toward 10 times barpressure, and center's pitch is angx -
                // 10, so full depower 1 tilts it to 0 and -1 tilts it to -20.
                angx = Mathf.Lerp(angx, 0f, Time.deltaTime * 4f);
            }
            else
            {
                angx = Mathf.Lerp(angx, barpressure * 10f, Time.deltaTime * 4f);
            }
            center.localEulerAngles = new Vector3(angx - 10, center.localEulerAngles.y, center.localEulerAngles.z);


            // accel is 400 plus 100 per unit of depower, times brakingAccel, e.g. barpressure 1
            // gives 500 with the board on and 150 with it off (0.3). brakingAccel is set later in
            // this method, so the value from the previous frame applies here.
            accel = (400 + barpressure * 100) * brakingAccel;

            // rider se va hacia donde los kitelines están llevando.

            Vector3 tp;
            // Depowering aims the pull partly toward kiteFront, e.g. 0.5 aims halfway between kite
            // and kiteFront; otherwise the pull points at the kite.
            if (barpressure <= 0)
            {
                tp = kite.position;
            }
            else
            {
                tp = Vector3.Lerp(kite.position, kiteFront.position, barpressure);
            }

            Vector3 nkite = Vector3.Normalize(tp - center.parent.position);

            Vector3 nkite2d = new Vector3(nkite.x, 0, nkite.z);

            // speed grows by accel/100 per second, is forced to 0 while the kite touches water,
            // and is capped at accel/40, e.g. accel 400 adds 4 per second up to 10.
            speed += accel * Time.deltaTime * 0.01f;

            if (waterTouch)
            {
                speed = 0.0f;
            }

            speed = Mathf.Clamp(speed, 0.0f, accel * 0.025f);

            // speed2D eases toward the pull at rate 1 per second, so direction changes lag the
            // kite. nkite2d is not renormalized after dropping y, so a steep kite gives less
            // horizontal pull.
            speed2D = Vector3.Lerp(speed2D, nkite2d * speed, Time.deltaTime);


            center.parent.position = center.parent.position + speed2D * Time.deltaTime;


            if (!BoardCollission.boardoff)
            {
                brakingAccel = 1f;
                if (liftOff)
                {
                    // vkot is 0 while the kite's up axis points straight up, so the gravity term
                    // grows with the square of its tilt. vertVel gains barpressure times (nkite.y
                    // + 1 - water level), minus 4 per second.
                    float vkot = (1.0f - Vector3.Dot(kite.up, Vector3.up));
                    float unitgravity = vkot * vkot * 40f * Time.deltaTime;
                    vertVel += (((nkite.y + 1f - BoardControl.waterHeight) * barpressure) - 4f) * Time.deltaTime - unitgravity;
                    heightRider += vertVel * Time.deltaTime;

                    // Lift-off ends once the rider is within 0.6 of BoardControl.waterHeight.
                    // Until then the pivot also drifts back along kite.forward at 2 units per
                    // second.
                    if (heightRider - BoardControl.waterHeight < 0.6)
                    {
                        liftOff = false;
                    }
                    center.parent.position = new Vector3(center.parent.position.x, heightRider, center.parent.position.z);

                    center.parent.position = center.parent.position + kite.forward * Time.deltaTime * (-2f);
                }
                else
                {
                    float nnorm = (nkite2d * speed).magnitude;
                    // The target height is the water level - 0.2 + horizontal speed / 6, eased at
                    // rate 5 and clamped to between 0.2 and 1.0 above the water, e.g. speed 6
                    // gives +0.8, and a rider at rest sits at +0.2.
                    heightRider = Mathf.Lerp(heightRider, BoardControl.waterHeight - 0.2f + nnorm / 6f, Time.deltaTime * 5.0f);
                    heightRider = Mathf.Clamp(heightRider, BoardControl.waterHeight + 0.2f, BoardControl.waterHeight + 1.0f);

                    center.parent.position = new Vector3(center.parent.position.x, heightRider, center.parent.position.z);
                }
            }
            else
            {
                // With the board off, accel drops to 30% from the next frame on, and the height
                // comes from water and terrain sampling.
                brakingAccel = 0.3f;

                RaycastHit h;
                // Does the ray intersect any objects excluding the player layer (to not count Sea)
                if (Physics.Raycast(transform.position, -Vector3.up, out h, 100f, ~surferLayer))
                {
                    // The Crest height helper samples the water at the bar into the static
                    // waterHeight, which the terrain case also reads.
                    shh.Init(transform.position, 1, true, null);
                    shh.Sample(out waterHeight);


                    // Over terrain the rider goes to heightRider - h.distance + 1, unless that is
                    // below the water, where it snaps to the water. Standing on dry ground
                    // switches off every constraint in camPosConstraints.
                    if (h.transform.gameObject.layer == LayerMask.NameToLayer("Terrain"))
                    {
                        if (heightRider - h.distance + 1f < waterHeight)
                        {
                            heightRider = waterHeight + 0f;
                            onwater = true;
                        }
                        else
                        {
                            heightRider = heightRider - h.distance + 1f;
                            onwater = false;



                            foreach (PositionConstraint pc in camPosConstraints)
                            {
                                pc.constraintActive = false;
                            }
                        }
                    }
                    else
                    {

                        heightRider = waterHeight + 0f;
                        onwater = true;
                    }

                    center.parent.position = new Vector3(center.parent.position.x, heightRider, center.parent.position.z);
                }
                else
                {
                    // With no hit below, the rider stays on the sampled water surface.
                    shh.Init(transform.position, 1, true, null);
                    shh.Sample(out waterHeight);
                    heightRider = waterHeight + 0f;
                    onwater = true;

                    center.parent.position = new Vector3(center.parent.position.x, heightRider, center.parent.position.z);
                }
            }

            // FloatsLine siempre salen de cometa a raiz de la caída en el agua
            FloatsLines();
        }
    }

    /// <summary>
    /// Aims the floats at the tips and draws the left and right lines as straight two-point
    /// segments. The center line runs from chickenLoop to the bar to the bridle meeting point,
    /// kiteHeigt plus half the bar's local y from the chicken loop toward centerKnot, which the
    /// bridle line also passes through.
    /// </summary>
    private void FloatsLines()
    {
        leftFloat.LookAt(leftTip, -Vector3.forward); 
        rightFloat.LookAt(rightTip, -Vector3.forward);
        
        // The Left Line
        Vector3[] lineL = new Vector3[2];
        lineL[0] = leftHook.position;
        lineL[1] = leftTip.position;
        leftLine.SetPositions(lineL);
        // The Right Line
        Vector3[] lineR = new Vector3[2];
        lineR[0] = rightHook.position;
        lineR[1] = rightTip.position;
        rightLine.SetPositions(lineR);
        // The center Line
        Vector3[] line2 = new Vector3[3];
        line2[0] = chickenLoop.position;
        line2[1] = transform.position;
        line2[2] = chickenLoop.position + (centerKnot.position - chickenLoop.position).normalized * (kiteHeigt + transform.localPosition.y * 0.5f);
        centerLine.SetPositions(line2);
        // The Bridle Line
        Vector3[] lineB = new Vector3[3];
        lineB[0] = leftKnot.position;
        lineB[1] = chickenLoop.position + (centerKnot.position - chickenLoop.position).normalized * (kiteHeigt + transform.localPosition.y * 0.5f);
        lineB[2] = rightKnot.position;
        bridleLine.SetPositions(lineB);
    }
}
