/*
 * Spinning police marker on the minimap. It starts at a random angle and turns rotSpeed degrees
 * per second, taking its colour from PlayerWantedLevel each frame. SetInvisible stops both updates
 * and makes it fully transparent, and nothing in this class turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinimapIconPolice : MonoBehaviour {

    public Transform target;
    float rot;                    //keep track of the rotation manually
    public float rotSpeed = 360;
    Image icon;
    bool inactive = false;
    void Awake()
    {
        icon = GetComponent<Image>();
        rot = Random.Range(0f, 360f);
    }

    void Update () 
    {
        if (!inactive)
        {
            // With rotSpeed 360, the icon makes one full turn per second.
            rot += rotSpeed * Time.deltaTime;
            transform.eulerAngles = new Vector3(0, 0, rot);
            icon.color = PlayerWantedLevel.instance.policeColor;
        }
    }

    public void SetInvisible()
    {
        inactive = true;
        if (icon != null)
            icon.color = new Color(0, 0, 0, 0);
    }
}
