/*
 * Drives the surfing sound effects: each frame it sets the board and surfer loop volumes from
 * BarControl2's speed and state, scaled by UISettings.volumeFX. It also plays one-shot hit and
 * splash sounds whenever other code raises the static flags. Each play method clears its flag only
 * when its AudioSource is assigned.
 */
using UnityEngine;

///
/// Plays the hit, splash, board and surfer sounds.
///
public class PlaySplash : MonoBehaviour {

	public AudioSource hitAudio;
	public AudioSource kiteSplashAudio;
	public AudioSource surferSplashAudio;
	public AudioSource boardAudio;
	public AudioSource surferAudio;
	public AudioSource windAudio;
	public AudioSource boardOffAudio;

	//Flags
	public static bool playHit;
	public static bool playKiteSplash;
	public static bool playSurferSplash;

	/// <summary>
	/// Static flags outlive scenes, so they are reset here to keep a stale request from firing on
	/// load.
	/// </summary>
	void Awake()
	{
		playHit = false;
		playKiteSplash = false;
		playSurferSplash = false;
	}

	void Start()
	{
		//Sound on instantiate
		if (windAudio)
            windAudio.volume = 0.1f * UISettings.volumeFX;
			
		if (boardOffAudio)
            boardOffAudio.volume = 0.1f * UISettings.volumeFX;
	}

	void Update () {

		// Board
		if (boardAudio)
		{
			// The board is silent in the air; on the water its volume is speed × 0.01 capped at
			// 0.1, so speed 5 gives 0.05 and speed 20 is capped to 0.1, then scaled by volumeFX.
			if(BarControl2.liftOff)
                boardAudio.volume = 0;
            else
				boardAudio.volume = Mathf.Clamp(BarControl2.speed2D.magnitude * 0.01f, 0, 0.1f) * UISettings.volumeFX;
		}

		// Surfer
		if (BoardCollission.boardoff)
		{
			// The surfer loop is adjusted only while the board is off; otherwise it keeps its last
			// volume.
			if (BarControl2.onwater)
			{
				if (surferAudio)
					surferAudio.volume = Mathf.Clamp(BarControl2.speed2D.magnitude * 0.01f, 0, 0.1f) * UISettings.volumeFX;
			}
			else         
				if (surferAudio)
					surferAudio.volume = 0;
		}

		//Play sounds
		if (playHit)
			PlayHit();

		if (playKiteSplash)
			PlayKiteSplash();

		if (playSurferSplash)
			PlaySurferSplash();
	}

	/// <summary>
	/// Pitch varies randomly per play; if hitAudio is missing, playHit stays true and the call
	/// repeats every frame.
	/// </summary>
	void PlayHit()
	{
		if (hitAudio)
		{
			hitAudio.volume = 0.5f * UISettings.volumeFX;
			hitAudio.pitch = Random.Range(0.9f, 1.15f);
			hitAudio.Play();
			playHit = false;
		}
	}

	void PlayKiteSplash()
	{
		if (kiteSplashAudio)
		{
			kiteSplashAudio.volume = 0.1f * UISettings.volumeFX;
			kiteSplashAudio.pitch = Random.Range(0.9f, 1.15f);
			kiteSplashAudio.Play();
			playKiteSplash = false;
		}
	}

	void PlaySurferSplash()
	{
		if (surferSplashAudio)
		{
			surferSplashAudio.volume = 0.25f * UISettings.volumeFX;
			surferSplashAudio.pitch = Random.Range(1.0f, 1.2f);
			surferSplashAudio.Play();
			playSurferSplash = false;
		}
	}
}
