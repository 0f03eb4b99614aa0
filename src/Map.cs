/*
 * Minimap controller. It finds a child named Camera, keeps it over the target at height 0 and
 * turns it with the target's yaw. Unless the target is tagged Player, the orthographic zoom
 * follows the target's speed. Each frame it also updates every MapIcon and stores the icon's
 * offset from the view centre, pulled in to the border when the icon lies outside.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour
{
	[HideInInspector] public Transform cam;
    public float camSizeMin = 110f;
    public float camSizeMax = 190f;
    private float camSizeRange;
    public float camSizeMaxSpeed = 25f;
    public float camSizeMinSpeed;
    private float camSizeSpeedRange;
    private Camera mapCamera;
    public float minSpeedToScaleCam = 5f;
    private Vector3 lastPosition;

    public List<Sprite> mapIconSprites;

	public Transform target;
    public List<MapIcon> icons;


    void Start()
	{
		foreach (Transform child in transform) 
		{
			if (child.name == "Camera") 
			{  
				cam = child;
			}
		}

        mapCamera = cam.GetComponent<Camera>();
        mapCamera.orthographicSize = camSizeMin;
        camSizeRange = camSizeMax - camSizeMin;
        camSizeSpeedRange = camSizeMaxSpeed - camSizeMinSpeed;
        lastPosition = target.position;
	}

	void Update()
	{
		if (target != null) 
		{
            if(target.tag != "Player")
            {
                // Speed is measured from the movement since last frame, with minSpeedToScaleCam
                // subtracted and floored at 0. With the defaults (110 to 190 size, 0 to 25 speed)
                // and a target moving at 15, the excess of 10 gives a goal of 10 × 80 / 25 + 110 =
                // 142, eased toward at a factor of 10 × deltaTime.
                float speed = (target.position - lastPosition).magnitude / Time.deltaTime;

                speed -= minSpeedToScaleCam;
                speed = Mathf.Max(speed, 0.0f);

                mapCamera.orthographicSize = Mathf.Lerp(mapCamera.orthographicSize, speed * (camSizeRange / camSizeSpeedRange) + camSizeMin,
                    10.0f * Time.deltaTime);

                lastPosition = target.position;
            }
			cam.position = new Vector3 (target.position.x, 0, target.position.z);
			cam.eulerAngles = new Vector3 (cam.eulerAngles.x, target.eulerAngles.y, cam.eulerAngles.z);

		    for (int i = 0; i < icons.Count; i++)
		    {
		        icons[i].UpdateMapIcon();

		        icons[i].viewPos = mapCamera.WorldToViewportPoint(new Vector3(icons[i].transform.position.x, mapCamera.transform.position.y, icons[i].transform.position.z));

		        // Shifting by 0.5 centres viewPos, so the visible area spans -0.5 to 0.5 on each
		        // axis.
		        icons[i].viewPos.x -= 0.5f;
		        icons[i].viewPos.y -= 0.5f;

		        // An outside icon is scaled along its direction until its larger component reaches
		        // 0.5. For example, (0.8, 0.2) × 0.625 becomes (0.5, 0.125).
		        if (Mathf.Abs(icons[i].viewPos.x) > 0.5f || Mathf.Abs(icons[i].viewPos.y) > 0.5f)
		        {
		            if (Mathf.Abs(icons[i].viewPos.x) > Mathf.Abs(icons[i].viewPos.y))
		            {
		                float scalar = 0.5f / Mathf.Abs(icons[i].viewPos.x);

		                icons[i].viewPos = icons[i].viewPos * scalar;
		            }
		            else
		            {
		                float scalar = 0.5f / Mathf.Abs(icons[i].viewPos.y);

		                icons[i].viewPos = icons[i].viewPos * scalar;
		            }
		        }
		    }
		}
	}

	public void SetNewTarget(Transform _target)
	{
		this.target = _target;
        // Resetting lastPosition keeps the jump between old and new target from reading as a speed
        // spike.
        lastPosition = target.position;
	}
}
