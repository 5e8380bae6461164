/*
 * Caps the frame rate at Rate frames per second. It disables vsync and raises the engine's own
 * cap, then waits at the end of every frame until the next scheduled frame time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class ForceRenderRate : MonoBehaviour
{

    public float Rate = 50f;
    float currentFrameTime;

    // Start is called before the first frame update
    void Start()
    {
        QualitySettings.vSyncCount = 0;

        Application.targetFrameRate = 9999;

        currentFrameTime = Time.realtimeSinceStartup;
        StartCoroutine("WaitForNextFrame");
    }

    IEnumerator WaitForNextFrame()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            // The deadline advances by a fixed step from the previous deadline rather than from
            // now, so a late frame shortens the next wait. At 50 the step is 0.02 s.
            currentFrameTime += 1.0f / Rate;

            var t = Time.realtimeSinceStartup;

            // Sleeps until 10 ms before the deadline, then busy-waits the remainder, because
            // Thread.Sleep is coarse.
            var sleepTime = currentFrameTime - t - 0.01f;

            if (sleepTime > 0)
            {
                Thread.Sleep((int)(sleepTime * 1000));
            }

            while (t < currentFrameTime)
            {
                t = Time.realtimeSinceStartup;
            }
        }
    }
}
