/*
 * Every 12 seconds, spawns a random fish prefab behind and below this object with a random yaw.
 * The fish set depends on the ground depth found by a downward raycast on terrainLayer. The spawn
 * point is also pushed sideways by 30 to 60 units, on the side opposite the sign of
 * BoardControl.leftRight.
 */
using UnityEngine;

public class FishSpawner : MonoBehaviour
{
    public GameObject[] shallowFish;
    public GameObject[] midFish;
    public GameObject[] deepFish;

    float spawnTime;
    public LayerMask terrainLayer;
    RaycastHit hit;
    // Update is called once per frame
    void Update()
    {
        spawnTime += Time.deltaTime;

        if (spawnTime > 12f)
        {
            GameObject[] fishGroup = deepFish;
            // With no hit within 100 units the deep set is kept. A depth of 30 gives midFish, and
            // a depth of 5 gives shallowFish because the second check overrides the first.
            if (Physics.Raycast(transform.position, -transform.up,out hit, 100f,terrainLayer))
            {
                if (hit.distance < 50f) fishGroup = midFish;
                if (hit.distance < 10f) fishGroup = shallowFish;
            }
            spawnTime = 0f;
            int rndFish =Random.Range(0, fishGroup.Length);
            Instantiate(fishGroup[rndFish], transform.position + -transform.forward * Random.Range(8f, 15f) + transform.up * Random.Range(-2.5f, -1f)+transform.right*-BoardControl.leftRight*Random.Range(30f,60f), transform.rotation).transform.Rotate(0f, Random.Range(0f, 360f), 0f);

        }
    }
}
