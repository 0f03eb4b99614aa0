/*
 * Saves the scene's fog at Start so SetCustomFog can switch to linear fog spanning the camera's
 * near-to-far clip range and RestoreFogSettings can later put the saved fog back.
 */
using UnityEngine;

public class HeliCamera : MonoBehaviour 
{
	private Color defaultFogColor ;
	private FogMode defaultFogMode;
	private float defaultFogDensity;
	private float defaultLinearFogStart;
	private float defaultLinearFogEnd;

	public Color fogColor;
	private FogMode fogMode = FogMode.Linear;
	private float linearFogStart;
	private float linearFogEnd;

	public Camera cam;

	void Start () 
	{
		GetDefaultFog ();
		linearFogEnd   = cam.farClipPlane;
		linearFogStart = cam.nearClipPlane;
	}

	private void GetDefaultFog () 
	{
		defaultFogColor = RenderSettings.fogColor;
		defaultFogMode  = RenderSettings.fogMode;

		// Only the values used by the saved mode are stored: density for exponential modes, start
		// and end distances for linear mode.
		if (defaultFogMode != FogMode.Linear) 
		{
			defaultFogDensity = RenderSettings.fogDensity;
		} 
		else 
		{
			defaultLinearFogStart = RenderSettings.fogStartDistance;
			defaultLinearFogEnd   = RenderSettings.fogEndDistance;
		}
	}

	public void RestoreFogSettings () 
	{
		RenderSettings.fogColor = defaultFogColor;
		RenderSettings.fogMode  = defaultFogMode;

		if (defaultFogMode != FogMode.Linear) 
		{
			RenderSettings.fogDensity = defaultFogDensity;
		} 
		else 
		{
			RenderSettings.fogStartDistance = defaultLinearFogStart;
			RenderSettings.fogEndDistance   = defaultLinearFogEnd;
		}
	}

	/// <summary>
	/// The start and end distances come from the camera in Start, so calling this before Start has
	/// run applies distances of 0.
	/// </summary>
	public void SetCustomFog () 
	{
		RenderSettings.fogColor         = fogColor;
		RenderSettings.fogMode          = fogMode;
		RenderSettings.fogStartDistance = linearFogStart;
		RenderSettings.fogEndDistance   = linearFogEnd;
	}
}
