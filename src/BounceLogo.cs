/*
 * Rocks the object up to ±10 degrees about Z on a sine wave, facing 180 on Y.
 */
using UnityEngine;

public class BounceLogo : MonoBehaviour
{

    public static float speed = 2f;

    void Update()
    {

        transform.rotation = Quaternion.Euler(0, 180, Mathf.Sin(Time.time * speed) * 10);

    }




}
