/*
 * Orbits the target's position about the up axis at speed degrees per second while facing it;
 * relax mode disables it.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {
	
	public Transform target;
	public float speed = 10f;

	void Start () {
		if(UISettings.relaxMode)
		{
			gameObject.SetActive(false);
		}
	}
	void Update () {
		transform.RotateAround (target.position, Vector3.up, speed * Time.deltaTime);
		transform.LookAt (target);
	}
}
