/*
 * Drives a sticker through its parent transform, which it moves, scales and animates; the origin
 * is the parent's position at Awake. Outside Build-a-Scene a one-finger drag pulls the sticker on
 * a tether of at most STICKER_MAX_DRAG_RADIUS and it springs back on release, while in sticker
 * mode it drags freely and snaps home, with a flash, only when dropped near the origin. In
 * Build-a-Scene, touching a sticker marked isBuildAScene spawns a loose copy, and placed stickers
 * can be dragged, pinched, twisted, flipped and dropped on the trash. Every handler listens to
 * global EasyTouch events and acts only when the gesture picked this object and the pulldown is
 * closed.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System;

#region

#endregion
public class scriptStickerManipulate : MonoBehaviour
{

	[Header("Sticker Properties")]
	public bool isAnimal;
	public bool isBuildAScene;
	private scriptContentFlowManager contentFlowManager;
	[Header("Snap Properties")]
	private	Vector3 originPosition;
	[Header("Size Properties")]
	public float originalWidth;
	public float originalHeight;
	private Vector3 deltaPosition;
	private Vector3 rotation;
	private bool newPivot;
	/// <summary>
	/// Copied from gamestate in Start; caps how far a tethered drag can pull the sticker from its
	/// origin.
	/// </summary>
	private float dragMaxRadius;
	private float distance;
	private Vector3 prevPosition;
	public float snapBuffer = 0.2f;
	[Header("Shake Properties")]
	public float springBackTime = 1.0f;
	/// <summary>
	/// MoveToOrigin and MoveToPosition take an Ease parameter of the same name, which hides this
	/// string inside them.
	/// </summary>
	public string easeType = "easeOutElastic";

	private Sequence clickSeq;
	[Header("Shake Properties")]
	private	float shakeDuration = .6f;
	private	Vector3 shakeVector = new Vector3(0.05f, 0.05f, 0.0f);
	private	float punchDuration = .6f;
	private	Vector3 punchVector = new Vector3(0.0f, 0.0f, 1f);
	public Vector3 springPos = new Vector3(1f, 1f, 1f);

	/// <summary>
	/// Kept so a new touch can stop a spring-back that is still running; MoveToPosition does not
	/// store its tween here.
	/// </summary>
	private Tween moveToOriginTween;
	private int startingSortingOrder;
	private tk2dSprite thisSprite;
	public Transform myParent;

	public Transform dialogPosition;

	private RectTransform speechCanvas;

	void Awake () 
	{	
		// Recorded in Awake, which runs before Start, so the parent's resting position is known
		// before the first touch.
		myParent = this.transform.parent;
		originPosition = myParent.transform.position;
	}

	void Start () 
	{	
		contentFlowManager = GameObject.FindGameObjectWithTag("ContentFlowManager").GetComponent<scriptContentFlowManager>();

		dragMaxRadius = gamestate.STICKER_MAX_DRAG_RADIUS;



		originalWidth = myParent.transform.GetComponent<MeshRenderer>().bounds.size.x;
		originalHeight = myParent.transform.GetComponent<MeshRenderer>().bounds.size.y;

		clickSeq = DOTween.Sequence().SetAutoKill(false).Pause()
			.Append(myParent.transform.DOShakePosition(shakeDuration, shakeVector, 10, 90, false))
			.Join(myParent.transform.DOPunchRotation(punchVector, punchDuration, 10, 1f));

		thisSprite = this.transform.parent.GetComponent<tk2dSprite>();
		startingSortingOrder = thisSprite.SortingOrder;
	}

	void Update()
	{

	}
	void OnEnable()
    {
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchUp += On_TouchUp;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_Pinch += HandleOn_Pinch;
		EasyTouch.On_Twist += HandleOn_Twist;
        EasyTouch.On_DragEnd += On_DragEnd;
        EasyTouch.On_SimpleTap += On_SimpleTap;
		EasyTouch.On_DoubleTap += HandleOn_DoubleTap;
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
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_Pinch -= HandleOn_Pinch;
		EasyTouch.On_Twist -= HandleOn_Twist;
		EasyTouch.On_DragEnd -= On_DragEnd;
		EasyTouch.On_SimpleTap -= On_SimpleTap;
		EasyTouch.On_DoubleTap -= HandleOn_DoubleTap;
	}

	private void On_TouchStart(Gesture gesture)
    {
        if(gesture.pickedObject == this.gameObject && !contentFlowManager.pulldownMenu.isPulldownOpen)
        {
		

			moveToOriginTween.Kill();
			contentFlowManager.PlaySfxClip("stickerDown");

			if(isBuildAScene)
			{
				// The copy is made from the parent, so it carries this script on its child;
				// clearing isBuildAScene on every child makes the copy act as a placed sticker
				// instead of spawning more copies.
				GameObject tempBSSticker = (GameObject)Instantiate(myParent.gameObject, myParent.position, Quaternion.identity);
				tempBSSticker.transform.SetParent(contentFlowManager.stickerStage);
				EasyTouch.ResetTouch(0);
				for(int i = 0; i < tempBSSticker.transform.childCount; i++)
				{
					tempBSSticker.transform.GetChild(i).GetComponent<scriptStickerManipulate>().isBuildAScene = false;	
				}
				tempBSSticker.transform.GetComponent<MeshRenderer>().sortingLayerName = "BSSticker";
				// The sticker pane is closed while the copy is held, and wasAutoClosed tells
				// On_TouchUp to reopen it.
				contentFlowManager.MoveStickerPane(false);	
				contentFlowManager.wasAutoClosed = true;			
				contentFlowManager.bsActiveStickerCount++;
				// Raising the active count first gives the new copy the highest sorting order
				// handed out so far.
				tempBSSticker.GetComponent<tk2dSprite>().SortingOrder = contentFlowManager.bsActiveStickerCount;
			}

			// A touched sticker not already on top is brought to the top after the others are
			// cycled down; a tray sticker that has just spawned its copy is left as it is.
			else if(gamestate.Instance.selectedMode == "BuildAScene" && thisSprite.SortingOrder != contentFlowManager.bsActiveStickerCount)
			{
				contentFlowManager.CycleBSStickerOrders();
				thisSprite.SortingOrder = contentFlowManager.bsActiveStickerCount;
			}
		}
	}

	private void On_TouchUp(Gesture gesture)
	{
		if(gesture.pickedObject == this.gameObject && !contentFlowManager.pulldownMenu.isPulldownOpen)
        {
			contentFlowManager.PlaySfxClip("stickerUp");
			
			if(contentFlowManager.wasAutoClosed)
			{
				contentFlowManager.MoveStickerPane(true);
				contentFlowManager.wasAutoClosed = false;
			}

			//check if over garbage can
			CheckShouldDestroy();
		}
	}

	void CheckShouldDestroy()
	{
		if(gamestate.Instance.selectedMode == "BuildAScene")
		{
			if(contentFlowManager.isOverTrash)
			{
				// The trash indicator is hidden whether or not the sticker was destroyed;
				// On_DragStart is what shows it.
				contentFlowManager.trashCanvasGroup.alpha = 0;
				contentFlowManager.DestroyBSSticker(myParent.gameObject);
			}
			contentFlowManager.trashCanvasGroup.alpha = 0;
		}
	}

	/// <summary>
	/// Example: x scale -0.8 (flipped), deltaPinch 10 and a 0.02 s frame give 0.8 + 0.2 = 1.0,
	/// which is in range, so the scale becomes (-1.0, 1.0, 1).
	/// </summary>
	private void HandleOn_Pinch(Gesture gesture)
    {
		if(gesture.pickedObject == this.gameObject && gamestate.Instance.selectedMode == "BuildAScene" && !contentFlowManager.pulldownMenu.isPulldownOpen)
        {
			// Size (x without its flip sign) changes by the pinch delta times frame time and is
			// applied only while the result stays strictly between 0.25 and 1.5; a step that would
			// leave this range is dropped rather than clamped.
			float pinchResult = Mathf.Abs(myParent.transform.localScale.x) + (gesture.deltaPinch * Time.deltaTime);

			if (pinchResult > 0.25f && pinchResult < 1.5f)
			{
				// Both axes take the new size; x keeps its flip sign.
				myParent.transform.localScale = new Vector3(Mathf.Sign(myParent.transform.localScale.x) * pinchResult, pinchResult, 1);
			}
			
        }
	}

	private void HandleOn_Twist(Gesture gesture)
    {
		if(gesture.pickedObject == this.gameObject && gamestate.Instance.selectedMode == "BuildAScene" && !contentFlowManager.pulldownMenu.isPulldownOpen)
        {
			// Each event's twistAngle is added to the current z rotation.
			myParent.transform.Rotate(new Vector3(0f, 0f, gesture.twistAngle));			
        }
	}



    public void On_SimpleTap(Gesture gesture)
    {
        if(gesture.pickedObject == this.gameObject && !contentFlowManager.stickerMode && !contentFlowManager.pulldownMenu.isPulldownOpen && gamestate.Instance.selectedMode != "BuildAScene")
        {
			clickSeq.Restart();
			contentFlowManager.LoadDialogueBox(this.transform, dialogPosition);
			
			if(isAnimal)
			{
				contentFlowManager.PlayAnimalSound(this.transform.name);
			}

			// Sorting order goes back after punchDuration plus shakeDuration, 1.2 s with the
			// defaults.
			Invoke("ResetSortingOrder", (punchDuration+shakeDuration));
        }
    }

	private void HandleOn_DoubleTap(Gesture gesture)
	{
		if(gesture.pickedObject == this.gameObject && gamestate.Instance.selectedMode == "BuildAScene" && !contentFlowManager.pulldownMenu.isPulldownOpen)
        {
			myParent.transform.localScale = new Vector3(myParent.transform.localScale.x * -1, myParent.transform.localScale.y, myParent.transform.localScale.z);
        }
	}

	
    private void On_DragStart(Gesture gesture)
    {
        if(gesture.pickedObject == this.gameObject && gesture.touchCount == 1 && !contentFlowManager.pulldownMenu.isPulldownOpen)
        {
			if(gamestate.Instance.selectedMode == "BuildAScene" && !contentFlowManager.stickersPaneOpen)
			{
				contentFlowManager.trashCanvasGroup.alpha = 1;
			}
            Vector3 sprPos = gesture.GetTouchToWorldPoint(gesture.pickedObject.transform.position);
            // Offset from the sticker to the touch point, subtracted while dragging so the grabbed
            // spot stays under the finger instead of the sticker jumping to centre on it.
            deltaPosition = sprPos - myParent.transform.position;
			if(myParent.localScale.x < 1 && gamestate.Instance.selectedMode != "BuildAScene")
			{
				// Outside Build-a-Scene a sticker smaller than full size grows back to scale 1
				// when picked up.
				myParent.DOScale(new Vector3(1f, 1.0f,1f), contentFlowManager.stickerScaleUpSpeed);
			}
        }
    }

    private void On_Drag(Gesture gesture)
    {
		if(gesture.pickedObject == this.gameObject && gesture.touchCount == 1 && !contentFlowManager.pulldownMenu.isPulldownOpen)
        {
			if(!contentFlowManager.stickerMode && gamestate.Instance.selectedMode != "BuildAScene")
			{
				DOTween.Kill(myParent.transform, false);
				Vector3 posFinger = gesture.GetTouchToWorldPoint(gesture.pickedObject.transform.position);
				distance = Vector3.Distance(posFinger, originPosition);
				// With a radius of 2, a finger 1 unit from the origin gives multiplier 0.5 and an
				// offset of 1, following the finger; at 3 units it caps at 1 and the sticker stays
				// on the circle of radius 2 in the finger's direction.
				float multiplier = distance/dragMaxRadius;
				if(multiplier > 1)
				{
					multiplier = 1; 
				}
				Vector3 dir = posFinger - originPosition;
				dir.Normalize();
				dir = dir * dragMaxRadius * multiplier;
				myParent.transform.position = originPosition + dir - deltaPosition;
			}
			else
			{
				// In sticker mode and in Build-a-Scene the sticker follows the finger with no
				// limit.
				Vector3 posFinger = gesture.GetTouchToWorldPoint(gesture.pickedObject.transform.position);
				myParent.transform.position = posFinger - deltaPosition;
			}
        }
    }

    private void On_DragEnd(Gesture gesture)
    {
		if(gesture.pickedObject == this.gameObject && !contentFlowManager.pulldownMenu.isPulldownOpen)
        {
        
			//calculate where origin is an if sprite gets close then lerp into the center
			
			float xMinPos = originPosition.x - snapBuffer;
			float xMaxPos = originPosition.x + snapBuffer;
			float yMinPos = originPosition.y - snapBuffer;
			float yMaxPos = originPosition.y + snapBuffer;


			// The snap box is a square of half-width snapBuffer around the origin, tested strictly
			// on this object's own position: with snapBuffer 0.2 and origin (1, 1), x and y must
			// both lie between 0.8 and 1.2. Outside it, a sticker-mode drop stays where it is.
			if(contentFlowManager.stickerMode)// if sticker Mode -- move into place
			
			{
				if(transform.position.x > xMinPos  && transform.position.x < xMaxPos && transform.position.y > yMinPos && transform.position.y < yMaxPos)
				{
					MoveToOrigin();	
					// FlashSticker waits springBackTime first, so the flash comes once the
					// spring-back tween has run its course.
					StartCoroutine("FlashSticker");
					ResetSortingOrder();
				}
			}
			else if(!contentFlowManager.stickerMode && gamestate.Instance.selectedMode != "BuildAScene")
			{
				// Outside sticker mode and Build-a-Scene every drop springs back to the origin; in
				// Build-a-Scene stickers stay where dropped.
				MoveToOrigin();	
			}
        }
    }

	public void MoveToOrigin(bool isTween = true, Ease easeType = Ease.OutElastic)
	{

		if(isTween)
		{
			// On completion the sorting order resets; the instant path moves the parent without
			// resetting it.
			moveToOriginTween = DOTween.To(() => myParent.transform.position, x => myParent.transform.position = x, originPosition, springBackTime).SetEase(easeType).OnComplete(ResetSortingOrder);

		}
		else
		{
			myParent.position = originPosition;
		}
	}


	public void MoveToPosition(Vector3 pos, bool isTween = true, Ease easeType = Ease.OutElastic)
	{
		if(isTween)
		{
			DOTween.To(() => myParent.transform.position, x => myParent.transform.position = x, pos, springBackTime).SetEase(easeType).OnComplete(ResetSortingOrder);
		}
		else
		{
			myParent.position = pos;
		}
	}

	void ResetSortingOrder()
	{
		// thisSprite is only set in Start, and the public MoveToOrigin and MoveToPosition can
		// reach this through their tween callback.
		if(thisSprite != null)
		{
			thisSprite.SortingOrder = startingSortingOrder;
		}
	}

	IEnumerator FlashSticker()
	{
		yield return new WaitForSeconds(springBackTime);
		// Swaps to a flash shader at _FlashAmount 0.5 for 0.1 s, then returns to the default
		// sprite shader; reading material gives this renderer its own material instance.
		myParent.GetComponent<MeshRenderer>().material.shader = Shader.Find("Sprites/DefaultColorFlash");
		myParent.GetComponent<MeshRenderer>().material.SetFloat("_FlashAmount", 0.5f);
		yield return new WaitForSeconds(0.1f);
		myParent.GetComponent<MeshRenderer>().material.SetFloat("_FlashAmount", 0f);
		myParent.GetComponent<MeshRenderer>().material.shader = Shader.Find("Sprites/Default");
	}
}
