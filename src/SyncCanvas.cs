/*
 * Runs a modal dialog whose scrim and window fade in and out with DOTween, with an optional
 * progress bar and spinner and up to three buttons wired to caller callbacks. ToggleWindow(true)
 * sets gamestate.Instance.modalOpen and builds the buttons through SetupButtons.
 * ToggleWindow(false) tweens the dialog out, and its completion handlers clear modalOpen, hide the
 * progress bar and buttons, and deactivate the object.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class SyncCanvas : MonoBehaviour
{
	[Header("Object References")]
	public CanvasGroup syncWindow;
	public CanvasGroup scrim;
	public TextMeshProUGUI dialogText;

	public Image progressBar;
	public GameObject sheepAnimation;

	[Header("Button References")]
	public TextMeshProUGUI button1Label;
	public TextMeshProUGUI button2Label;
	public TextMeshProUGUI button3Label;
	public GameObject button1;
	public GameObject button2;
	public GameObject button3;

	[Header("Sync window Animations")]
	public float syncScaleFactor = 0.8f;
	public float syncScaleDuration = 0.35f;
	public float syncFadeDuration = 0.35f;
	public float syncStartDelay = 0.1f;

	[Header("Scrim Animations")]
	public float scrimFadeDuration = 0.25f;
	public float scrimFadeAmount = 0.5f;

	// Use this for initialization
	void Awake ()
	{
	}

	// Use this for initialization
	void Start ()
	{
		// The window starts invisible, so the first open fades it from 0 to 1.
		syncWindow.alpha = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Always returns true. If no callback is passed, no button is shown, so the dialog stays up
	/// until some code calls ToggleWindow(false).
	/// </summary>
	public bool ToggleWindow ( bool open, string msg = "", bool isProgressBar = false, string buttonType = "", System.Action callback1 = null, System.Action callback2 = null )
	{
		if ( open )
		{
			// A close still fading is finished first, so its callbacks can't close this dialog.
			DOTween.Kill(this, true);
			DOTween.Kill(syncWindow.transform, true);
			// This is set after the kills because completing a pending close scale tween runs the
			// handler that clears modalOpen.
			gamestate.Instance.modalOpen = true;
			sheepAnimation.SetActive(true);

			if ( isProgressBar ) {
				progressBar.fillAmount = 0f;
				progressBar.gameObject.SetActive( true );
			}
			// Updating  dialog text and window open animation to happen simultaneously
			dialogText.text = msg;

			gameObject.SetActive (true);
			SetupButtons(buttonType, callback1, callback2);
			DOTween.To (() => scrim.alpha, x => scrim.alpha = x, 1f, syncFadeDuration).SetTarget(this);
			DOTween.To (() => syncWindow.alpha, x => syncWindow.alpha = x, 1f, syncFadeDuration).SetTarget(this);
			// After a close, the window grows from syncScaleFactor (0.8 by default) back to 1 over
			// 0.35 s and starts 0.1 s late. This tween targets the transform, which is why the
			// transform is killed above.
			syncWindow.transform.DOScale (new Vector3 (1, 1, 1), syncScaleDuration).SetEase (Ease.OutBack).SetDelay (syncStartDelay);
		}
		else
		{
			syncWindow.transform.DOScale (new Vector3 (syncScaleFactor, syncScaleFactor, 1), syncScaleDuration).SetEase (Ease.InBack).OnComplete(delegate()
			{	
				gamestate.Instance.modalOpen = false;
				if ( progressBar.gameObject.activeSelf ) {
					progressBar.gameObject.SetActive( false );
				}
			});
			DOTween.To (() => syncWindow.alpha, x => syncWindow.alpha = x, 0f, syncFadeDuration).SetTarget(this);

			// Buttons are switched off only when the scrim fade ends. Each dialog therefore starts
			// with no buttons, and SetupButtons turns on only the ones it needs.
			DOTween.To (() => scrim.alpha, x => scrim.alpha = x, 0f, syncFadeDuration).SetTarget(this).OnComplete (delegate() {

				if ( button1.activeSelf ) {
					button1.SetActive(false);
				}

				if ( button2.activeSelf ) {
					button2.SetActive(false);
				}

				if ( button3.activeSelf ) {
					button3.SetActive(false);
				}

				gameObject.SetActive (false);
			});
		}
			
		return true;
	}

	/// <summary>
	/// Labels come from localization terms for the two known types, and any other type leaves the
	/// labels unchanged. callback1 goes to button3 for standardInform and to button1 otherwise;
	/// callback2 always goes to button2.
	/// </summary>
	void SetupButtons(string buttonType = "", System.Action callback1 = null, System.Action callback2 = null)
	{
		if ( buttonType == "downloadContent" ) {
			button1Label.text = I2.Loc.LocalizationManager.GetTermTranslation ("download_deny");
			button2Label.text = I2.Loc.LocalizationManager.GetTermTranslation ("download_confirm");
		} else if ( buttonType == "standardInform" ) {
			button3Label.text = I2.Loc.LocalizationManager.GetTermTranslation ("inform_okay");
		}

		if ( callback1 != null ) {
			sheepAnimation.SetActive(false);
			if ( buttonType == "standardInform" ) {
				button3.SetActive (true);
				// Listeners are cleared first so a reused button does not also run callbacks left
				// from earlier dialogs.
				button3.GetComponent<Button> ().onClick.RemoveAllListeners ();
				button3.GetComponent<Button> ().onClick.AddListener (delegate() {
					callback1 ();
					ToggleWindow (false);
				});
			} else {
				button1.SetActive (true);
				button1.GetComponent<Button> ().onClick.RemoveAllListeners ();
				button1.GetComponent<Button> ().onClick.AddListener (delegate() {
					callback1 ();
					ToggleWindow (false);
				});
			}
		}

		if ( callback2 != null ) {
			button2.SetActive (true);
			button2.GetComponent<Button> ().onClick.RemoveAllListeners ();
			button2.GetComponent<Button> ().onClick.AddListener (delegate() {
				callback2 ();
				ToggleWindow (false);
			});
		}
	}
}
