/*
 * Contact with a trigger on any layer in obstablesLayer ends the game: it plays the hit sound,
 * takes the board off and sets gameOver. After that, LateUpdate pins this object to the pose it
 * had on the previous frame.
 */
using UnityEngine;

public class KiteTerrain : MonoBehaviour
{
    public static bool terrainHit;
    public BoardCollission bc;

    Vector3 prevPos;
    Vector3 prevRot;

    public LayerMask obstablesLayer;

    private void Awake()
    {
        // The static flag persists across scene loads, so it is cleared here.
        terrainHit = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Tests the bit for the other object's layer against the mask.
        if (((1 << other.gameObject.layer) & obstablesLayer) != 0)
        {
            Debug.Log("Terrain or Obstacle or Goal");
            // The sound plays only on the first hit, so repeated contacts do not replay it.
            if (!CameraControl.gameOver) PlaySplash.playHit = true;
            terrainHit = true;
            bc.BoardOff();
            CameraControl.gameOver = true;
        }
    }

    void LateUpdate()
    {
        if (terrainHit)
        {
            transform.position = prevPos;
            transform.eulerAngles = prevRot;
        }

        // The pose is recorded after any restore, so once hit the object stays frozen at the pose
        // recorded before the contact.
        prevPos = transform.position;
        prevRot = transform.eulerAngles;
    }
}
