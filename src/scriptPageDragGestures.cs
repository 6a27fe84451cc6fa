using UnityEngine;

#region
using DG.Tweening;
#endregion

/// <summary>
/// The drag and drag-end half of the page drag: the camera follows a counted drag, then snaps to a
/// page and loads it.
/// </summary>
public partial class scriptPageDrag : MonoBehaviour {

	private void On_Drag(Gesture gesture)
	{
		// Only a drag that On_DragStart counted moves the camera, so stickers, UI and multi-touch
		// drags leave it alone.
		if(gesture.pickedObject == this.gameObject && flowManager.pageDragging && !selectedUI && !wasMultiTouch)
		{
			// The finger's pixels are turned into world units through the camera's height, and
			// the camera moves against the finger so the page follows it.
			float worldPerPixel = StoryCamera.GetComponent<Camera>().orthographicSize * 2f / Screen.height;
			StoryCamera.position = new Vector3(StoryCamera.position.x - gesture.deltaPosition.x * worldPerPixel * dragMultiplier, StoryCamera.position.y, StoryCamera.position.z);
		}
	}

	private void On_DragEnd(Gesture gesture)
	{
		if(gesture.pickedObject == this.gameObject && flowManager.pageDragging && !selectedUI && !wasMultiTouch)
		{
			// A quick swipe that is long enough turns the page its way; any other drag snaps to the
			// nearest page.
			string forceSnap = string.Empty;
			if(gesture.actionTime < flickTimeThreshold && gesture.swipeLength > flickPosThreshold)
			{
				if(gesture.swipe == EasyTouch.SwipeDirection.Left)
				{
					forceSnap = "left";
				}
				else if(gesture.swipe == EasyTouch.SwipeDirection.Right)
				{
					forceSnap = "right";
				}
			}

			StoryCamera.DOMoveX(GetSnapPos(forceSnap), snapDuration).SetEase(easeType).OnComplete(() =>
			{
				flowManager.pageDragging = false;
				OnPageFocus();
			});
		}

		// The flags belong to the drag that just ended, so the next drag starts clean.
		selectedUI = false;
		wasMultiTouch = false;
	}
}
