using System.Collections;
using UnityEngine;
using YoutubeExtractor;

public class VideoHandler : MonoBehaviour {

	public string Url = string.Empty;
	public int VidQuality;
	
	private int FirstStart;
	public string tutorialLevelname;
    public GameObject blackPanel;
	private bool reachable;

    IEnumerator Start() {
        blackPanel.SetActive(false);
        yield return StartCoroutine(BeginVideo());
        // The tutorial level starts loading once the internet check, and the video it allows, are done.
        Application.LoadLevelAsync(tutorialLevelname);
    }

	public IEnumerator BeginVideo()
	{
		switch (Application.internetReachability)
		{
			case NetworkReachability.NotReachable:
				break;
			
			// Mobile data and no connection play nothing. Only a local network, such as Wi-Fi,
			// tries the video.
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				break;
			
			case NetworkReachability.ReachableViaLocalAreaNetwork:

				yield return StartCoroutine(CheckInternet());
				if (reachable)
				{
					// The tutorial counts as played only when the video is about to start.
					PlayerPrefs.SetInt("HasPlayedTutorial",1);
					Handheld.PlayFullScreenMovie(YoutubeVideo.Instance.RequestVideo(Url, VidQuality), Color.black, FullScreenMovieControlMode.Minimal);
				}
				break;
			default:
				break;
		}

	}

	/// <summary>
	/// Sets reachable once a request to Url has finished without an error.
	/// </summary>
	public IEnumerator CheckInternet()
	{
		reachable = false;
		// An empty URL counts as unreachable.
		if (string.IsNullOrEmpty(Url))
			yield break;
		
		using (WWW www = new WWW(Url))
		{
			// The error is known only once the request has finished.
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("error, couldn't reach URl");
				yield break;
			}
		}
		reachable = true;
	}
	
}
