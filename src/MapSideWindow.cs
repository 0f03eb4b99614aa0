/*
 * Slides a panel horizontally between min and max, either by one-finger dragging through the
 * start, drag and end callbacks, or by the AutoOpen and AutoClose coroutines moving at moveSpeed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class MapSideWindow : MonoBehaviour
{
    public float min;
    public float max;
    public float current;

    public RectTransform myParent;

    private Touch myTouch;

    public float moveSpeed;

	float start;
	float end;

	public void Dragging()
    {

        if(Input.touchCount == 1)
        {

            myTouch = Input.GetTouch(0);

		   // The position terms cancel, so this works out to current + deltaPosition.x, clamped to
		   // min..max.
		   current = Mathf.Clamp(current - (myTouch.position.x - myTouch.deltaPosition.x - myTouch.position.x), min, max);
		   myParent.anchoredPosition = new Vector2(Mathf.Clamp(current, min, max), 0);

       }

        Mathf.Clamp(current, min, max);
    }
		

    public void startDrag()
    {
		current = myParent.anchoredPosition.x;
		start = current;
    }

    /// <summary>
    /// The drag distance is multiplied by 999 and clamped, which snaps the panel to an edge. With
    /// min 0 and max 300, a drag of +2 gives 1998 and lands on 300, while -2 or no movement lands
    /// on 0.
    /// </summary>
    public void endDrag()
    {
		end = current;
		float anchor = end - start;
		anchor *= 999;

		myParent.anchoredPosition = new Vector2(Mathf.Clamp(anchor, min, max), 0);
    }

    /// <summary>
    /// The coroutines are started by name so StopCoroutine with the opposite name can cancel a
    /// slide already running. Nothing starts while the object is inactive in the hierarchy.
    /// </summary>
    public void AutoOpen()
    {
        StopCoroutine("doClose");
        if(gameObject.activeInHierarchy)
            StartCoroutine("doOpen");
    }

    public void AutoClose()
    {
        StopCoroutine("doOpen");
        if (gameObject.activeInHierarchy)
            StartCoroutine("doClose");
    }

    IEnumerator doOpen()
    {
        while(myParent.anchoredPosition.x < max)
        {

            float newX = myParent.anchoredPosition.x + moveSpeed * Time.deltaTime;

            myParent.anchoredPosition = new Vector2(Mathf.Clamp(newX, min, max), 0);

            // Waits one frame between steps until the panel reaches the edge.
            yield return 1;
        }
    }

    IEnumerator doClose()
    {
        while (myParent.anchoredPosition.x > min)
        {

            float newX = myParent.anchoredPosition.x - moveSpeed * Time.deltaTime;

            myParent.anchoredPosition = new Vector2(Mathf.Clamp(newX, min, max), 0);

            yield return 1;
        }
    }

}
