/*
 * Keeps a body on the ocean surface by sampling the water height at its position every frame and
 * pinning it there plus offset. A detached board raycasts down for terrain instead. Where the
 * ground beneath it is above the water it becomes a free physics body; otherwise it floats upright
 * with drag and a frozen height.
 */
using UnityEngine;
using Crest;

public class WaterFloat : MonoBehaviour
{
	private float waterHeight;
	private Rigidbody myRB;
	public LayerMask terrainLayer;
	public bool randomRotation;
	public bool dettachedBoard;
	public float offset;
	SampleHeightHelper shh = new SampleHeightHelper();
	// Start is called before the first frame update
	void Start()
	{
		myRB = gameObject.GetComponent<Rigidbody>();
		// Random yaw, with only X and Z rotation frozen so the body can still turn about Y.
		if(randomRotation){
			transform.localEulerAngles = new Vector3(0,Random.Range(0f,360f),0);
			myRB.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		}
	}

	// Update is called once per frame
	void Update()
	{
		shh.Init(transform.position, 1f, true);
		shh.Sample(out waterHeight);
		if(dettachedBoard){
			RaycastHit hit;
			if (Physics.Raycast (transform.position+Vector3.up, -Vector3.up, out hit, 100, terrainLayer)) {
				// The ray starts one unit up, so this is the ground height: at y 2 with a hit 2.5
				// away the ground is at 0.5, above water at 0.2, so the board is freed.
				if(transform.position.y+1-hit.distance > waterHeight){
					myRB.constraints = RigidbodyConstraints.None;
					myRB.drag = 0f;
					myRB.angularDrag = 0f;
					return;
				}else{
					if(transform.position.y < transform.position.y-hit.distance){
						transform.position = new Vector3(transform.position.x,transform.position.y-hit.distance,transform.position.z);
					}else{
						transform.position = new Vector3(transform.position.x,waterHeight+offset,transform.position.z);
					}
					myRB.drag = 0.5f;
					myRB.angularDrag = 0.5f;
					transform.localEulerAngles = new Vector3(0,transform.localEulerAngles.y,0);
					myRB.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationZ;
				}
			}else{
				// No terrain within 100 units below, so the board floats.
				transform.position = new Vector3(transform.position.x,waterHeight+offset,transform.position.z);
			}
		}else{
			transform.position = new Vector3(transform.position.x,waterHeight+offset,transform.position.z);
		}
	}
}
