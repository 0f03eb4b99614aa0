/*
 * On start, copies the Image sprite's texture and its split alpha texture into the Image's
 * material and sets the material colour to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaSpriteUI : MonoBehaviour
{
    void Start()
    {
		var img = GetComponent<Image>();
		img.material.color = Color.white;
		img.material.SetTexture("_MainTex", img.sprite.texture);
		img.material.SetTexture("_AlphaTex", img.sprite.associatedAlphaSplitTexture);
    }
}
