using UnityEngine;

using DG.Tweening;

/// <summary>
/// Slides the sticker panel between its open and closed Y positions when this object is tapped.
/// </summary>
public class buildASceneStickerPanelBehavior : MonoBehaviour {

	[Header("Object Refs")]
	public Transform			stickerPanel;

	[Header("Panel Positions")]
	public float				posOpenY;
	public float				posClosedY;

	[Header("Tweens & Durations")]
	public float				panelOpenDuration;
	public float				panelCloseDuration;
	public Ease					openEaseType;
	public Ease					closeEaseType;

	bool isOpen;
	public bool isMoving;	

	/// <summary>
	/// The subscription is added on enable and removed on both disable and destroy, so a disabled
	/// panel never reacts to taps. Removing a handler that is not attached does nothing.
	/// </summary>
	void OnEnable() {
		EasyTouch.On_SimpleTap += On_SimpleTap;

	}
	void OnDisable() {
		UnsubscribeEvent();
	}

	void OnDestroy() {
		UnsubscribeEvent();
	}

	void UnsubscribeEvent() {
		EasyTouch.On_SimpleTap -= On_SimpleTap;
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Taps anywhere reach this handler, so only a tap on this object toggles the panel.
	/// </summary>
	public void On_SimpleTap(Gesture gesture) {
		if ( gesture.pickedObject == gameObject )
		{
			ToggleStickerPanel ();
		}
	}

	/// <summary>
	/// A tap while the panel is moving stops that slide and starts a new tween toward the other end.
	/// isMoving is set for other scripts to read; it is not checked here.
	/// </summary>
	public void ToggleStickerPanel () {
		DOTween.Kill( stickerPanel );
		isMoving = true;
		if (isOpen) {
			isOpen = false;
			stickerPanel.DOLocalMoveY( posClosedY, panelCloseDuration ).SetEase(closeEaseType).OnComplete( PositionMoveComplete );
		} else {
			isOpen = true;
			stickerPanel.DOLocalMoveY( posOpenY, panelOpenDuration ).SetEase(openEaseType).OnComplete( PositionMoveComplete );
		}
	}

	void PositionMoveComplete() {
		isMoving = false;
	}

}
