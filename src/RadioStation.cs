/*
 * Plays background music tracks picked at random from a remote comma-separated list, and caches
 * each track in a per-platform Songs folder so it can replay them offline. Start sets the folder
 * and launches PlaySongs. PlaySongs waits out the Splash scene, runs GetSongsInfo to fetch the
 * download base URL and the track list, then decides whether to work offline. PlaySongs and
 * GetNewSong coordinate through the shared status string: GetNewSong clears it, loads a clip into
 * the AudioSource and sets it to "downloading", and PlaySongs then plays the clip, marks it
 * "playing", waits the listed duration and requests the next one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class RadioStation : MonoBehaviour {

	/// <summary>
	/// First field of the current list line; PlaySongs treats an empty value as no track ready.
	/// </summary>
	string song;
	/// <summary>
	/// Seconds taken from the third field of the current line; PlaySongs waits this long before
	/// asking for the next track.
	/// </summary>
	float tduration;
	string songfilename;
	string songspath;
	/// <summary>
	/// "/" on every platform except Windows, whose branches build paths with backslashes.
	/// </summary>
	string separator;
	bool offline;
	string theurl;
	/// <summary>
	/// The request for the current clip is kept as a field so OnApplicationQuit can dispose it if
	/// one is still pending.
	/// </summary>
	UnityWebRequest www;
	/// <summary>
	/// Values used: "" while a fetch is pending, "failed", "loaded" after GetSongsInfo succeeds,
	/// "downloading" once a clip is assigned, and "playing" after playback starts.
	/// </summary>
	string status = "";
	/// <summary>
	/// Lines already chosen, compared by exact text, so a line is not picked again until the
	/// history clears.
	/// </summary>
	List<string> playedSongs = new List<string>();
	/// <summary>
	/// Raw text of the track list, one line per track; it stays empty until fetched or read from
	/// the cached songs.txt.
	/// </summary>
	string songs = "";
	string ext = ".mp3";
	string audioURL = "https://www.radio.example/audio/kiteurl.txt";
	string songsURL = "https://www.radio.example/audio/kitesongs.txt";
	string gameName = "Kiteboarding";
	/// <summary>
	/// Keeps this object across scene loads, so one instance plays through every scene.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this.transform.gameObject);
	}
	void Start () {
		// Each platform branch sets songspath and creates the folder if it is missing, because
		// GetSongsInfo and GetNewSong write into it without checking.
		if (Application.platform == RuntimePlatform.OSXEditor) {
			songspath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/"+gameName+"/Songs";
			if (!System.IO.Directory.Exists (songspath)) {
				System.IO.Directory.CreateDirectory (songspath);
			}
		}
		offline = false;
		separator = "/";
		if (Application.platform == RuntimePlatform.OSXPlayer) {
			songspath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/"+gameName+"/Songs";
			if (!System.IO.Directory.Exists (songspath)) {
				System.IO.Directory.CreateDirectory (songspath);
			}
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			songspath = System.IO.Path.Combine (System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal), "Library/Caches")+"/"+gameName+"/Songs";
			if (!System.IO.Directory.Exists (songspath)) {
				System.IO.Directory.CreateDirectory (songspath);
			}
		}
		if (Application.platform == RuntimePlatform.Android) {
			songspath = Application.persistentDataPath+"/Songs";
			if (!System.IO.Directory.Exists (songspath)) {
				System.IO.Directory.CreateDirectory (songspath);
			}
		}
		// On Windows the Songs folder sits beside the data folder, uses backslashes and is marked
		// hidden; CreateDirectory does nothing if it already exists.
		if (Application.platform == RuntimePlatform.WindowsPlayer) {
			string playerPath = Application.dataPath;
			playerPath = playerPath.Replace("/", "\\");	
			songspath = playerPath + "\\Songs";
			separator = "\\";
			System.IO.Directory.CreateDirectory(songspath);
            System.IO.File.SetAttributes(songspath, System.IO.File.GetAttributes(songspath) | System.IO.FileAttributes.Hidden);		
		}
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			string editorPath = Application.dataPath;
			editorPath = editorPath.Replace("/", "\\");	
			songspath = editorPath + "\\Songs";
			separator = "\\";
			System.IO.Directory.CreateDirectory(songspath);
            System.IO.File.SetAttributes(songspath, System.IO.File.GetAttributes(songspath) | System.IO.FileAttributes.Hidden);            
		}
		if (Application.platform == RuntimePlatform.LinuxPlayer) {
			songspath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/"+gameName+"/Songs";
			if (!System.IO.Directory.Exists (songspath)) {
				System.IO.Directory.CreateDirectory (songspath);
			}
		}
		StartCoroutine (PlaySongs());
	}
	IEnumerator PlaySongs(){
		while (SceneManager.GetActiveScene().name=="Splash") {
			yield return new WaitForSeconds (1 * Time.timeScale);
		}
		StartCoroutine (GetSongsInfo());
		float starttime = Time.time;
		// Gives GetSongsInfo up to 10 seconds at time scale 1 to finish; status stays "" until it
		// sets "loaded" or "failed".
		while (status == "" && Time.time-starttime<10*Time.timeScale) {
			yield return null;
		}
		if (status == "failed" || Time.time-starttime>=10*Time.timeScale) {
			offline = true;
		}
		// Only local-area reachability counts as online, and only when the fetch check above
		// succeeded.
		if (offline || Application.internetReachability!=NetworkReachability.ReachableViaLocalAreaNetwork) {
			offline = true;
		}
		else {
			offline = false;
		}
		// GetNewSong first resets status to "", so the following wait tracks its outcome rather
		// than the earlier "loaded".
		StartCoroutine (GetNewSong ());
		while (status == "") {
			yield return null;
		}
		if (status == "failed") {
			yield return null;
		}
		while (true) {
			// A track starts only once GetNewSong has set "downloading" and the clip has fully
			// loaded. If volumeBG is 0 the clip is not played and status stays "downloading", so
			// this check repeats about every 3 seconds.
			if (song != "" && GetComponent<AudioSource>().clip.loadState == AudioDataLoadState.Loaded && status == "downloading") {
				yield return new WaitForSeconds (3 * Time.timeScale);
				if (UISettings.volumeBG > 0) {
					GetComponent<AudioSource>().Play ();
					status = "playing";
					// After the listed duration a new GetNewSong clears status, so this loop idles
					// until the next clip is ready.
					yield return new WaitForSeconds (tduration * Time.timeScale);
					StartCoroutine (GetNewSong ());
				}
			}
			yield return null;
		}

	}
	void Update () {
		// The volume follows the setting live only in the Settings scene; elsewhere it is set when
		// a clip is loaded, always at half of volumeBG.
		if (SceneManager.GetActiveScene().name=="Settings") {
			GetComponent<AudioSource>().volume = UISettings.volumeBG*0.5f;
		}
	}
	/// <summary>
	/// Makes two requests in order: the first body becomes the base URL that file names are
	/// appended to, and the second is the track list, also saved as songs.txt for offline use.
	/// </summary>
	IEnumerator GetSongsInfo(){
		song = "";
		songfilename = "";
		tduration = 0;
		UnityWebRequest urlsongs = UnityWebRequest.Get(audioURL);
		yield return urlsongs.SendWebRequest();
		if (urlsongs.result == UnityWebRequest.Result.ConnectionError || urlsongs.result == UnityWebRequest.Result.ProtocolError) {
            status = "failed";            
			urlsongs.Dispose();
			yield break;
		} else {
			theurl = urlsongs.downloadHandler.text;
		}
		urlsongs.Dispose();

        UnityWebRequest getsongs = UnityWebRequest.Get(songsURL);
		yield return getsongs.SendWebRequest();
        if (getsongs.result == UnityWebRequest.Result.ConnectionError || getsongs.result == UnityWebRequest.Result.ProtocolError)
        {
			status = "failed";            
			getsongs.Dispose();
			yield return null;
		}
        else
        {
			songs = getsongs.downloadHandler.text;
			System.IO.File.WriteAllBytes(songspath+separator+"songs.txt", getsongs.downloadHandler.data);
		}
		getsongs.Dispose();

        // "loaded" is reported only when the list text is non-empty.
        if (songs != "")
            status = "loaded";
        else
            status = "failed";
    }
	/// <summary>
	/// Picks a random unplayed line, restricted offline to tracks already cached, then loads its
	/// audio either by downloading it or from the cached file.
	/// </summary>
	IEnumerator GetNewSong(){
		status = "";
		// Offline, or without a fetched list, the cached songs.txt is read instead; the folder
		// must hold at least three files (songs.txt plus two others), otherwise status becomes
		// "failed".
		if (offline || songs == "") {
			if (System.IO.File.Exists (songspath + separator + "songs.txt")) {
				UnityWebRequest localsongs = UnityWebRequest.Get ("file://" + songspath + separator + "songs.txt");
				yield return localsongs.SendWebRequest();
				songs = localsongs.downloadHandler.text;
				localsongs.Dispose();
				if (System.IO.Directory.GetFiles (songspath).Length < 3) {
					status = "failed";
					yield break;
				}
			} else {
				status = "failed";
				if (www != null)
					www.Dispose();
				yield break;
			}
		}
		// Line format: comma-separated, first field is the file number (spaces removed), third is
		// the duration in seconds. For example "12,a,180" gives songfilename "12.mp3" and
		// tduration 180.
		string[] songlist = songs.Split('\n', StringSplitOptions.RemoveEmptyEntries);
		string songline = songlist[UnityEngine.Random.Range(0, songlist.Length)];
		string[] songinfo = songline.Split(',');
		string songnumber = songinfo[0].Replace(" ", "");
		songfilename = songnumber + ext;
		// Redraws one line per frame until it is unplayed and, offline, its file exists in the
		// cache.
		while (played (songline) || (offline && !System.IO.File.Exists (songspath + separator + songfilename))) {
			songline = songlist[UnityEngine.Random.Range(0, songlist.Length)];
			songinfo = songline.Split(',');
			songnumber = songinfo[0].Replace(" ", "");
			songfilename = songnumber + ext;
			yield return null;
		}
		playedSongs.Add (songline);
		// When every line has been played, the history clears so tracks can repeat. For example,
		// with a 5-line list it clears after the fifth add. Offline, every cached track (the
		// folder's files but songs.txt) is enough.
		if (songlist.Length == playedSongs.Count || (offline && playedSongs.Count == System.IO.Directory.GetFiles (songspath).Length - 1)) {
			playedSongs.Clear ();
		}
		// A line with fewer than three fields ends here without loading a clip, leaving status
		// empty.
		song = songinfo[0];
		if (songinfo.Length < 3) {
			yield break;
		}
		tduration = int.Parse (songinfo[2]);
		AudioType audioType = ext == ".mp3" ? AudioType.MPEG : AudioType.OGGVORBIS;
		// Not cached: the clip is built from the downloaded data as received, while the saved copy
		// holds each byte complemented, and it is written only when the request succeeded.
		if (!System.IO.File.Exists (songspath + separator + songfilename)) {
			print (theurl + songfilename);
			www = UnityWebRequestMultimedia.GetAudioClip (theurl + songfilename, audioType);
			yield return www.SendWebRequest();
			while (!www.isDone) {
				yield return new WaitForSeconds (0.5f * Time.timeScale);
			}
			byte[] songbytes = www.downloadHandler.data;
			for (int i = 0; i < songbytes.Length; i++) {
				songbytes[i] = (byte)~songbytes[i];
			}
			if (www.result != UnityWebRequest.Result.ConnectionError && www.result != UnityWebRequest.Result.ProtocolError) {
				System.IO.File.WriteAllBytes (songspath + separator + songfilename, songbytes);
			}
		} else {
			// Cached: the stored bytes are complemented back (a stored 0xFF becomes 0x00), written
			// to a Temp file, loaded as the clip, and the Temp file is deleted.
			print ("file://" + songspath + separator + songfilename);
			www = UnityWebRequestMultimedia.GetAudioClip ("file://" + songspath + separator + songfilename, audioType);
			yield return www.SendWebRequest();
			byte[] songbytes = www.downloadHandler.data;
			www.Dispose();
			for (int i = 0; i < songbytes.Length; i++) {
				songbytes[i] = (byte)~songbytes[i];
			}
			System.IO.File.WriteAllBytes (songspath + separator + "Temp" + ext, songbytes);
			www = UnityWebRequestMultimedia.GetAudioClip ("file://" + songspath + separator + "Temp" + ext, audioType);
			yield return www.SendWebRequest();
			System.IO.File.Delete (songspath + separator + "Temp" + ext);
		}
		// Assigning the clip and setting "downloading" is what lets PlaySongs start playback.
		GetComponent<AudioSource>().clip = DownloadHandlerAudioClip.GetContent(www);
		GetComponent<AudioSource>().volume = UISettings.volumeBG*0.5f;
		status = "downloading";
		www.Dispose();
	}
	/// <summary>
	/// Linear search for an exact text match in the play history.
	/// </summary>
	bool played(string songline){
		bool found = false;
		if (playedSongs == null) {
			return found;
		}
		for (int i = 0; i < playedSongs.Count; i++) {
			if (playedSongs[i] == songline) {
				found = true;
			}
		}
		return found;
	}

    /// <summary>
    /// Disposes any pending clip request when the application exits.
    /// </summary>
    void OnApplicationQuit()
    {
        if(www!=null)
            www.Dispose ();
    }
}
