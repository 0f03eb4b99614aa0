/*
 * Keeps one persistent instance holding vehicle and rim material sets and rim objects. A second
 * copy destroys itself on Start.
 */
using UnityEngine;

public class CarCustomization : MonoBehaviour
{
    public static CarCustomization instance;

	[System.Serializable]
	public class MaterialArray2D
	{
		public Material[] materialArray;
	}
	
	public MaterialArray2D[] vehicleMaterials;
	public MaterialArray2D[] rimMaterials;

	public GameObject[] rims;

	void Start()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(instance);
        }
        else
        {
            Destroy(gameObject);
        }
	}
}
