// Stand-in for the native rate pop-up plug-in (device not available here): prints the pop-up; the host gives the answer.
using System;
using UnityEngine;

public enum MNDialogResult
{
	RATED,
	REMIND,
	DECLINED
}

public class MobileNativeRateUs
{
	static MobileNativeRateUs onScreen;

	readonly string title, message, yes, later, no;
	string appleId = "", androidAppUrl = "";

	public event Action<MNDialogResult> OnComplete;

	static MobileNativeRateUs()
	{
		Engine.Resetting += () => onScreen = null;
	}

	public MobileNativeRateUs(string title, string message, string yes, string later, string no)
	{
		this.title = title;
		this.message = message;
		this.yes = yes;
		this.later = later;
		this.no = no;
	}

	public void SetAppleId(string id)
	{
		appleId = id;
	}

	public void SetAndroidAppUrl(string url)
	{
		androidAppUrl = url;
	}

	public void Start()
	{
		onScreen = this;
		Debug.Log("Rate pop-up: " + title + " | " + message + " | [" + yes + "] [" + later + "] [" + no + "]");
	}

	/// <summary>The player's answer (host input): closes the pop-up on screen and reports it.</summary>
	public static void Answer(MNDialogResult result)
	{
		MobileNativeRateUs popup = onScreen;
		if (popup == null)
		{
			Debug.Log("No rate pop-up on screen");
			return;
		}
		onScreen = null;
		Debug.Log("Rate pop-up answered: " + result);
		if (result == MNDialogResult.RATED)
			Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? "https://apps.apple.com/app/id" + popup.appleId : popup.androidAppUrl);
		Engine.Safe(() => popup.OnComplete?.Invoke(result));
	}
}
