/*
 * Lays out a course of floating obstacles whose length depends on wind direction, then reveals
 * them once a ride is under way. Start computes range and moves the goal 20 units beyond it. If
 * showFloats is set, it fills the floats parent with randomly chosen samples in two staggered
 * grids plus two rows of bars. Update activates the parent only while the game runs and the
 * terrain has loaded.
 */
using UnityEngine;

public class RandomFloats : MonoBehaviour {

	public GameObject floats;
	public Transform goal;
	public bool showFloats;
	public float range = 500;	
	public GameObject[] sampleFloats;
	public GameObject longBar;
	public GameObject longBarSpiked;    
	public GameObject volleyNet;

	// Use this for initialization
	void Start () {
		// range = |100/sin(wind)|: a wind of 90 degrees gives 100 and 30 degrees gives 200. Near 0
		// degrees the value grows without bound (0 yields infinity) and is capped at 500.
		range = Mathf.Abs (100/Mathf.Sin (UISettings.windDirection*Mathf.Deg2Rad));
		if(range > 500)
			range = 500;
		if(UISettings.terrain > 9 || UISettings.spot == 1 || UISettings.spot == 3)
			range = 500;
		goal.localPosition = new Vector3 (goal.localPosition.x, goal.localPosition.y, range+20);
		if (showFloats) {
			float floatsPerInterval = 10;
			float spaceBetweenFloats = 20;
			// Short courses use 5 floats per column: range 150 spaces them about 13.3 apart, while
			// range 500 uses 10 per column spaced 20 apart.
			if (range < 250) {
				floatsPerInterval = 5;
				spaceBetweenFloats = ((range)/(15f))+(10f*5/15f);
			} else {
				spaceBetweenFloats = ((range-250)/(25f))+(10f);
			}
			// 11 columns 20 apart from x = -100 to 100, each jittered by up to 8; the second grid
			// repeats the pattern starting at range/2.
			for (var i=0; i < 11; i++) {
				for(var j=0; j < floatsPerInterval; j++) {
					var fn = Random.Range(0, sampleFloats.Length);
					var ft = Instantiate (sampleFloats [fn], floats.transform.position, Quaternion.Euler (new Vector3(0, Random.Range(0,360), 0)));
					ft.transform.parent = floats.transform;
					ft.transform.localPosition = new Vector3(((-100+i*20+Random.Range(-8,8))), 0, (10+j*spaceBetweenFloats+Random.Range(-5,5)));
					ft.SetActive(true);
				}
			}
			for (var i=0; i < 11; i++) {
				for(var j=0; j < floatsPerInterval; j++) {
					var fn = Random.Range(0, sampleFloats.Length);
					var ft = Instantiate (sampleFloats [fn], floats.transform.position, Quaternion.Euler (new Vector3(0, Random.Range(0,360), 0)));
					ft.transform.parent = floats.transform;
					ft.transform.localPosition = new Vector3(((-100+i*20+Random.Range(-8,8))), 0, ((range)/2 + 10+j*spaceBetweenFloats+Random.Range(-5,5)));
					ft.SetActive(true);
				}
			}
			// Bar depths for range 500: longBarDepth = 5+(250+200)/2 = 230 and spikedBarDepth =
			// (500+250+10+200)/2 = 480.
			var longBarDepth = (5 + ((range)/2 + floatsPerInterval * spaceBetweenFloats) / 2);
			var spikedBarDepth = (((range) + (range)/2 + 10+floatsPerInterval*spaceBetweenFloats)/2);
            // Five bars per row at x = -80 to 80 in steps of 40.
            for (var i = 0; i < 5; i++)
            {
                var bar = Instantiate(longBar, floats.transform.position, Quaternion.identity);
                bar.transform.parent = floats.transform;
                bar.transform.localPosition = new Vector3((-80 + (i * 40)), 0, longBarDepth);
                bar.transform.localEulerAngles = new Vector3(0, 0, 0);
                bar.SetActive(true);
            }
            for (var i = 0; i < 5; i++)
            {
                var bar = Instantiate(longBarSpiked, floats.transform.position, Quaternion.identity);
                bar.transform.parent = floats.transform;
                bar.transform.localPosition = new Vector3((-80 + (i * 40)), 0, spikedBarDepth);
                bar.transform.localEulerAngles = new Vector3(0, 0, 0);
                bar.SetActive(true);
            }
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!CameraControl.gameOver && CameraControl.rideTime>0.1f && LoadTerrain.terrainLoaded && showFloats && !floats.activeSelf) {
			floats.SetActive (true);
		}
	}
}
