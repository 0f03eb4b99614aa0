/*
 * Points this camera at a render texture a quarter of the screen's size and shows that texture in
 * a RawImage. For example, a 1920×1080 screen gives 480×270.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateBackgroundRenderTexture : MonoBehaviour
{

    RenderTexture tex;
    Camera cam;
    public RawImage RenderTexCanvasImage;

    void Awake()
    {
        cam = this.GetComponent<Camera>();
        // The size is read once in Awake, and the texture has a 16-bit depth buffer.
        tex = new RenderTexture((int)(Screen.width * 0.25f), (int)(Screen.height * 0.25f), 16, RenderTextureFormat.ARGB32);
        cam.targetTexture = tex;
        RenderTexCanvasImage.texture = tex;
    }
}
