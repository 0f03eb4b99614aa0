using UnityEngine;
using YoutubeExtractor;

public class VideoHandler : MonoBehaviour {

	public string Url = string.Empty;
	public int VidQuality;
	
	private int FirstStart;
	public string tutorialLevelname;
    public GameObject blackPanel;

    void Start() {
        blackPanel.SetActive(false);
        BeginVideo();
        // The tutorial level starts loading right after the video request.
        Application.LoadLevelAsync(tutorialLevelname);
    }

	public void BeginVideo()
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

				if (CheckInternet())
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

	public bool CheckInternet()
	{
		// An empty URL counts as unreachable.
		if (string.IsNullOrEmpty(Url))
			return false;
		
		WWW www = new WWW(Url);
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("error, couldn't reach URl");
			return false;
		}
		return true;
	}
	
}
