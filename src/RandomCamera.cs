/*
 * Drives an intro camera. Until time2 seconds it glides along a four-point path sampled with
 * iTween.PointOnPath while looking at a target placed on the first logo. After that it knocks the
 * cubes and games children loose with an explosion force, then eases both the target and the
 * camera toward the game logo. The path is a sliding window of points, and marker objects are
 * moved to mirror it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomCamera : MonoBehaviour {
	
	public Transform _target; //what we will be looking at
	public float speed = 2.0f;
	private float fraction; 
	private float _speed;	
	public Transform quabetixLogo;
	/// <summary>
	/// time1 limits random path points (after it RandomPoint returns a fixed point), and time2 ends
	/// the gliding phase, both in seconds since start.
	/// </summary>
	private float time1 = 2f, time2 = 4f;
	public Transform gameLogo;
	private bool godown;
	public Transform quabetix;
	public Transform cubes;
	public Transform games;
	private Transform[] markers = new Transform[4];
	private Vector3[] path = new Vector3[4];
	private float boundary = 2/3f;
	
	void Start () {

		for (var i=0; i<path.Length; i++)
		{
			if(i<10)
				path[i] = new Vector3(0, 1.48f, -1);
			else
				path[i] = RandomPoint();
			
			var m = new GameObject();
			m.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			m.transform.position = path[i];
			markers[i] = m.transform;
		}
		
		GetPathLength();
		// _speed is path fraction per second: speed 2 over a 4-unit path advances fraction by 0.5
		// each second.
		_speed = speed/GetPathLength();
		_target.position = quabetixLogo.position;
	}
	void Update () {
		if(Time.time<time2)
		{
			transform.position = iTween.PointOnPath(path, fraction); //get point on path
			transform.LookAt(_target); //place where it will be going
			fraction = fraction + Time.deltaTime*_speed; //along the path..to go smooth
			// Past two thirds the window slides: the oldest point drops, the current position
			// becomes the second point, a new random point is appended, fraction restarts at one
			// third, and speed is rescaled to the new length.
			if(fraction>boundary)
			{	
				path[0] = path[1];
				path[1] = transform.position;
				path[2] = path[3];
				path[3] = RandomPoint();
				fraction = 2/6f;
				_speed = speed/GetPathLength();
				SetMarkers();
			}
			
		}
		else if(!godown)
		{
			Vector3 v3 = quabetixLogo.position;
			v3.z = v3.z - (0.1f);
			// Every child needs a Rigidbody; each one is made non-kinematic so the blast, centred
			// 0.1 in front of the logo, can move it.
			foreach(Transform item in cubes)
			{
				item.GetComponent<Rigidbody>().isKinematic = false;
				item.GetComponent<Rigidbody>().WakeUp();				
				item.GetComponent<Rigidbody>().AddExplosionForce(200,v3,20,0);
			}
			foreach(Transform item in games)
			{
				item.GetComponent<Rigidbody>().isKinematic = false;
				item.GetComponent<Rigidbody>().WakeUp();
				item.GetComponent<Rigidbody>().AddExplosionForce(200,v3,20,0);
			}
			godown = true;
		}
		
		if(godown)
		{
			// Lerp by deltaTime*2 covers a fixed share of the remaining distance each frame, so
			// motion slows on approach.
			_target.position = Vector3.Lerp(_target.position, gameLogo.position, Time.deltaTime*2);
			transform.position = Vector3.Lerp(transform.position, new Vector3(0, 0.48f, -1.5f), Time.deltaTime*2);
			transform.LookAt(_target);
		} 
	}
	void SetMarkers () {
		for (var i=0; i<markers.Length; i++)
		{
			markers[i].position = path[i];
		}
	}
	float GetPathLength()
	{
		var distance = 0.0f;
        for (var i = 1; i < path.Length; ++i) {
			distance += Vector3.Distance (path[i-1], path[i]);
		}
		return distance;
	}
	//random spline point
	Vector3 RandomPoint () {
		Vector3 v3;
		if(Time.time<time1)
		{
			var x = Random.Range(-0.5f, 0.5f);
			var y = Random.Range(1.18f, 1.78f);
			var z = Random.Range(-0.3f, -1);
			v3 = new Vector3(x, y, z);
		}
		else
			v3 = new Vector3(0, 0, -1);
		return v3;
	}
}
