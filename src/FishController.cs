/*
 * Moves a fish forward each frame and keeps it between the terrain and the sampled water surface.
 * It destroys the fish once it is more than 70 units from the object named Kite. If a forward
 * raycast finds Terrain closer than 20 units, the fish starts a slow half-turn. Non-shallow fish
 * also start it when Terrain is less than 10 units below. The turned flag allows only one such
 * turn per fish. Height is set twice per frame: first lifted to at least offset above nearby
 * ground, then capped at offset below the water surface.
 */
using Crest;
using UnityEngine;

public class FishController : MonoBehaviour
{
    public float speed = 2.5f;
    public float offset;
    public bool shallowFish;

    SampleHeightHelper shh = new SampleHeightHelper();

    float waterHeight;
    Transform kite;

    bool turnback;
    float turnbackAngle;

    float lifeTime;

    RaycastHit hit;

    bool turned;

    // Start is called before the first frame update
    void Start()
    {
        kite = GameObject.Find("Kite").transform;
    }

    // Update is called once per frame
    void Update()
    {
        // The sample is taken fresh at the current position every frame, and waterHeight feeds the
        // final clamp.
        shh.Init(transform.position, 1f, true);
        // Query the height of the wave shapes
        shh.Sample(out waterHeight);

        if (!turnback)
            transform.position += transform.forward * speed * Time.deltaTime;

        if ((transform.position - kite.position).magnitude > 70f)
            Destroy(gameObject);

        if (Physics.Raycast(transform.position, transform.forward, out hit, 50f))
            if (hit.distance < 20f && !turned && hit.transform.gameObject.layer == LayerMask.NameToLayer("Terrain"))
            {
                turnback = true;
                turnbackAngle = 0f;
            }

        if (turnback)
        {
            transform.position += transform.forward * speed * Time.deltaTime * 0.2f;
            // The fish turns at 40 degrees per second, so the half-turn takes about 4.5 s. The 179
            // threshold tolerates frame steps that jump past 180.
            turnbackAngle += Time.deltaTime * 40f;
            transform.Rotate(0f, 40f * Time.deltaTime, 0f);

            if (turnbackAngle > 179f)
            {
                turnback = false;
                turned = true;
            }
        }

        float terrainHeight = transform.position.y;
        if (Physics.Raycast(transform.position, -transform.up, out hit, 50f))
        {
            // Terrain only lifts the fish when the ground is closer than offset; deeper ground
            // leaves the current height unchanged.
            if (hit.distance < offset && hit.transform.gameObject.layer == LayerMask.NameToLayer("Terrain"))
                terrainHeight = hit.point.y + offset;

            if (!shallowFish)
                if (hit.distance < 10f && !turnback && !turned && hit.transform.gameObject.layer == LayerMask.NameToLayer("Terrain"))
                {
                    turnback = true;
                    turnbackAngle = 0f;
                }
        }
        transform.position = new Vector3(transform.position.x, terrainHeight, transform.position.z);

        // The water cap is applied after the terrain lift, so the water wins when ground and
        // surface are less than 2*offset apart. For example, with offset 2, ground 0 and water 3,
        // the fish is first lifted to 2 and then capped to 1.
        if (terrainHeight > waterHeight - offset)
            terrainHeight = waterHeight - offset;

        transform.position = new Vector3(transform.position.x, terrainHeight, transform.position.z);
    }
}
