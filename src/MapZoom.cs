/*
 * Nudges a UI RectTransform's uniform scale toward one quarter step larger or smaller, kept
 * between 0.25 and 1. Each call reads the current x scale, so repeated calls are needed to keep
 * approaching the target.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapZoom : MonoBehaviour
{
    private float maxScale = 1f;
    private float minScale = .25f;
    private float zoomStep = .25f;
    private float lerpRate = 2f;
    private float currentScale;
    private float nextScale;

    public RectTransform MyRect;

    public void Zoom(float ZoomState)
    {
        currentScale = MyRect.localScale.x;

        // Zero zooms in and any other value zooms out. At 0.9, the target clamps to 1, not 1.15.
        if (ZoomState == 0)
        {
            nextScale = Mathf.Clamp(currentScale + zoomStep, minScale, maxScale);
            // Moves only part of the way per call. With deltaTime 0.02, the factor is 0.04, so a
            // scale of 0.5 becomes 0.51, not 0.75.
            MyRect.localScale = Vector3.Lerp(MyRect.localScale, new Vector3(nextScale, nextScale, 1), Time.deltaTime * lerpRate);
        }
        else
        {
            // At 0.25, the target stays 0.25, so further calls shrink no more.
            nextScale = Mathf.Clamp(currentScale - zoomStep, minScale, maxScale);
            MyRect.localScale = Vector3.Lerp(MyRect.localScale, new Vector3(nextScale, nextScale, 1), Time.deltaTime * lerpRate);
        }
    }
}
