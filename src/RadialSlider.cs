/*
 * Turns pointer drags into a dial angle. Entering the control starts TrackPointer, which, while
 * the button is held, converts the mouse position to an angle, rotates rotatingDial and writes
 * value as offset minus that angle wrapped into 0–360. With doubleRound, passing the top edge
 * toggles round between 0 and 1, adding 360 and giving a 0–720 range. The static pointerDown lets
 * other code know a dial is being held.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RadialSlider : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {

	//Global variable
	public static bool pointerDown;

	/// <summary>
	/// Per-instance hold state read by TrackPointer; the static pointerDown mirrors it across all
	/// dials.
	/// </summary>
	bool isPointerDown;

    public RectTransform rotatingDial;

    /// <summary>
    /// Output angle in degrees, recomputed only while the pointer is held.
    /// </summary>
    public float value;
    public float offset;

	/// <summary>
	/// When set, round (0 or 1) counts completed turns and is added to value as 360 × round.
	/// </summary>
	public bool doubleRound;
    public int round;
	float roundvalue;
	float prevroundvalue;

	public void OnPointerEnter(PointerEventData eventData)
    {
        // Stopping first keeps only one tracking loop per dial when the pointer enters repeatedly.
        StopCoroutine("TrackPointer");
        StartCoroutine("TrackPointer");
    }

	public void OnPointerExit(PointerEventData eventData)
	{
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        isPointerDown = true;
		pointerDown = true;
        print("down");
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
        pointerDown = false;
        print("up");
    }

    IEnumerator TrackPointer(){

        GraphicRaycaster ray = GetComponentInParent<GraphicRaycaster>();
        StandaloneInputModule uiModule = (StandaloneInputModule) FindObjectOfType(typeof(StandaloneInputModule));

        if(ray != null && uiModule != null)
        {

            while(Application.isPlaying)
            {

                if(isPointerDown == true)
                {

                    Vector2 pointerPos = Input.mousePosition;
                    Vector2 localPos;

                    RectTransformUtility.ScreenPointToLocalPointInRectangle (transform as RectTransform, pointerPos, ray.eventCamera, out localPos);

                    // Degrees with 0 at the top: a pointer straight above the centre gives atan2 =
                    // 90°, so 0, and one to the right gives −90.
                    float angle = Mathf.Atan2(localPos.y, localPos.x) / Mathf.PI * 180 - 90;

                    rotatingDial.localEulerAngles = new Vector3( rotatingDial.localEulerAngles.x, rotatingDial.localEulerAngles.y, angle );
                    // For example, with offset 0 a pointer to the right gives 0 − (−90) = 90, so
                    // moving clockwise increases value.
                    value = offset - angle;
                    if (value < 0)
                        value += 360;

                    roundvalue = value;

					if (doubleRound)
					{
						// A jump from above 330 to below 30 counts as one turn forward, and the
						// reverse jump as one turn back; for example, 350 then 10 sets round to 1
						// and value to 370.
						if (prevroundvalue > 330 && roundvalue < 30)
						{
							round++;
							if (round > 1)
								round = 0;
						}

						if (prevroundvalue < 30 && roundvalue > 330)
						{
							round--;
							if (round < 0)
								round = 1;
						}

						value += (round * 360.0f);
					}

                }

				// Updated every frame, held or not, so releasing and grabbing elsewhere compares
				// against the last tracked angle.
				prevroundvalue = roundvalue;

				yield return 0;

            }

        }
        else
        {
            // Without a GraphicRaycaster parent or a StandaloneInputModule the dial never tracks.
            Debug.LogWarning("Could not find GraphicRaycaster and/or StandaloneInputModule");
        }
    }
}
