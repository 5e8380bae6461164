/*
 * Spins its object about the up axis at 40 degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	float speed = 40;
	void Update () {
		transform.Rotate (Vector3.up*Time.deltaTime*speed);
	}
}
