/*
 * Puts the saved clothes choice, read from currentClothes with 0 as the default, on the player's
 * main texture.
 */
using UnityEngine;

public class PlayerClothes : MonoBehaviour
{
    public Texture[] clothes;
    public Renderer playerRenderer;
    // Use this for initialization
    void Start()
    {
        playerRenderer.material.SetTexture("_MainTex", clothes[PlayerPrefsHelper.GetInt("currentClothes", 0)]);
    }
}
