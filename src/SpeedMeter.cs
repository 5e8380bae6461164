/*
 * Turns a dial down from 180 degrees by 25 per unit of 2D speed, clamped to ±180; speed 4 gives 80
 * degrees.
 */
using UnityEngine;
 
using UnityEngine.UI;
public class SpeedMeter : MonoBehaviour {
	
	public RectTransform rotatingDial;
	private void Update() {
		var angle = 180f- BarControl2.speed2D.magnitude*25;
		angle = Mathf.Clamp(angle, -180, 180);
		rotatingDial.localEulerAngles = new Vector3(rotatingDial.localEulerAngles.x, rotatingDial.localEulerAngles.y, angle);
	}
}
