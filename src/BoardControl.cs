/*
 * Drives the board on the water each frame from static state shared with BarControl2. Update
 * samples the water height under the board into the static waterHeight. LateUpdate uses that
 * height together with BarControl2's speed, liftOff, idle and waterTouch. From these it applies
 * turning torque, switches the joint's vertical motion, toggles the foam and wake spheres, pins
 * the rigidbody's height and eases the visible board toward targetAngle. The statics jumping,
 * braking, leftRight and speed are reset in Awake and are only read here, apart from leftRight and
 * speed. prevpos and prevNormalRide carry state from one frame to the next.
 */
using UnityEngine;
using Crest;

public class BoardControl : MonoBehaviour
{
    public Rigidbody myRigidBody;


    public Transform boardVisible;

    public GameObject foamSphere;
    public GameObject wakeSphere;

    public ParticleSystem waterSpray;

    public ConfigurableJoint confJoint;

    public Transform kite;

    private Vector3 currentpos;
    private Vector3 prevpos;
    private Quaternion targetAngle;

    public static bool jumping;
    public static bool braking;
    public static float leftRight;

    public static float speed;

    public SphereWaterInteraction swi;
    private float jumpMonitor;

    public static float waterHeight;
    private float targetHeight;

    private bool normalRide;
    private bool prevNormalRide;

    private bool transitioning;

    private SampleHeightHelper shh = new SampleHeightHelper();


    private void Awake()
    {
        jumping = false;
        braking = false;
        leftRight = 0;
        speed = 0;

        // Starts from the board's current local rotation, so the Lerp at the end of LateUpdate
        // holds still until a new angle is chosen.
        targetAngle = Quaternion.Euler(boardVisible.localEulerAngles);

    }


    void Update()
    {

        shh.Init(this.transform.position, 1);
        shh.Sample(out waterHeight);


    }


    void LateUpdate()
    {

        currentpos = this.transform.position;

        // For example, a speed2D magnitude of 0.5 gives a speed of 12.5. That is just above the 12
        // needed for the carving tilt below.
        speed = 25f * BarControl2.speed2D.magnitude;

        swi._weight = BarControl2.speed2D.magnitude;

        if (speed > 2) {

            if (!jumping && !braking)
            {

                // The frame-to-frame travel direction is compared with the board's right axis. A
                // positive dot sets leftRight to 1 and applies -50 torque about local Y, and a
                // negative dot does the opposite. A zero travel vector normalizes to zero, which
                // gives a dot of exactly 0: leftRight becomes 0 and no torque is applied.
                var dir = (currentpos - prevpos).normalized;

                var right = this.transform.right.normalized;

                var dot = Vector3.Dot(dir, right);

                Vector3 turnForce = new Vector3(0, 50f, 0);


                if (dot > 0f)
                {
                    leftRight = 1f;

                    myRigidBody.AddRelativeTorque(-turnForce);
                }

                if (dot == 0)
                {
                    leftRight = 0f;
                }

                if (dot < 0f)
                {
                    leftRight = -1f;

                    myRigidBody.AddRelativeTorque(turnForce);
                }

                if (speed > 12f)
                    targetAngle = Quaternion.Euler(new Vector3(-5f * leftRight, 90f + 10f * (BarControl2.barpressure + 1) * leftRight, -10f));
            }


            if (BarControl2.liftOff)
            {
                // While airborne, the joint's Y motion is locked and the board snaps flat to a yaw
                // of 90.
                foamSphere.SetActive(false);

                if (confJoint.yMotion != ConfigurableJointMotion.Locked)
                    confJoint.yMotion = ConfigurableJointMotion.Locked;

                jumpMonitor += Time.deltaTime * 100;

                targetAngle = Quaternion.Euler(new Vector3(0f, 90f, 0f));
                boardVisible.localRotation = targetAngle;
            }
            else
            {
                jumpMonitor = 0;
                foamSphere.SetActive(true);
                wakeSphere.SetActive(true);

                if (confJoint.yMotion != ConfigurableJointMotion.Limited)
                    confJoint.yMotion = ConfigurableJointMotion.Limited;
            }

        }
        else {
            // Below speed 2 there is no steering, and the foam and wake are turned off.
            leftRight = 0f;
            foamSphere.SetActive(false);
            wakeSphere.SetActive(false);
        }

        // Height is controlled only while on the water. When idle or touching, the target is 0.3
        // below the surface. On the first frame after switching mode, transitioning eases the
        // height from the current Y instead of jumping. The rate is deltaTime×5 going down, which
        // ends once below waterHeight-0.29, and deltaTime×8 going up, which ends within 0.01 of
        // the surface.
        if (!BarControl2.liftOff)
        {

            if (BarControl2.idle || BarControl2.waterTouch)
            {
                
                normalRide = false;

                if (prevNormalRide == true)
                    transitioning = true;

                if (transitioning)
                {
                    // For example, with Y 0, waterHeight 0 and deltaTime 0.016, the Lerp factor is
                    // 0.08, so the target is -0.024.
                    targetHeight = Mathf.Lerp(myRigidBody.position.y, waterHeight - 0.3f, Time.deltaTime * 5);

                    if (targetHeight < waterHeight - 0.29f)
                        transitioning = false;

                }
                else {
                    targetHeight = waterHeight - 0.3f;
                }

            }
            else {

                normalRide = true;

                if (prevNormalRide == false)
                    transitioning = true;

                if (transitioning)
                {
                    targetHeight = Mathf.Lerp(myRigidBody.position.y, waterHeight, Time.deltaTime * 8);

                    if(targetHeight > waterHeight - 0.01f)
                        transitioning = false;

                }
                else {
                    targetHeight = waterHeight;
                }


            }


            // Only Y is changed. X and Z are kept as they are.
            myRigidBody.MovePosition(new Vector3(myRigidBody.position.x, targetHeight, myRigidBody.position.z));

            prevNormalRide = normalRide;
        }

        if (BarControl2.waterTouch==true) {
            // Touching the water rolls the board to -40 on Z and keeps its current X and Y.
            targetAngle = Quaternion.Euler(new Vector3(boardVisible.localEulerAngles.x, boardVisible.localEulerAngles.y, -40f));
        }

        boardVisible.localRotation = Quaternion.Lerp(boardVisible.localRotation, targetAngle , Time.deltaTime);

        // Stored last, so the direction test in the next frame measures this frame's movement. On
        // the first frame prevpos is the zero vector.
        prevpos = currentpos;

    }
}
