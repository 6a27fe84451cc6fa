/*
 * Slides the narrative panel vertically between an open and a closed anchored Y and keeps its X.
 * Nothing happens while the flow manager is in sticker mode.
 */
using UnityEngine;
using DG.Tweening;  

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class scriptNarrativeHandler : MonoBehaviour {
	public scriptContentFlowManager flowManager;
	public RectTransform			narrativeScroll;

	[Header("Narrative Positions")]
	public float						narrativeOpenPos;
	public float						narrativeClosedPos;
	public Ease							narrativeOpenEaseType;
	public Ease							narrativeCloseEaseType;
	public float						narrativeTweenDuration;

	bool								narrativeOpen; 

	public void SetNarrativePosition( bool isOpen ) {
		if ( !flowManager.stickerMode ) {
			// A request made while the panel is still sliding is dropped, not queued. A quick open
			// followed by a close therefore leaves the panel open.
			if ( DOTween.IsTweening ( narrativeScroll ) )
				return;
			if ( isOpen ) {
				narrativeScroll.DOAnchorPos( new Vector2( narrativeScroll.anchoredPosition.x, narrativeOpenPos), narrativeTweenDuration, false ).SetEase ( narrativeOpenEaseType );
			} else {
				narrativeScroll.DOAnchorPos( new Vector2( narrativeScroll.anchoredPosition.x, narrativeClosedPos), narrativeTweenDuration, false ).SetEase ( narrativeCloseEaseType );
			}
		}
	}

}
