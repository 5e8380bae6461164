/*
 * Records gameplay events and a one-off device description by posting forms over HTTP, and keeps
 * events that fail to send in a local text file. Start must run first: it chooses the log folder
 * and path separator for each platform and reads the stored run count, then starts LogEvent for a
 * "Start Game" event and reportDevice. LogEvent posts one event on its own while no backlog file
 * exists. After a failed post it writes that event as a pipe-separated line to the file. From then
 * on, each call appends its line and posts the whole file as a batch, deleting it only on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class Analytiks : MonoBehaviour
{
	public static string gameName = "Kiteboarding";
	/// <summary>
	/// Sent unchanged as the session field of every event.
	/// </summary>
	public static int session = 1;
	public static bool uploadOk = false;
	public static int totalsessions;
	
	/// <summary>
	/// Loaded from the "Runs" PlayerPrefs key in Start; nothing in this class writes it back.
	/// </summary>
	public static int runs;
	/// <summary>
	/// Set fresh on every LogEvent call and shared by all LogEvent coroutines.
	/// </summary>
	public static string logDate;
	public static string timeZone;

	/// <summary>
	/// Stays unassigned on platforms that none of Start's branches match.
	/// </summary>
	public static string logspath;
	/// <summary>
	/// Joins logspath to the file name in LogEvent, so it has to match the separator style of
	/// logspath.
	/// </summary>
	public static string separator;

	void Start()
	{
		// Forward slash is the default; only the Windows branch replaces it.
		separator = "/";
		if(Application.platform == RuntimePlatform.OSXEditor)
		{	
			// The macOS editor, macOS player and Linux branches all use the same folder under the
			// user's Library directory, named after gameName.
			logspath = Environment.GetFolderPath (Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs"; 
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}

		if(Application.platform == RuntimePlatform.OSXPlayer)
		{	
			logspath = Environment.GetFolderPath (Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs"; 
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}

		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{	
			// iOS keeps logs under Library/Caches in the app's personal folder.
			logspath = Path.Combine(Environment.GetFolderPath (Environment.SpecialFolder.Personal),"Library/Caches") + "/"+gameName+"/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}

		if(Application.platform == RuntimePlatform.Android)
		{	
			logspath = Application.persistentDataPath + "/Logs";
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}

		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
		{	
			// dataPath comes with forward slashes, so they are turned into backslashes, and
			// separator is switched to match. CreateDirectory does nothing when the folder already
			// exists, so no Exists check is needed here.
			logspath = Application.dataPath.Replace("/", "\\")+"\\Logs";		
			separator = "\\";
			Directory.CreateDirectory (logspath);
		}
		
		if(Application.platform == RuntimePlatform.LinuxPlayer)
		{	
			logspath = Environment.GetFolderPath (Environment.SpecialFolder.Personal)+"/Library/Application Support/quabeTix Games/"+gameName+"/Logs"; 
			if (!Directory.Exists(logspath))
			{
				Directory.CreateDirectory(logspath);
			}
		}		
		runs = PlayerPrefs.GetInt("Runs",0);
		// Both coroutines run on this component independently; neither waits for the other.
		StartCoroutine(LogEvent("Start Game"));
		StartCoroutine(reportDevice());
	}

	private static IEnumerator reportDevice()
	{
		// A flag of 0 means no device report has been accepted yet, so each Start tries again
		// until one succeeds.
		if(PlayerPrefs.GetInt("AnalytiksDeviceReported",0) == 0)
		{
			// Capability flags are sent as the strings "TRUE" or "FALSE".
			string supportsAcceletorometer = "FALSE";
			if(SystemInfo.supportsAccelerometer)
			{
				supportsAcceletorometer = "TRUE";
			}

			string supportsGyroscope = "FALSE";
			if(SystemInfo.supportsGyroscope)
			{
				supportsGyroscope = "TRUE";
			}

			string supportsLocationService = "FALSE";
			if(SystemInfo.supportsLocationService)
			{
				supportsLocationService = "TRUE";
			}

			string supportsImageEffects = "FALSE";
			if(SystemInfo.supportsImageEffects)
			{
				supportsImageEffects = "TRUE";
			}

			string supportsShadows = "FALSE";
			if(SystemInfo.supportsShadows)
			{
				supportsShadows = "TRUE";
			}

			string url = "https://www.norleno.example/analytics/adddevice.php";
			// The device identifier with a fixed suffix goes through Md5.Md5Sum and is sent as the
			// hash field.
			string hash = Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_HASH_SALT");

			// Local offset from UTC, taken from the TimeSpan text, padded with a dot to 9
			// characters. "02:00:00." has the trailing dot dropped; "-05:00:00" stays as it is.
			string timeZoneDevice = System.TimeZoneInfo.Local.GetUtcOffset(System.DateTime.Now).ToString().PadRight(9, '.').Substring(0,9);
			if(timeZoneDevice[8] == '.')
			{
				timeZoneDevice = timeZoneDevice.Substring(0,8);
			}

			WWWForm jsonForm = new WWWForm();
			jsonForm.AddField("uniqueid", SystemInfo.deviceUniqueIdentifier);
			jsonForm.AddField("devicemodel", SystemInfo.deviceModel);
			jsonForm.AddField("systemmemorysize", SystemInfo.systemMemorySize);
			jsonForm.AddField("graphicsdevicename", SystemInfo.graphicsDeviceName);
			jsonForm.AddField("graphicsmemorysize", SystemInfo.graphicsMemorySize);
			jsonForm.AddField("graphicsshaderlevel", SystemInfo.graphicsShaderLevel);
			jsonForm.AddField("maxtexturesize", SystemInfo.maxTextureSize);
			jsonForm.AddField("processorcount", SystemInfo.processorCount);
			jsonForm.AddField("processortype", SystemInfo.processorType);
			jsonForm.AddField("accelerometer", supportsAcceletorometer);
			jsonForm.AddField("gyroscope", supportsGyroscope);
			jsonForm.AddField("locationservice", supportsLocationService);
			jsonForm.AddField("imageeffects", supportsImageEffects);
			jsonForm.AddField("shadows", supportsShadows);
			jsonForm.AddField("timezone", timeZoneDevice);
			
			jsonForm.AddField("hash",hash);
	
		
			
			UnityWebRequest deviceLogPost = UnityWebRequest.Post(url, jsonForm);
			
			yield return deviceLogPost.SendWebRequest();
			// Any result except ConnectionError or ProtocolError counts as delivered and sets the
			// flag, so the device is not reported again.
			if(!(deviceLogPost.result == UnityWebRequest.Result.ConnectionError || deviceLogPost.result == UnityWebRequest.Result.ProtocolError))
			{
				PlayerPrefs.SetInt("AnalytiksDeviceReported",1);
			}
			
			// Disposed only after its result has been read.
			deviceLogPost.Dispose();
		}
	}

	public static IEnumerator LogEvent(string ev)
	{	
		// Read before any yield, so the event keeps the scene that was active when it was logged.
		string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		
		string url = "https://www.norleno.example/analytics/addevent.php";
	
		string filename = logspath+separator+"EventAnalytics.txt";

		// Any platform without a branch below, the Windows editor among them, is reported as
		// "Unknown".
		string theplatform = "Unknown";
		string hash = Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_HASH_SALT");
		
		string existingContent = "";
		string urlevents = "https://www.norleno.example/analytics/addbatch.php";
		string content = "";
	
		if(Application.platform == RuntimePlatform.OSXEditor)
		{	
			theplatform = "Mac OSX Editor";
		}
		if(Application.platform == RuntimePlatform.OSXPlayer)
		{	
			theplatform = "Mac OSX";
		}
		if(Application.platform == RuntimePlatform.WindowsPlayer)
		{	
			theplatform = "Windows";
		}
		if(Application.platform == RuntimePlatform.LinuxPlayer)
		{	
			theplatform = "Linux";
		}		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{	
			theplatform = "iOS";
		}
		if(Application.platform == RuntimePlatform.Android)
		{	
			theplatform = "Android";
		}

		// The date and time fields are cut by position from the invariant culture's
		// DateTime.ToString text. The first ten characters are the date, then one separator, then
		// eight characters of time.
		logDate = System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);
		// Same offset text as in reportDevice: "02:00:00" is padded to "02:00:00." and then
		// trimmed back to "02:00:00".
		timeZone = System.TimeZoneInfo.Local.GetUtcOffset(System.DateTime.Now).ToString().PadRight(9, '.').Substring(0,9);
		
		if(timeZone[8] == '.')
		{
			timeZone = timeZone.Substring(0,8);
		}
		
		// With no backlog file, the event is posted on its own; the file only comes into being if
		// that post fails.
		if(!File.Exists(filename))
		{
			WWWForm jsonForm = new WWWForm();
			jsonForm.AddField("game",gameName);
			jsonForm.AddField("platform",theplatform);
			jsonForm.AddField("version",PlayIntroSound.gameversion);
			jsonForm.AddField("date",logDate.Substring(0, 10));
			jsonForm.AddField("time",logDate.Substring(11, 8));
			jsonForm.AddField("tinmezone",timeZone);
			jsonForm.AddField("scene",scene);
			jsonForm.AddField("event",ev);
			jsonForm.AddField("run",runs);
			jsonForm.AddField("session",session);
			jsonForm.AddField("totalsessions",totalsessions);
			jsonForm.AddField("osversion",SystemInfo.operatingSystem);
			// UISettings.defaultLanguage is used as an index into LanguageManager.langNames.
			jsonForm.AddField("language",LanguageManager.langNames[UISettings.defaultLanguage]);
			jsonForm.AddField("devicetype",SystemInfo.deviceType.ToString());
			jsonForm.AddField("uniqueid",SystemInfo.deviceUniqueIdentifier);
			jsonForm.AddField("store",UIAbout.appStore.ToString());
			
			jsonForm.AddField("hash",hash);
	
		
			
			UnityWebRequest logPost = UnityWebRequest.Post(url, jsonForm);
			
			yield return logPost.SendWebRequest();
			if(logPost.result == UnityWebRequest.Result.ConnectionError || logPost.result == UnityWebRequest.Result.ProtocolError)
			{
				// The line holds the same values as the form, in the same order, each followed by
				// "|".
				content = gameName + "|" + theplatform + "|" + PlayIntroSound.gameversion + "|" + logDate.Substring(0, 10) + "|" + logDate.Substring(11, 8) + "|" + timeZone + "|" + scene + "|" + ev + "|" + runs.ToString()+"|" + session.ToString() + "|" + totalsessions.ToString() + "|" + SystemInfo.operatingSystem + "|" + LanguageManager.langNames[UISettings.defaultLanguage] + "|" + SystemInfo.deviceType.ToString() + "|" + SystemInfo.deviceUniqueIdentifier + "|" + UIAbout.appStore.ToString() + "|";
				
				File.WriteAllText(filename,content);
			}
			logPost.Dispose();
		}
		else
		{
			// The old content is read, the file is deleted and then written again with the new
			// line added after a newline, so the file grows by one line per call.
			existingContent = File.ReadAllText(filename);
			File.Delete(filename);
			content = existingContent + "\n" + gameName + "|" + theplatform + "|" + PlayIntroSound.gameversion + "|" + logDate.Substring(0, 10) + "|" + logDate.Substring(11, 8) + "|" + timeZone + "|" + scene + "|" + ev + "|" + runs.ToString()+"|" + session.ToString() + "|" + totalsessions.ToString() + "|" + SystemInfo.operatingSystem + "|" + LanguageManager.langNames[UISettings.defaultLanguage] + "|" + SystemInfo.deviceType.ToString()  + "|" + SystemInfo.deviceUniqueIdentifier + "|" + UIAbout.appStore.ToString() + "|";
			File.WriteAllText(filename,content);
			
			// The batch form carries the device identifier and the whole backlog text, this call's
			// event included.
			WWWForm newJsonForm = new WWWForm();
			newJsonForm.AddField("id",SystemInfo.deviceUniqueIdentifier);
			newJsonForm.AddField("eventstext",content);
			
			newJsonForm.AddField("hash",hash);
				
			
			
			UnityWebRequest logPost = UnityWebRequest.Post(urlevents, newJsonForm);
			
			yield return logPost.SendWebRequest();
			// Only a delivered batch deletes the file; on failure the lines stay and the next call
			// resends all of them.
			if(!(logPost.result == UnityWebRequest.Result.ConnectionError || logPost.result == UnityWebRequest.Result.ProtocolError))
			{
			
				File.Delete(filename);
			}
			logPost.Dispose();
		}
	}



	
}
