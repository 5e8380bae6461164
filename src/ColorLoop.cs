/*
 * Endlessly cycles every listed image and text between startColor and endColor, using a coroutine
 * started in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorLoop : MonoBehaviour
{

    public Image[] myImages;
    public Text[] myTexts;

    public Color startColor;
    public Color endColor;

    private void Start()
    {
        StartCoroutine(ChangeColour());
    }

    IEnumerator ChangeColour()
    {

       
        // Gives each instance a random starting phase.
        float tick = Random.Range(0f, 10f);

        while (true)
        {
            tick += Time.deltaTime * 2;
            // Maps the sine from -1..1 to 0..1. Because tick grows by 2 per second, one full cycle
            // takes about 3.14 seconds.
            float lerp = (Mathf.Sin(tick) * 0.5f + 0.5f);

            foreach (Image item in myImages)
            {
                item.color = Color.Lerp(startColor, endColor, lerp);
            }

            if (myTexts.Length > 0)
            {
                foreach (Text item in myTexts)
                {
                    item.color = Color.Lerp(startColor, endColor, lerp);
                }
            }

            yield return null;
        }

    }


}
