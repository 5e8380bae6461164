/*
 * Links a radial clock slider to the sky's time of day, turns the clock's hour and minute hands,
 * and moves a seagull flock up out of view at night and back down by day. Each frame the slider
 * drives the sky if it moved since the last frame; otherwise the sky's time drives the hour hand.
 */
using Crest;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.AzureSky
{
    public class ChangeTimeline : MonoBehaviour
    {
        public RadialSlider mySlider;
        public AzureTimeController azureSky;
        public ShapeWaves shapeWaves;
        public GameObject seagulsFlock;
        private float angle;
        private float hour;
        private float prevValue;
        public Transform hours;
        public Transform minutes;
        public Image[] uimages;
        public Color dayColor;
        public Color nightColor;
        // Start is called before the first frame update
        void Start()
        {
            hour = UISettings.timeOfDay;
            // Midnight maps to the slider's end, 24 × 30 = 720, not 0.
            if (hour == 0)
                hour = 24;
            mySlider.value = hour * 30;
            if (hour > 18f || hour < 6f)
            {
                if (seagulsFlock.activeSelf)
                    seagulsFlock.SetActive(false);
            }
            shapeWaves._weight = UISettings.oceanWaves;
        }

        // Update is called once per frame
        public void Update()
        {
            if (mySlider.value != prevValue)
            {
                // The slider runs at 30 units per hour, so 435 gives 14.5 hours.
                hour = mySlider.value * (1f / 30f);
                azureSky.SetTimeline(hour);
            }
            else
            {
                hour = azureSky.GetTimeline();
                hours.localEulerAngles = new Vector3(hours.localEulerAngles.x, hours.localEulerAngles.y, -hour * 30);
            }
            // The fractional hour sets the minute hand, e.g. 14.25 gives 0.25 × 360, a z of -90.
            minutes.localEulerAngles = new Vector3(minutes.localEulerAngles.x, minutes.localEulerAngles.y, -(hour % 1) * 360);
            prevValue = mySlider.value;
            // Night is after 18:00 or before 6:00: the flock climbs 5 units per second and is
            // hidden once above 100; by day it descends to 15 and is shown again.
            if (hour > 18f || hour < 6f)
            {
                if (seagulsFlock.transform.position.y < 100f)
                    seagulsFlock.transform.position = new Vector3(seagulsFlock.transform.position.x,
                        seagulsFlock.transform.position.y + Time.deltaTime * 5, seagulsFlock.transform.position.z);
                if (seagulsFlock.transform.position.y > 100f && seagulsFlock.activeSelf)
                    seagulsFlock.SetActive(false);
            }
            else
            {
                if (seagulsFlock.transform.position.y > 15f)
                    seagulsFlock.transform.position = new Vector3(seagulsFlock.transform.position.x,
                        seagulsFlock.transform.position.y - Time.deltaTime * 5, seagulsFlock.transform.position.z);
                if (seagulsFlock.transform.position.y < 15f && !seagulsFlock.activeSelf)
                    seagulsFlock.SetActive(true);
            }
        }
    }
}
