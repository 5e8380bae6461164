/*
 * Turns a dial by the rider's height above the water. A second dial holds the lowest angle reached
 * so far, which marks the peak height.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeightMeter : MonoBehaviour
{
    public RectTransform rotatingDial;
    public RectTransform rotatingTopDial;

    float angleTop = 180f;

    void Update()
    {
        // The dial moves 40 degrees per unit of height and sits at 204 at water level before
        // clamping. For example, a rider 2 units above the water gives 180 - 80 + 24 = 124.
        float angle = 180f - (BarControl2.heightRider - BoardControl.waterHeight) * 40f + 24f;
        angle = Mathf.Clamp(angle, -180f, 180f);
        rotatingDial.localEulerAngles = new Vector3(rotatingDial.localEulerAngles.x, rotatingDial.localEulerAngles.y, angle);

        if (angle < angleTop)
            angleTop = angle;

        rotatingTopDial.localEulerAngles = new Vector3(rotatingTopDial.localEulerAngles.x, rotatingTopDial.localEulerAngles.y, angleTop);
    }
}
