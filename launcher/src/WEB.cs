/*
 * Downloads files asynchronously with WebClient and passes each finished download to a follow-up
 * step in Main. Download picks the completion handler from callbackid 0 to 3. Progress events
 * rewrite Main.cs.gameloadmsg. On success the handlers set a static flag in Main or call the
 * launcher install, game version compare or game install. Errors are only logged.
 */
using UnityEngine;
using System.ComponentModel;
using System.Net;


public class WEB : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake, so it stays null until a WEB component has awoken, and the most recent
	/// one wins.
	/// </summary>
	public static WEB cs = null;


	void Awake()
	{
		cs = this;
	}

	public WEB() {}
	
	public void Download(string url, string filename,int callbackid) {
		
		Console.Log("Download " + url);

		WebClient client = new WebClient();
		client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged);
		
		// For example, callbackid 2 attaches GameVersionDownloadCompleted. Any value outside 0 to
		// 3 attaches no completion handler, so the file still downloads but nothing acts on it.
		if (callbackid == 0) {
			client.DownloadFileCompleted += new AsyncCompletedEventHandler(LauncherVersionDownloadCompleted);
		}
		else if (callbackid == 1) {
			client.DownloadFileCompleted += new AsyncCompletedEventHandler(LauncherUpdateDownloadCompleted);
		}
		else if (callbackid == 2) {
			client.DownloadFileCompleted += new AsyncCompletedEventHandler(GameVersionDownloadCompleted);
		}
		else if (callbackid == 3) {
			
			client.DownloadFileCompleted += new AsyncCompletedEventHandler(GameUpdateDownloadCompleted);
		}
		
		// Returns at once, and the handlers above report progress and completion later.
		client.DownloadFileAsync(new System.Uri(url), filename);
	}
	
	private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) {
		
		// Rebuilt from gameloadmsg_ref each time so percentages do not pile up: with "Loading" at
		// 42 the text becomes "Loading 42%".
		Main.cs.gameloadmsg = Main.cs.gameloadmsg_ref + " " + e.ProgressPercentage + "%";
		
	}
	
	
	private void LauncherVersionDownloadCompleted(object sender, AsyncCompletedEventArgs e) {
		Console.Log("completed (DownloadFileCompleted)");
		if (e.Error == null) {
			// Only raises a static flag, and the version comparison is left to whatever code reads
			// it.
			Main.b_launcher_update_version_compare = true;
		}
		else { Console.Log("file download error: " + e.Error); }
	}
	
	private void LauncherUpdateDownloadCompleted(object sender, AsyncCompletedEventArgs e) {
		Console.Log("completed (DownloadFileCompleted1)");
		if (e.Error == null) {
			Console.Log("file download ok");
			
			Main.cs.launcher_install();
			
		}
		else { Console.Log("file download error: " + e.Error); }
	}

	private void GameVersionDownloadCompleted(object sender, AsyncCompletedEventArgs e) {
		Console.Log("game version download completed (DownloadFileCompleted)");
		if (e.Error == null) {
			Main.cs.game_version_compare();
			
		}
		else { Console.Log("file download error: " + e.Error); }
	}

	private void GameUpdateDownloadCompleted(object sender, AsyncCompletedEventArgs e) {
		Console.Log("game update download completed (DownloadFileCompleted)");
		if (e.Error == null) {
			
			Main.cs.game_install();

		}
		else { Console.Log("file download error: " + e.Error); }
		
	}
	
}
