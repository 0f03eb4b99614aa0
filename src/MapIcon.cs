/*
 * Marker data read by Map. UpdateMapIcon copies the target's horizontal position while keeping the
 * marker's own height, Map fills viewPos, and visibility is set by the alpha of color.
 */
using UnityEngine;

public class MapIcon : MonoBehaviour 
{
	public int iconType;

	/// <summary>
	/// Offset from the minimap centre, in the -0.5 to 0.5 range, written by Map each frame.
	/// </summary>
	[HideInInspector] public Vector3 viewPos;

	public Color color = Color.white;

    public Transform target;

    public bool missionIcon = false;

    public bool policeIcon = false;
    public bool stopPolice = false;

    public void UpdateMapIcon()
    {
        if (target != null)
        {
            transform.position = new Vector3(target.position.x, transform.position.y, target.position.z);
        }
    }

    public Color GetColor()
	{
		return color;
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetInvisible()
	{
		color.a = 0.0f;
	}

	public void SetVisible()
	{
		color.a = 1.0f;
	}
}
