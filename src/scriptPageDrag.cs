/*
 * Starts page swiping for the story view from EasyTouch drag events. A drag that begins on this
 * object moves the narrative aside and puts the content flow manager into page-dragging mode, but
 * only when touching is allowed, the pulldown is closed and no UI is under the pointer. GetSnapPos
 * turns the story camera's x into a page boundary and sets the page number, and SetCameraZoom
 * tweens the tk2d camera zoom.
 */
using UnityEngine;

#region
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Core.Easing;
#endregion

public partial class scriptPageDrag : MonoBehaviour {
	[Header("Object References")]
	public Transform StoryCamera;
	public scriptContentFlowManager flowManager;
	public scriptMainMenuNavigation mainMenuNav;
	public scriptNarrativeHandler narrativeHandler;
	public scriptPulldownMenu pulldownMenu;
	public GameObject trail;

	public Ease easeType;

	private tk2dCamera StoryCamera2DTK;
	private Tween zoomFactorTween;
	

	[Header("Snap Properties")]
	public float snapDuration = 1.5f;

	[Header("Drag Properties")]
	public float dragMultiplier = 2.0f;
	public float cameraZoomSpeedOut = 1.0f;
	public float cameraZoomSpeedIn = 1.0f;

	[Header("Flick Properties")]
	public float flickTimeThreshold = 1.0f;
	public float flickPosThreshold;

	private float pageInterval;


	private bool selectedUI;
	private bool wasMultiTouch;
	public bool canTouch = true;
	private void OnEnable()
	{
		
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_DragEnd += On_DragEnd;

	}

	private void OnDisable()
	{
		UnsubscribeEvent();
	}

	private void OnDestroy()
	{
		UnsubscribeEvent();
	}

	void UnsubscribeEvent()
	{
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_DragEnd -= On_DragEnd;
	}

	void Start () 
	{		
		// Distance between neighbouring snap points: half a page width plus the gap, so a page
		// width of 8 and a gap of 1 give 5.
		pageInterval = gamestate.Instance.pageWidth * 0.5f + gamestate.Instance.pageGapWidth;
		StoryCamera2DTK = StoryCamera.GetComponent<tk2dCamera>();

		Initialize();
	}
		
	public void Initialize()
	{
	}

	private void On_DragStart(Gesture gesture)
	{
		// Once a gesture with more than one finger starts, wasMultiTouch is set and the check
		// below refuses drag starts while it holds.
		if(gesture.touchCount > 1)
		{
			wasMultiTouch = true;
		}
		
		if(gesture.pickedObject == this.gameObject && canTouch && !selectedUI && !pulldownMenu.isPulldownOpen  && !wasMultiTouch) // swipe only on the bg area
		{
			// A drag over any UI element, checked for the mouse and for this finger, sets
			// selectedUI instead of starting a page drag, and while that flag holds the check
			// above turns away later drag starts.
			if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() || UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(gesture.fingerIndex))
			{
				selectedUI = true;
			}
			else
			{
				ZoomCameraFlow();
			}
		}
	}

    void On_SwipeEnd(Gesture gesture)
    {
        print(gesture.swipe);
    }

	void ZoomCameraFlow()
	{
		narrativeHandler.SetNarrativePosition(false);
		flowManager.pageDragging = true;
		flowManager.AnimateSpeechBubble(false);
	}

	void OnPageFocus()
	{
		flowManager.LoadPage();
	}

	/// <summary>
	/// The tween duration depends on direction: a target below the current ZoomFactor uses
	/// cameraZoomSpeedOut, any other target uses cameraZoomSpeedIn. The running zoom tween is
	/// killed first so only one tween drives ZoomFactor.
	/// </summary>
	void SetCameraZoom(float zoomFactor)
	{
            float zoomSpeed;
            if (zoomFactor < StoryCamera2DTK.ZoomFactor)
            {
                zoomSpeed = cameraZoomSpeedOut;
            }
            else
            {
                zoomSpeed = cameraZoomSpeedIn;
            }

            
            zoomFactorTween.Kill();
           zoomFactorTween = DOTween.To(() => StoryCamera2DTK.ZoomFactor, x => StoryCamera2DTK.ZoomFactor = x, zoomFactor, zoomSpeed);
	}

	/// <summary>
	/// The section index truncates toward zero, so x = 7 with an interval of 5 gives left 5 and
	/// right 10; unforced, the nearer wins, 5 here (2 against 3), and a tie goes right. forceSnap
	/// "left" takes the right boundary and "right" the left; any other non-empty string leaves
	/// snapPos at 0.
	/// </summary>
	private float GetSnapPos(string forceSnap = "")
	{
		//Snap the current pos to left or right grid box
		float snapPos = 0;
		int currentSection = (int)(StoryCamera.position.x / pageInterval);
		float left = currentSection * pageInterval;
		float right = left + pageInterval;

		float dLeft = Mathf.Abs(left - StoryCamera.position.x);
		float dRight = Mathf.Abs(right - StoryCamera.position.x);

		if(forceSnap == "left")
		{
			snapPos = right;
		}
		else if (forceSnap == "right")
		{
			snapPos = left;
		}
		else if (forceSnap == string.Empty)
		{
			if(dLeft < dRight)
			{
				snapPos = left;
			}
			else
			{
				snapPos = right;
			}
		}

		// The clamp holds the snap between 0 and the final page position from any page.
		if(snapPos < 0) // keep page from wrapping
		{
			snapPos = 0;
		}
		else if(snapPos > pageInterval * (flowManager.finalPageNumber-1))
		{
			snapPos = pageInterval * (flowManager.finalPageNumber-1);
		}

		// The page number follows the snap point, so a drag over several pages loads the one shown.
		flowManager.pageNumber = Mathf.RoundToInt(snapPos / pageInterval) + 1;

		return snapPos;
	}
}
