/*
 * Publishes the ocean height sampled at this object's position each frame in waterHeight for other
 * scripts.
 */
using UnityEngine;
using Crest;

public class WaterProbe : MonoBehaviour {
	public float waterHeight;

	SampleHeightHelper shh = new SampleHeightHelper();

	// Update is called once per frame
	void Update()
	{
		shh.Init(transform.position, 1f, true);
		shh.Sample(out waterHeight);

	}
}
