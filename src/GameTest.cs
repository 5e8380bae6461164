/*
 * Sets UISettings.surfer to 1 in Awake, before any Start method reads it.
 */
using UnityEngine;

public class GameTest : MonoBehaviour
{
    void Awake()
    {
        UISettings.surfer = 1;
    }
}
