/*
 * Plays trick animations on the rider and loads extra purchased trick clips at runtime. Awake
 * copies the Animation component's clips into tricksArray, then downloads purchased trick bundles
 * one at a time and appends each clip. In Update, the "t" key or gamepad B plays the selected
 * trick while BarControl2.liftOff is set, and otherwise moves to the next trick and shows its
 * name. TransitionToAnim blends every bone into the clip's first frame, swaps in the animated
 * board and bar, turns off IK and LookAt, and plays the clip while FloatsLines keeps the lines
 * attached. Update puts everything back once the clip stops.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;

public class AnimatedTricks : MonoBehaviour 
{
	/// <summary>
	/// Number of selectable tricks, recomputed by CalculateAnimsAvailable.
	/// </summary>
	private int animsAvailable = 1;

	public JumpControl jumpControl;

	public bool isFemale;

	public BarControl2 barControl;
	public ReloadControl reloadControl;

	public Animation clipTrick;
	public	AnimationClip[] tricksArray;

	public SkinnedMeshRenderer surferMesh;
	public MeshRenderer boardMesh;

	public GameObject animatedBoard;

	/// <summary>
	/// True during the blend, so a second press cannot start another transition.
	/// </summary>
	bool transitioning;

	/// <summary>
	/// Public and static, so other code can read these; setting stopAnimating cuts the current clip
	/// short on the next Update.
	/// </summary>
	public static bool animating;
	public static bool stopAnimating;

	public MeshRenderer[] barMeshes;
	public GameObject animatedBar;

	public Transform leftFloat;
	public Transform rightFloat;
	public Transform depower;
	public Transform chickenLoop;
	public Transform hook;

	/// <summary>
	/// LoadTrickBundles waits while this is true. On the retry path the first GetAssetBundle exits
	/// without clearing it, so the wait lasts until the retried download finishes.
	/// </summary>
	private bool loadingBundle = true;
	
	List<UIStore.StoreItem> purchasedPackages;
	
	HinputClasses.Gamepad gamepad;
	
	void Start()
	{
		gamepad = Hinput.gamepad[0];
	}


	void Awake()
	{
		animating = false;
		stopAnimating = false;
		transitioning = false;
		// Awake runs before Start, so the built-in clips are in place before any input is read.
		tricksArray = new AnimationClip[clipTrick.GetClipCount()];
		int i = 0;
		foreach (AnimationState state in clipTrick) 
		{
			tricksArray[i] = state.clip;
			i++;
		}

		StartCoroutine(LoadTrickBundles());
	}
	
	
	/// <summary>
	/// Index of the selected trick; it wraps to 0 once it reaches animsAvailable.
	/// </summary>
	int trick;
	IEnumerator LoadTrickBundles()
	{
		purchasedPackages = UIStore.GetPurchasedItems();
		// Only "Trick" items are downloaded, and each waits for the previous one, so clips are
		// appended in the order of the purchase list.
		for(int i = 0; i < purchasedPackages.Count; i++)
		{
			if(purchasedPackages[i].type == "Trick")
			{
				StartCoroutine(GetAssetBundle(purchasedPackages[i].package, purchasedPackages[i].title, purchasedPackages[i].version, purchasedPackages[i].crc, false));
				while(loadingBundle == true)
				{
					yield return null;
				}
			}
		}
	}

	
	 public Text trickName;
	 IEnumerator ShowTrickName()
	 {
		 string tn = tricksArray[trick].name;
		 tn = tn.Replace("Female", "");
		 tn = tn.Replace("Male", "");
 
		 // Puts a space before each capital after the first; the extra i++ steps past the letter
		 // that the insert moved. Example: "BackRoll" becomes "Back Roll".
		 for(int i = 1; i < tn.Length; i++)
		 {
			 if(char.IsUpper(tn[i]))
			 {
				 tn = tn.Insert(i, " ");
				 i++;
			 }
		 }
 
		 trickName.text = tn;
		 trickName.gameObject.SetActive(true);
		 yield return new WaitForSeconds(1f);
		 // Hidden only if the text is unchanged, so a name shown by a later press within the
		 // second stays visible.
		 if(trickName.text == tn)
		 {
			 trickName.gameObject.SetActive(false);
		 }
	 }

    void Update()
    {
		if(Input.GetKeyDown("t") || gamepad.B.justPressed)
		{
			if(BarControl2.liftOff)
			{
				if(animating == false && transitioning == false)
				{
					StartCoroutine(TransitionToAnim());
				}
			}
			else
			{
				trick++;
				CalculateAnimsAvailable();
				if(trick >= animsAvailable )
				{
					trick = 0;
				}
				
				StartCoroutine(ShowTrickName());
			}
		}

		// Consumed once. Stopping the clip lets the next check below restore the board and bar.
		if(stopAnimating)
		{
			stopAnimating = false;
			clipTrick.Stop ();
			LookAt.disableCalculations = false;
		}

		if(animating == true && clipTrick.isPlaying == false)
		{
			animating = false;
			boardMesh.enabled = true;
			animatedBoard.SetActive(false);
			foreach(MeshRenderer meshbar in barMeshes)
			{
				meshbar.enabled = true;
			}
			animatedBar.SetActive(false);
			DitzelGames.FastIK.FastIKFabric.disableCalculations = false;
			LookAt.disableCalculations = false;
		}
    }

	void CalculateAnimsAvailable()
	{
		animsAvailable = tricksArray.Length;
		// Example: 5 clips and maxPlayableLocation 2 give 3 selectable tricks; the editor always
		// allows all of them.
		if ((GameControl.maxPlayableLocation + 1) < animsAvailable) 
		{
			animsAvailable = (GameControl.maxPlayableLocation + 1);
		}
		if (Application.isEditor) 
		{
			animsAvailable = tricksArray.Length;
		}
	}


	IEnumerator TransitionToAnim()
	{
		transitioning = true;

		Transform[] transforms = this.gameObject.GetComponentsInChildren<Transform>();

		Quaternion[] rotations1 = new Quaternion[transforms.Length];
		for(int i = 0; i < transforms.Length; i++)
		{
			rotations1[i] = transforms[i].localRotation;
		}

		// Sampling frame 0 poses the hierarchy, which gives the target rotations; the loop below
		// then drives each bone from its old rotation to that pose.
		tricksArray[trick].SampleAnimation(this.gameObject, 0f);

		Quaternion[] rotations2 = new Quaternion[transforms.Length];
		for(int i = 0; i < transforms.Length; i++)
		{
			rotations2[i] = transforms[i].localRotation;
		}

		boardMesh.enabled = false;
		animatedBoard.SetActive(true);
		
		foreach(MeshRenderer meshbar in barMeshes)
		{
			meshbar.enabled = false;
		}
		animatedBar.SetActive(true);

		DitzelGames.FastIK.FastIKFabric.disableCalculations = true;
		LookAt.disableCalculations = true;

		float transTime = 0f;
		// Over 0.1 s, which is about six frames at 60 fps. Slerp clamps the final t, which can be
		// above 1, to the target.
		while(transTime < 0.1f)
		{
			transTime += Time.deltaTime;

			for(int i = 0; i < transforms.Length; i++)
			{
				transforms[i].localRotation = Quaternion.Slerp(rotations1[i], rotations2[i], (transTime)/(0.1f));
			}

			FloatsLines();

			yield return null;
		}

		clipTrick.Play (tricksArray[trick].name);

		transitioning = false;
		animating = true;

		// The selection moves on after the play starts, so the next press plays the next trick in
		// order.
		trick++;
		if(trick >= animsAvailable )
		{
			trick = 0;
		}

		while(clipTrick.isPlaying)
		{
			FloatsLines();

			yield return null;
		}
	}

	void FloatsLines()
	{
		leftFloat.LookAt(barControl.leftTip, -Vector3.forward);
		rightFloat.LookAt(barControl.rightTip, -Vector3.forward);
		
		Vector3[] floatLinePoints;
			
		floatLinePoints = new Vector3[2];
		floatLinePoints[0] = leftFloat.position;
		floatLinePoints[1] = barControl.leftTip.position;
		barControl.leftLine.SetPositions(floatLinePoints);	
			
		floatLinePoints = new Vector3[2];
		floatLinePoints[0] = rightFloat.position;
		floatLinePoints[1] = barControl.rightTip.position;
		barControl.rightLine.SetPositions(floatLinePoints);	

		if(!jumpControl.unhooked)
		{
			// While hooked, the chicken loop sits 0.3 units from the hook, toward the bar.
			chickenLoop.position = hook.position + (animatedBar.transform.position - hook.position).normalized * 0.3f;
			chickenLoop.LookAt(hook, -Vector3.forward);
			chickenLoop.Rotate(180f,0f,0f);
		}
		else
		{
			chickenLoop.localPosition = new Vector3 (0,0,-0.015f);
		}
		floatLinePoints = new Vector3[3];

		// Center-line attachment point, along the bar-to-centerKnot direction at a distance of
		// kiteHeigt plus half of the bar control's local height.
		Vector3 attachLine = animatedBar.transform.position + (barControl.centerKnot.position - animatedBar.transform.position).normalized  * (barControl.kiteHeigt + (barControl.transform.localPosition.y * 0.5f));

		floatLinePoints[0] = chickenLoop.position;
		floatLinePoints[1] = animatedBar.transform.position;
		floatLinePoints[2] = attachLine;
		barControl.centerLine.SetPositions(floatLinePoints);	

		floatLinePoints = new Vector3[3];
		floatLinePoints[0] = barControl.leftKnot.position;
		floatLinePoints[1] = attachLine;
		floatLinePoints[2] = barControl.rightKnot.position;
		barControl.bridleLine.SetPositions(floatLinePoints);

		// The depower sits 8% of the way from the bar to the attachment point.
		depower.position = animatedBar.transform.position + (attachLine - animatedBar.transform.position) * 0.08f;
		depower.LookAt(attachLine, -Vector3.forward);
	}
	
	
	
	IEnumerator GetAssetBundle(string packageName, string name, uint version, uint crc, bool retry = false)
	{
		print("GetAssetBundle " + packageName);
		
		
		loadingBundle = true;
		
		// Downloads with a version and crc need the cache to be ready first.
		while (!Caching.ready)
		{
			yield return null;
		}
		
		UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle("https://www.quabetix.example/Kiteboarding/AssetBundles/" + packageName, version, crc);
		yield return www.SendWebRequest();
		
		if(www.result != UnityWebRequest.Result.Success)
		{
			Debug.Log("ERROR" + www.error);
			// Retried exactly once, and only for this error text.
			if(www.error == "Unable to write data" && retry == false)
			{
				www.Dispose();
				StartCoroutine(GetAssetBundle(packageName, name, version, crc, true));
				yield break;
			}
		}
		else
		{
			AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(www);
			print("Trick " + packageName);
			string clipName = "";
			if(isFemale)
			{
				// Example: package "tricks.backroll" loads "backrollFemale.anim".
				clipName = packageName.Replace("tricks.", "")+"Female.anim";
			}
			else
			{
				clipName = packageName.Replace("tricks.", "")+"Male.anim";
			}
			
			AnimationClip clip = bundle.LoadAsset(clipName, typeof(AnimationClip)) as AnimationClip;
			// Unload(false) frees the bundle but keeps the clip that was already loaded.
			bundle.Unload(false);
			
			// The array is grown by one and the clip added at the end; it is also registered under
			// its own name so Play by name can find it.
			AnimationClip[] clips = new AnimationClip[tricksArray.Length];
			for(int i = 0; i < tricksArray.Length; i++)
			{
				clips[i] = tricksArray[i];
			}
			
			
			
			tricksArray = new AnimationClip[clips.Length + 1];
			for(int i = 0; i < clips.Length; i++)
			{
				tricksArray[i] = clips[i];
			}
			tricksArray[tricksArray.Length - 1] = clip;
			
			clipTrick.AddClip(clip, clip.name);
		}
		
		www.Dispose();
		loadingBundle = false;
	}
}
