using UnityEngine;
using System.Diagnostics; 

public class Shell  {

	/// <summary>
	/// Starts the process with no window and redirected streams. Output must be read by the caller.
	/// </summary>
	private static Process shellp(string filename, string arguments){
		var p = new Process
		{
			StartInfo = { Arguments = arguments, 
				CreateNoWindow = true, 
				UseShellExecute = false, 
				RedirectStandardOutput = true, 
				RedirectStandardInput = true, 
				RedirectStandardError = true, 
				FileName = filename }
		};
		p.Start ();
		return p;
	}

	/*
 * Create a shell command, and return the output. Just put in the command and arguments. 
*/
	public static string shell(string filename, string arguments){
		using Process p = shellp (filename, arguments);
		// The error stream is drained alongside, and output is read to the end before WaitForExit,
		// so a full pipe cannot block the wait.
		p.StandardError.ReadToEndAsync ();
		string result = p.StandardOutput.ReadToEnd ();
		p.WaitForExit ();
		return result;
	}
}
