/*
 * Holds one vehicle's camera distance, height and reverse flag and pushes them to the main
 * camera's RCCCarCamera. SetCameraData does nothing if either the main camera or that component is
 * missing.
 */
using UnityEngine;

public class RCCCarCameraConfig : MonoBehaviour {
    public bool dontReverse;
	public float distance = 10.0f;
	public float height = 5.0f;

	// Use this for initialization
	void Start () {
	
	}

    public void SetCameraData()
    {
        Camera camera = Camera.main;
        if(camera)
        {
            RCCCarCamera rccC = camera.GetComponent<RCCCarCamera>();
            if (rccC != null)
                rccC.SetVehicleParameters(distance, height, dontReverse);
        }
    }
}
