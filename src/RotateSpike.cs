/*
 * Tilts the center piece 15 degrees per unit of height difference: left 0.2 above right gives -3
 * degrees.
 */
using UnityEngine;

public class RotateSpike : MonoBehaviour {
	public Transform leftT;
	public Transform centerT;
	public Transform rightT;
	void Update () {
		var angle = (leftT.position.y-rightT.position.y)*15;
		centerT.localEulerAngles = new Vector3(0, 0, -angle);
	}
}
