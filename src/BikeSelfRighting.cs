using UnityEngine;

public class BikeSelfRighting : MonoBehaviour 
{
	Vector3 bikeAngle;
	public float lerpSpeed = 1.0f;

	void Update()
	{
		// eulerAngles run from 0 to 360. So 45..180 is a tilt one way and 180..315 the other, and
		// lerping to 0 or 360 rights the bike the short way. Tilts within 45 degrees are left
		// alone.
		bikeAngle = transform.eulerAngles;
		//1st check bike's inclination around z axis..rotate z axis in -ive direction
		if(bikeAngle.z > 45 && bikeAngle.z <= 180)
		{
			transform.eulerAngles = Vector3.Lerp (bikeAngle, new Vector3 (bikeAngle.x, bikeAngle.y, 0), lerpSpeed * Time.deltaTime);
			
		}
		//same case but rotate in other direction
		else if(bikeAngle.z < 315 && bikeAngle.z > 180)
		{
			
			transform.eulerAngles = Vector3.Lerp (bikeAngle, new Vector3 (bikeAngle.x, bikeAngle.y, 360), lerpSpeed * Time.deltaTime);
			
		}
		//get this update value now 
		bikeAngle = transform.eulerAngles;
		//check for angle around x
		if(bikeAngle.x > 45 && bikeAngle.x <= 180)
		{
			transform.eulerAngles = Vector3.Lerp (bikeAngle, new Vector3 (0, bikeAngle.y, bikeAngle.z), lerpSpeed * Time.deltaTime);
			
		}
		else if(bikeAngle.x < 315 && bikeAngle.x > 180)
		{
			
			transform.eulerAngles = Vector3.Lerp (bikeAngle, new Vector3 (360, bikeAngle.y, bikeAngle.z), lerpSpeed * Time.deltaTime);
			
		}
	}
}
