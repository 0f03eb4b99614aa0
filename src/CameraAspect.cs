using UnityEngine;

public class CameraAspect : MonoBehaviour {

	public Vector2 aspectRatio;
	
	// Use this for initialization
	void Start () 
	{
		//set your desired aspect ratio here,by assigning it to a vector2
		float preferredAspect  = aspectRatio.x / aspectRatio.y;
		
		//calculate actual aspect of the device
		float realAspect = (float) Screen.width / Screen.height;
		
		//normalize and calculate aspect ratio out of preferred and actual ratio
		float scaleHeight = realAspect / preferredAspect;
		
		Camera c = GetComponent<Camera>();
		
		// A 16:9 target on a 4:3 screen gives 1.333 / 1.778 = 0.75. The viewport becomes height
		// 0.75 at y 0.125, with bars top and bottom.
		if (scaleHeight < 1.0f)
		{
			//calculate difference in height...this is made because real aspect ratio could
			//be bigger than the normalized one
			Rect rect = c.rect;
			rect.width = 1;
			rect.height = scaleHeight;
			rect.x = 0;
			rect.y = (1.0f - scaleHeight) / 2.0f;
			c.rect = rect;           
				
		}
		else //add pillarbox(adding side bars)
		{
			// On a 2:1 screen, scaleHeight is 1.125 and the width is 0.889 at x 0.056, with bars
			// on the sides.
			float scaleW = 1.0f / scaleHeight;
			
			Rect rect = c.rect;
			
			rect.width = scaleW;
			rect.height = 1;
			rect.x = (1.0f - scaleW) / 2.0f;
			rect.y = 0;
			c.rect = rect;                       
		}
	}
}
