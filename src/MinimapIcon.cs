/*
 * UI icon on the minimap whose Image colour Minimap sets each frame from its MapIcon; SetColor
 * does nothing if no Image was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinimapIcon : MonoBehaviour {

    public Transform target;
    Image image;

    void Awake()
    {
        image = GetComponent<Image>();
    }
    public void SetColor(Color c)
    {
        if(image!=null)
            image.color = c;
    }
 
}
