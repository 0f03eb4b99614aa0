/*
 * Start and Update are empty, so this component does nothing.
 */
using UnityEngine;

public class CustomHUD : MonoBehaviour 
{

	void Start () 
	{

	}
	
	void Update () 
	{
	
	}
}
