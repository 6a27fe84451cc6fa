/*
 * Slides a pulldown settings menu between closedPosY and openPosY with DOTween, keeping menuState
 * and isPulldownOpen in step; the page-drag and sticker scripts read isPulldownOpen to ignore
 * touches while it is open. Opening fills the three volume sliders from the ES2 prefs file, and
 * closing asks gamestate to save the audio levels.
 */
using UnityEngine;
#region
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Core.Easing;
using UnityEngine.UI;
#endregion
public class scriptPulldownMenu : MonoBehaviour {

	[Header("script ref")]
	public scriptMainMenuNavigation mainMenuNav;

	private RectTransform menuRectTrans;

	[Header("Positions")]
	public float closedPosY;
	public float openPosY;
	public string menuState = "closed";
	public bool canTouch = true;

	[Header("Tween Props")]
	public float duration;
	public Ease easeType;

	public Slider narrativeSlider;
	public Slider sfxSlider;
	public Slider musicSlider;
	public bool isPulldownOpen;

	private string userPrefsFileName = "bomPrefs.txt";
	public GameObject clickbackScrim;

	// Use this for initialization
	void Awake () 
	{
		menuRectTrans = this.transform.GetComponent<RectTransform>();
	}
	
	public void ToggleMenuPosition()
	{	if(canTouch && !gamestate.Instance.modalOpen && !mainMenuNav.isExitingToMenu)
		{
			// canTouch stays false until the slide's OnComplete runs AllowTouch, so taps during
			// the tween are ignored; an open modal or an exit to the main menu also blocks
			// toggling.
			canTouch = false;
			mainMenuNav.contentFlowManager.AnimateSpeechBubble(false);
			
			if(menuState == "open")
			{
				clickbackScrim.SetActive(false);
				isPulldownOpen = false;
				menuState = "closed";
				menuRectTrans.DOAnchorPos(new Vector2(0,closedPosY), duration, false).SetEase(easeType).OnComplete(() => {AllowTouch();});
				gamestate.Instance.SaveAudioLevels();
			}
			else if (menuState == "closed")
			{
				isPulldownOpen = true;
				menuState = "open";
				menuRectTrans.DOAnchorPos(new Vector2(0, openPosY), duration, false).SetEase(easeType).OnComplete(() => 
					{AllowTouch();
						// The scrim is shown only once the slide ends and only if the menu is
						// still open, since HideMenu may have closed it during the tween.
						if(isPulldownOpen)			
						clickbackScrim.SetActive(true);
						});

				// Each slider reads a float stored under its own tag in the prefs file.
				narrativeSlider.value = ES2.Load<float>(userPrefsFileName + "?tag=narrativeVolumeTag");
				musicSlider.value = ES2.Load<float>(userPrefsFileName + "?tag=musicVolumeTag");
				sfxSlider.value = ES2.Load<float>(userPrefsFileName + "?tag=sfxVolumeTag");
			}
		}
	}

	public void HideMenu(bool hide)
	{
		if(hide)
		{
			// Passing true slides the menu to y 250 to hide it; false returns it to the closed
			// position. Either way the state becomes closed and the clickback scrim goes.
			menuRectTrans.DOAnchorPos(new Vector2(menuRectTrans.anchoredPosition.x, 250), 1.0f, false);
			isPulldownOpen = false;
			menuState = "closed";
		}
		else
		{
			menuRectTrans.DOAnchorPos(new Vector2(menuRectTrans.anchoredPosition.x, closedPosY), 1.0f, false);
			isPulldownOpen = false;
			menuState = "closed";
		}
		clickbackScrim.SetActive(false);
	}
	private void AllowTouch()
	{
		canTouch = true;
	}
}
