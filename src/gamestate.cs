/*
 * Holds global app state as a scene singleton: audio levels, language, mode, installed volumes and
 * a remote config. Start loads saved settings through ES2, or writes defaults if none exist, then
 * opens the sync dialog and fetches the config over HTTP. GetLatestConfig then either downloads
 * new volume panes or goes straight on; both paths close the dialog, fill the main menu and may
 * show a first-run welcome. Other scripts reach it through Instance.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using UnityEngine.UI;
using System;
using Crosstales.FB;
using DG.Tweening;
using I2.Loc;
using tk2dRuntime.TileMap;

public enum BOMEmotions { Default, Upset, Concern, Anger, Happy, Disappointment }

public class gamestate : MonoBehaviour {

	public const float					STICKER_MAX_DRAG_RADIUS = 0.5f;

	public const string					GAMEMODE_HOME = "Home";
	public const string 				GAMEMODE_STORY = "StoryMode";
	public const string 				GAMEMODE_STICKER = "StickerMode";
	public const string 				GAMEMODE_BUILDASCENE = "BuildAScene";
	public const string 				GAMEMODE_PAINT = "PaintMode";
	public const string 				GAMEMODE_BINGO = "BingoMode";


	[Header("Object References")]
	public Image titleGoalBarFiller;
	public scriptMainMenuNavigation mainMenuNavigation;
	public SyncCanvas syncCanvas;

	[Header("Audio Sliders")]
	public Slider narrativeSlider;
	public Slider musicSlider;
	public Slider sfxSlider;

	[Header("Audio Sources")]
	public AudioSource narrativeSource1;
	public AudioSource narrativeSource2;
	public AudioSource musicSource;
	public AudioSource sfxSource;
	public AudioSource uiSfxSource;
    /// <summary>
    /// SyncCanvas sets this while its dialog is open and clears it when the dialog closes.
    /// </summary>
    public bool modalOpen = false;
	private static gamestate instance;
		
	[Header("Global Properties")]
	public float						pageWidth = 11.4f;
	public float						pageGapWidth = 0.5f;

    private int                     configVersion;
	private int 					prevVersion = 1;

	public float 					goalProgress;

	/// <summary>
	/// Indexed by volume number. Start allocates 20 slots, and startState and LoadConfig mark
	/// volume 1 as installed.
	/// </summary>
	public bool[]					installedVolumes;

	JSONNode 						configNode;
	int 							runCount;
	bool 							showRatePopup;

	[Header("Default Bom Config")]
	public TextAsset defaultBomConfig;

	private string configURL = "http://www.talvetia.com/appcom/bomtouch2x/bomConfig.json";
    private string configFileName = "bomConfig.txt";
    private string userPrefsFileName = "bomPrefs.txt";

	public int volumeNumber = 1;
	public int storyNumber = 1;
	public float narrativeVolume = 0.75f;
	public float musicVolume = 0.5f;
	public float sfxVolume = 0.5f;

	public string selectedLanguage { get; set; }
	public string selectedMode { get; set; }
	public int volumeCount { get; set; }

	/// <summary>
	/// Finds the instance in the scene on first use. If there is none, it creates a hidden, unsaved
	/// object to hold one, so callers never get null.
	/// </summary>
	public static gamestate Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<gamestate>();
				if (instance == null) {
					GameObject go = new GameObject();
					go.hideFlags = HideFlags.HideAndDontSave;
					instance = go.AddComponent<gamestate>();
				}
			}
			return instance;
		}
	}
		
	public void OnApplicationQuit() {
		instance = null;
	}

    void Awake() {
    
	}

	// Use this for initialization
	void Start () {
        // The array must exist before startState, which writes index 1 and may save it.
        installedVolumes = new bool[20];
        startState();
	}

	public void startState()
    {
		print ("Creating a new game state");
        configVersion = 1;
		selectedLanguage = "EN";
		selectedMode = GAMEMODE_STORY;
		volumeCount = 1;
		goalProgress = 0.50f;

		installedVolumes [1] = true;

		// Sets the platform to this at this game state
		tk2dSystem.CurrentPlatform = "2x";

		// Manual Override to force 2x for app-store version
		ES2.Save("2x","selectedResolution"); 

		// A saved version tag means an earlier run happened, so the saved values are loaded.
		// Otherwise the defaults are written so later loads find every key.
		if (ES2.Exists (configFileName + "?tag=versionTag")) {
			LoadPrefs ();
			LoadConfig ();
        } else {
			SaveConfig ();
			SavePrefs ();
		}

		// Check for updates
		syncCanvas.ToggleWindow(true, "Checking for updates...");

		// The response arrives in GetLatestConfig, and each outcome there leads to closing this
		// dialog.
		var request = new BestHTTP.HTTPRequest(new System.Uri(configURL), GetLatestConfig);
		request.Send();

		// The first launch stores 0 and each later launch adds one, giving 0, 1, 2, 3. The prompt
		// is armed from the fourth launch while showRatePopup is still true.
		if ( ES2.Exists ("runCount") ) {
			runCount = ES2.Load<int>("runCount");
			runCount++;
			ES2.Save(runCount, "runCount");

			if ( runCount > 2 && ES2.Load<bool>("showRatePopup") ) {
				showRatePopup = true;
			}
		} else {
			ES2.Save(0, "runCount");
			ES2.Save(true, "showRatePopup");
		}
    }

	/// <summary>
	/// Waits two seconds, then polls each frame until the panes bundle has loaded or failed; the
	/// menu is built either way. This path shows the welcome but does not call CheckShouldRate.
	/// </summary>
	IEnumerator GetLatestVolumePanes () {
		yield return new WaitForSeconds (2);

		string bundleFile = "VolumePanes2x.assetBundle";
		string[] bundlesToProgress = new string[1];
		bundlesToProgress [0] = bundleFile;
		DownloadManager.Instance.StartDownload (bundleFile);

		while ( DownloadManager.Instance.GetWWW (bundleFile) == null && DownloadManager.Instance.GetError (bundleFile) == null ) {
			print ("progress of volume panes download: " + DownloadManager.Instance.ProgressOfBundles (bundlesToProgress));
			yield return null;
		}

		syncCanvas.ToggleWindow (false);

		StartCoroutine (ShowWelcomeMessage ());

		StartCoroutine( mainMenuNavigation.PopulateVolumeScrolls() );
		
		mainMenuNavigation.FillMainPageBar ();
	}

	/// <summary>
	/// The native prompt appears only when startState armed it; the answer is handled in
	/// OnRatePopupClose.
	/// </summary>
	void CheckShouldRate () {
		if ( showRatePopup ) {
			// Ask with a native rate popup!
			MobileNativeRateUs nativeRate = new MobileNativeRateUs (
				LocalizationManager.GetTermTranslation ("rate_app_header"),
				LocalizationManager.GetTermTranslation ("rate_app_message"),
				LocalizationManager.GetTermTranslation ("rate_yes"),
				LocalizationManager.GetTermTranslation ("rate_later"),
				LocalizationManager.GetTermTranslation ("rate_no")
			);
			nativeRate.SetAppleId ("YOUR_APPLE_APP_ID");
			nativeRate.SetAndroidAppUrl ("https://play.google.com/store/apps/details?id=com.renvomex.bomtouch");
			nativeRate.OnComplete += OnRatePopupClose;
			nativeRate.Start ();
		}
	}

	/// <summary>
	/// The first-run flag is saved before the dialog opens, so the welcome appears only once. The
	/// half-second wait lets the sync dialog start closing first, and opening again finishes that
	/// close before the window is reused.
	/// </summary>
	IEnumerator ShowWelcomeMessage () {
		yield return new WaitForSeconds (0.5f);
		if ( ES2.Exists ("firstRun") ) {
		} else {
			ES2.Save( true, "firstRun");
			string welcomeMessage = LocalizationManager.GetTermTranslation ("support_first_launch");
			syncCanvas.ToggleWindow ( true, welcomeMessage, false, "standardInform", delegate() {
				syncCanvas.ToggleWindow( false );
			});
		}
	}

	/// <summary>
	/// Rated and Declined store false so later launches stop asking. Remind leaves the flag as it
	/// is, so the next launch asks again.
	/// </summary>
	void OnRatePopupClose (MNDialogResult result) {
		//parsing result
		switch(result) {
		case MNDialogResult.RATED:
			//came from native dialog
			Debug.Log("Rate Option picked");
			ES2.Save(false, "showRatePopup");
			break;
		case MNDialogResult.REMIND:
			//remins us later
			Debug.Log("Remind Option picked");
			break;
		case MNDialogResult.DECLINED:
			//declined
			Debug.Log("Declined Option picked");
			ES2.Save(false, "showRatePopup");
			break;
		}
	}

	/// <summary>
	/// The HTTP request calls this once when it ends, whatever its final state.
	/// </summary>
	void GetLatestConfig ( BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response ) {
		bool withJsonFile = false;
		// Update status of the request after it finishes
		switch (request.State)
		{
			// The request finished without any problem.
			case BestHTTP.HTTPRequestStates.Finished:
			if (response.IsSuccess) {
				Debug.Log("Request Finished Successfully! Data : " + response.DataAsText);
				// withJsonFile is true only for a successful response whose body parses.
				withJsonFile = (configNode = JSON.Parse (response.DataAsText)) != null;
			} else {
				Debug.LogWarning(string.Format("Request Finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
					response.StatusCode,
					response.Message,
					response.DataAsText));
			}
			break;

			// The request finished with an unexpected error. The request's Exception property may contain more info about the error.
			case BestHTTP.HTTPRequestStates.Error:
			Debug.LogWarning("Request Finished with Error! " + (request.Exception != null ?
				(request.Exception.Message + "\n" + request.Exception.StackTrace) :
				"No Exception"));
			break;

			// The request aborted, initiated by the user.
			case BestHTTP.HTTPRequestStates.Aborted:
			Debug.LogWarning("Request Aborted!");
			break;

			// Connecting to the server is timed out.
			case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
			Debug.LogError("Connection Timed Out!");
			break;

			// The request didn't finished in the given time.
			case BestHTTP.HTTPRequestStates.TimedOut:
			Debug.LogError("Processing the request Timed Out!");
			break;
		}

		if ( withJsonFile ) {
			// If parsing fails, the value becomes 0, which takes the defaults below.
			Int32.TryParse(configNode["version"], out configVersion);
			// Invariant culture makes a value such as 0.75 parse the same on devices whose locale
			// uses a decimal comma.
			float.TryParse( configNode["goalProgress"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out goalProgress );

			ES2.Save( goalProgress, "goalProgress" );
			Debug.Log ("Saved goal progress");


			// prevVersion stays 1, so a remote config of version 1 or lower takes the defaults below.
			if ( prevVersion < configVersion ) {

				Debug.Log ("Response data as text: " + response.DataAsText);
                // The raw JSON is stored under the bomConfig key.
                PlayerPrefs.SetString("bomConfig", response.DataAsText);
				Debug.Log ("saved bomconfig");

				int tempVolCount;
				// A missing or unparsable volumeCount gives 0.
				Int32.TryParse(configNode["volumeCount"], out tempVolCount);
				volumeCount = tempVolCount;

				print ("Found config version: " + configNode["version"]);
				print ("Found news version: " + configNode["newsVersion"]);
				print ("Found volume Count: " + configNode["volumeCount"]);
				
				// Download unpacked volume panes for 2x
				if ( configVersion > ES2.Load<int>(configFileName + "?tag=versionTag") ) {
					// This runs when the remote version is newer than the one saved on this
					// device. For example, saved 2 and remote 3 downloads the panes, while saved 3
					// and remote 3 goes straight to the menu. SaveConfig runs at once, so the new
					// version is stored while the download is still pending.
					StartCoroutine( GetLatestVolumePanes() );
					SaveConfig ();
				} else {
					syncCanvas.ToggleWindow (false);

					StartCoroutine( mainMenuNavigation.PopulateVolumeScrolls() );
					
					mainMenuNavigation.FillMainPageBar ();

					CheckShouldRate ();
					StartCoroutine (ShowWelcomeMessage ());
				}
			}
		}
		// This branch runs when nothing usable came back or the remote version is 1 or lower.
		// Exactly one of the two branches builds the menu.
		if ( !withJsonFile || configVersion <= prevVersion ) {

            if (!PlayerPrefs.HasKey("bomConfig"))
            {
                // The bundled default is stored only when no config exists yet, so a previously
                // downloaded one is kept.
                PlayerPrefs.SetString("bomConfig", defaultBomConfig.text);
            }
            // This overwrites any goalProgress saved above with 0.25.
            ES2.Save( 0.25f, "goalProgress" );
			syncCanvas.ToggleWindow (false);

			StartCoroutine( mainMenuNavigation.PopulateVolumeScrolls() );
			
			mainMenuNavigation.FillMainPageBar ();
			CheckShouldRate ();
			StartCoroutine (ShowWelcomeMessage ());
		}
	}

	/// <summary>
	/// Language and audio levels go to the prefs file and config values to the config file, each
	/// under its own tag.
	/// </summary>
	void SavePrefs () {
		ES2.Save(selectedLanguage, userPrefsFileName + "?tag=languageTag");
		SaveAudioLevels ();
	}

	void SaveConfig () {
		ES2.Save(configVersion, configFileName + "?tag=versionTag");
		ES2.Save(volumeCount, configFileName + "?tag=volumeCountTag");
		ES2.Save(installedVolumes, configFileName + "?tag=installedVolumesTag");
	}

	public void SavePurchasedVolumes () {
	}

	void LoadPrefs () {
		selectedLanguage = ES2.Load<string>(userPrefsFileName + "?tag=languageTag");
		// The loaded levels are only kept in fields here; the audio sources get them when a slider
		// listener runs.
		narrativeVolume = ES2.Load<float> (userPrefsFileName + "?tag=narrativeVolumeTag");
		musicVolume = ES2.Load<float> (userPrefsFileName + "?tag=musicVolumeTag");
		sfxVolume = ES2.Load<float> (userPrefsFileName + "?tag=sfxVolumeTag");
	}

	void LoadConfig () {
		// Reads back what SaveConfig wrote. The array takes its saved length, and volume 1 is
		// marked installed again.
		configVersion = ES2.Load<int>(configFileName + "?tag=versionTag");
		volumeCount = ES2.Load<int>(configFileName + "?tag=volumeCountTag");
		installedVolumes = ES2.LoadArray<bool>(configFileName + "?tag=installedVolumesTag");
		installedVolumes [1] = true;
	}

	/// <summary>
	/// Fills the title bar to the saved goal progress over three seconds, after a one-second delay.
	/// </summary>
	IEnumerator AnimateTitleGoalBar() {
		yield return new WaitForSeconds (1.0f);
		DOTween.To( ()=>titleGoalBarFiller.fillAmount, x=>titleGoalBarFiller.fillAmount = x, ES2.Load<float>("goalProgress"), 3.0f ).SetEase(Ease.InOutExpo);		
	}

	/// <summary>
	/// The slider callbacks change only the live volume; SaveAudioLevels is what stores the values.
	/// </summary>
	public void narrativeSliderListener ( float value ) {
		narrativeVolume = value;
		narrativeSource1.volume = value;
		narrativeSource2.volume = value;
	}

	public void musicSliderListener ( float value ) {
		musicVolume = value;
		musicSource.volume = value;
	}

	public void sfxSliderListener ( float value ) {
		sfxVolume = value;
		sfxSource.volume = value;
		uiSfxSource.volume = value;
	}

	public void SaveAudioLevels () {
		ES2.Save( narrativeVolume, userPrefsFileName + "?tag=narrativeVolumeTag" );
		ES2.Save( musicVolume, userPrefsFileName + "?tag=musicVolumeTag" );
		ES2.Save( sfxVolume, userPrefsFileName + "?tag=sfxVolumeTag" );
	}

	public void DLCVolumeModified ( int volNum, bool exists ) {
		// volNum must be a valid index, and the whole array is written to storage on every change.
		installedVolumes [volNum] = exists;
		ES2.Save (installedVolumes, configFileName + "?tag=installedVolumesTag");
	}

	public void GenerateCrossVolumeReferences () {
		for ( int i = 0; i < volumeCount; i++ ) {

		}
	}


	/// <summary>
	/// The forward search wraps from the last index to 1, skipping 0. The backward search goes down
	/// through 0 and wraps to the last index. Example with 20 slots and volumes 1 and 3 installed:
	/// forward from 3 checks 4 to 19, wraps and returns 1. Backward from 1 checks 0, then 19 down
	/// to 3, and returns 3.
	/// </summary>
	public int GetNextAvailableVolumeNumber ( int currentVolNum, bool isForward ) {
		int availableVolume = 0;
		if ( isForward ) {
			for ( int j = currentVolNum < installedVolumes.Length-1 ? currentVolNum+1 : 1; j <= installedVolumes.Length-1; j++ ) {
				if ( installedVolumes [j] ) {
					availableVolume = j;
					return availableVolume;
				}

				if ( j == installedVolumes.Length-1 ) {
					// j is set to 0 so the loop's increment resumes the search at 1.
					j = 0;
				}
			}
		} else {
			for ( int j = currentVolNum-1; j >= 0; j-- ) {
				if ( installedVolumes [j] ) {
					availableVolume = j;
					return availableVolume;
				}
				
				if ( j == 0 ) {
					// After the decrement, the search goes on from the last index.
					j = installedVolumes.Length;
				}
			}
		}

		return 0;
	}

	void LoadMain() {
		Application.LoadLevel( "Main" );
	}

	public void DisplayDLCErrorMessage() {
		syncCanvas.ToggleWindow ( true, I2.Loc.LocalizationManager.GetTermTranslation("download_dlc_error"), false, "standardInform", delegate() {
			syncCanvas.ToggleWindow( false );
		});
	}
}
