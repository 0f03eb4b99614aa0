/*
 * Moves a UI panel sideways in fixed steps and keeps its anchored x between maxPos and 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectScroll : MonoBehaviour {

	public RectTransform scrollPanel;
	public float moveIncrement = 250;
	public float maxPos = -1000;

	public void ScrollLeft() {
		scrollPanel.anchoredPosition = new Vector2(scrollPanel.anchoredPosition.x + moveIncrement, scrollPanel.anchoredPosition.y);

		// For example, x = -100 plus 250 gives 150, which is clamped back to 0.
		if(scrollPanel.anchoredPosition.x > 0) {
			scrollPanel.anchoredPosition = new Vector2(0, scrollPanel.anchoredPosition.y);
		}
	}

	public void ScrollRight() {
		scrollPanel.anchoredPosition = new Vector2(scrollPanel.anchoredPosition.x - moveIncrement, scrollPanel.anchoredPosition.y);

		// For example, x = -900 minus 250 gives -1150, which is clamped to -1000.
		if(scrollPanel.anchoredPosition.x < maxPos) {
			scrollPanel.anchoredPosition = new Vector2(maxPos, scrollPanel.anchoredPosition.y);
		}
	}
}
