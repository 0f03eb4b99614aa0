using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the two background images as Inspector-assigned references; no behaviour of its own.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public Image HoodScreen;
    public Image RichScreen;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

}
