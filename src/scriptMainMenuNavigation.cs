/*
 * Runs a main menu by moving one camera, storyCamera, between fixed positions while menuState
 * records where it is, then hands off to a story, build-a-scene, bingo or paint mode and later
 * returns. Start instantiates the MainMenu prefab from Resources and looks up its panes and labels
 * by path. Every mode launch destroys that prefab, so DestroyContent rebuilds it the same way on
 * the way back. Volume 1 content comes from Resources, while higher volumes are built from asset
 * bundles fetched through DownloadManager, whose WWW handles are unloaded and disposed after use.
 * A loading-image fill tween covers each hand-off, and its OnComplete callbacks chain the steps:
 * click handler, SetLoadingScreen, mode loader, then RemoveLoadingScreen or
 * SetLoadingScreen(false).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using SimpleJSON;
using System.Text;
using System.Linq;

/// <summary>
/// Script main menu navigation.
/// </summary>
public class scriptMainMenuNavigation : MonoBehaviour
{
/// <summary>
/// The MENU_STATE.
/// </summary>
public enum MENU_STATE {TITLE, VOLUME_SELECT, PLAY_SELECT, STORY_SELECT, IN_STORY, IN_GAME, SUPPORT_US, PARENTS_SECTION}

    [Header("Script References")]
    /// <summary>
    /// The content flow manager.
    /// </summary>
    public scriptContentFlowManager contentFlowManager;
    /// <summary>
    /// The script pulldown menu.
    /// </summary>
    public scriptPulldownMenu scriptPulldownMenu;
    /// <summary>
    /// The narrative handler.
    /// </summary>
    public scriptNarrativeHandler narrativeHandler;
    /// <summary>
    /// The page drag.
    /// </summary>
    public scriptPageDrag pageDrag;

    [Header ("Object References")]
    /// <summary>
    /// The story camera.
    /// </summary>
    public Transform storyCamera;
    /// <summary>
    /// The content flow manager GO.
    /// </summary>
    public GameObject contentFlowManagerGO;
    /// <summary>
    /// The camera drag.
    /// </summary>
    public GameObject cameraDrag;
    /// <summary>
    /// The volume scrolls.
    /// </summary>
    public Transform volumeScrolls;
    /// <summary>
    /// The volume scroll prefab.
    /// </summary>
    public GameObject volumeScrollPrefab;
    /// <summary>
    /// The story pane.
    /// </summary>
    public SpriteRenderer storyPane;
    /// <summary>
    /// The play mode pane.
    /// </summary>
    public GameObject playModePane;
    /// <summary>
    /// The story footer.
    /// </summary>
    public GameObject storyFooter;
    /// <summary>
    /// The menu clip.
    /// </summary>
    public AudioClip menuClip;
    /// <summary>
    /// The exit button.
    /// </summary>
    public GameObject ExitButton;
    /// <summary>
    /// The story sticker button.
    /// </summary>
    public GameObject StoryStickerButton;


    [Header("Build A Scene")]
    /// <summary>
    /// The build a scene stage.
    /// </summary>
    public GameObject buildASceneStage;
    /// <summary>
    /// The open BS sticker button.
    /// </summary>
    public GameObject openBSStickerButton;
    /// <summary>
    /// The build a scene toolbar.
    /// </summary>
    public CanvasGroup buildASceneToolbar;

    [Header("Major Mode Objects")]
    /// <summary>
    /// The bingo mode prefab.
    /// </summary>
    public GameObject bingoModePrefab;

    [Header("UI References")]
    /// <summary>
    /// The left volume arrow.
    /// </summary>
    public tk2dSprite leftVolumeArrow;
    /// <summary>
    /// The right volume arrow.
    /// </summary>
    public tk2dSprite rightVolumeArrow;

    [Header("Main Menu UI Refs")]
    /// <summary>
    /// The loading image filler.
    /// </summary>
    public Image loadingImageFiller;
    /// <summary>
    /// The first story donate section fill bar.
    /// </summary>
    public Image mainPageGoalBarFiller;
    /// <summary>
    /// The donate page progress bar.
    /// </summary>
    public Image donatePageGoalBarFiller;
    /// <summary>
    /// The pulldown menu.
    /// </summary>
    public RectTransform pulldownMenu;
    /// <summary>
    /// The sync canvas.
    /// </summary>
    public SyncCanvas syncCanvas;

    [Header ("Story UI Refs")]
    /// <summary>
    /// The narrative canvas.
    /// </summary>
    public GameObject narrativeCanvas;
    /// <summary>
    /// The speech canvas.
    /// </summary>
    public GameObject speechCanvas;

    [Header ("Back Button Positions")]
    /// <summary>
    /// The back button position.
    /// </summary>
    public Vector2 backButtonInPos;
    /// <summary>
    /// The back button off screen position.
    /// </summary>
    public Vector2 backButtonOutPos;

	[Header ("Positions")]
    /// <summary>
    /// The title position.
    /// </summary>
    public Vector2 titlePos;
    /// <summary>
    /// The donation position.
    /// </summary>
    public Vector2 donationPos;
    /// <summary>
    /// The volume position.
    /// </summary>
    public Vector2 volumePos;
    /// <summary>
    /// The story position.
    /// </summary>
    public Vector2 storyPos;
    /// <summary>
    /// The parents section position.
    /// </summary>
    public Vector2 parentsSectionPos;

	[Header ("Durations")]
    /// <summary>
    /// The menu tween duration.
    /// </summary>
    public float menuTweenDuration;
    /// <summary>
    /// The volume tween duration.
    /// </summary>
    public float volumeTweenDuration;


	[Header ("Easing")]
    /// <summary>
    /// The type of the ease.
    /// </summary>
    public Ease easeType;
    /// <summary>
    /// The type of the volume scroll ease.
    /// </summary>
    public Ease volumeScrollEaseType;

	[Header ("Story Spawning")]
    /// <summary>
    /// The story spawn position.
    /// </summary>
    public Vector2 storySpawnPos;

	[Header ("Settings and Info")]
    /// <summary>
    /// The general settings canvas group.
    /// </summary>
    public CanvasGroup settingsCanvasGroup;
    /// <summary>
    /// The info canvas group.
    /// </summary>
    public CanvasGroup infoCanvasGroup;
	/// <summary>
	/// The settings scrim.
	/// </summary>
	public GameObject siScrim;

	[Header ("Settings and Info Animations")]
	/// <summary>
	/// The si scale factor.
	/// </summary>
	public float siScaleFactor = 0.8f;
	/// <summary>
	/// The si scale duration.
	/// </summary>
	public float siScaleDuration = 0.35f;
	/// <summary>
	/// The si fade duration.
	/// </summary>
	public float siFadeDuration=0.35f;
	/// <summary>
	/// The si start delay.
	/// </summary>
	public float siStartDelay = 0.1f;

    [Header ("Settings Sliders")]
    /// <summary>
    /// The narrative slider.
    /// </summary>
    public Slider narrativeSlider;
    /// <summary>
    /// The sfx slider.
    /// </summary>
    public Slider sfxSlider;
    /// <summary>
    /// The music slider.
    /// </summary>
    public Slider musicSlider;

	[Header("Story Labels")]
	/// <summary>
	/// The story name label for the 1st story.
	/// </summary>
	public TMPro.TextMeshPro story1Label;
	/// <summary>
	/// The story name label for the 2nd story.
	/// </summary>
	public TMPro.TextMeshPro story2Label;
	/// <summary>
	/// The story name label for the 3rd story.
	/// </summary>
	public TMPro.TextMeshPro story3Label;
	/// <summary>
	/// The story name label for the 4th story.
	/// </summary>
	public TMPro.TextMeshPro story4Label;

	[Header ("Donate Header Text")]
	/// <summary>
	/// The donate header text.
	/// </summary>
	public TMPro.TextMeshPro titleDonateHeader;
    /// <summary>
    /// Shown whenever the main menu is built and hidden when a story loads.
    /// </summary>
    public GameObject characterReel;

    /// <summary>
    /// Set while LoadResourceVolume runs and cleared again in LoadVolume.
    /// </summary>
    private bool loadingStory;
    /// <summary>
    /// The instantiated story prefab. LoadStory and LoadResourceVolume destroy any previous one
    /// before making a new one, and DestroyContent destroys it when leaving story or sticker mode.
    /// </summary>
    private GameObject storyContainer;

    /// <summary>
    /// 1-based index of the volume scroll in view. The arrows keep it between 1 and gamestate
    /// volumeCount, and it names the V{n} bundles that DownloadVolumeBundle fetches.
    /// </summary>
    private int volumeInView = 1;
    /// <summary>
    /// Instance of the bingo or paint prefab, destroyed by DestroyContent when that mode is left.
    /// </summary>
    private GameObject activeModePrefab;
    /// <summary>
    /// A new SupportSection instance is made on each visit; BackButtonClicked destroys it after the
    /// camera has moved away.
    /// </summary>
    private GameObject supportScreenReference;
	/// <summary>
	/// The live MainMenu instance. Every mode launch destroys it and BuildMainMenu replaces it.
	/// </summary>
	private GameObject MainMenuReference;

    /// <summary>
    /// ES2 file holding the saved slider levels, read with "?tag=" suffixes in ToggleModal.
    /// </summary>
    private string userPrefsFileName = "bomPrefs.txt";

	public Texture2D socialMediaImage;

    /// <summary>
    /// The state of the menu.
    /// </summary>
    public MENU_STATE menuState;
    /// <summary>
    /// Kept so that a fill still running can be killed before the donate bar is reset to zero.
    /// </summary>
    private Tweener barFillingTweener;
    /// <summary>
    /// Modal fade tween; ToggleModal ignores clicks while it plays.
    /// </summary>
    private Tweener settingsTweener;
    /// <summary>
    /// Strip scroll tween; the arrow handlers ignore clicks while it plays.
    /// </summary>
    private Tweener volumeScrollTweener;
    /// <summary>
    /// Remembered on open so that closing acts on the same canvas group, whichever button triggers
    /// the close.
    /// </summary>
    private CanvasGroup currentOpenModal;
    /// <summary>
    /// Reparsed from the bomConfig PlayerPrefs string each time a volume scroll is generated;
    /// PopulateStoryPane leaves the labels unchanged while it is null.
    /// </summary>
    private JSONNode bomConfigNode;
    /// <summary>
    /// Camera tween started by the back button; further back presses are ignored while it plays.
    /// </summary>
    private Tweener backTweener;
    /// <summary>
    /// Story pane art from the last volume selection. It comes from Resources for volume 1 and from
    /// the manager bundle otherwise.
    /// </summary>
    private Sprite lastSelectedStoryPaneSprite;
    /// <summary>
    /// True from the start of ExitToMenu until ReturnToMenuComplete, so that a second exit or
    /// HideNarrativePanel cannot act partway through.
    /// </summary>
    [HideInInspector]
    public bool isExitingToMenu;

    private void Awake()
    {
    }

    void Start()
    {
        // The exit and sticker buttons belong to in-mode screens, so they start hidden; the mode
        // loaders show them again.
        ExitButton.SetActive(false);
        StoryStickerButton.SetActive(false);
        BuildMainMenu();
    }

    /// <summary>
    /// Builds the main menu.
    /// </summary>
    void BuildMainMenu()
    {
        // Loaded fresh from Resources each time because mode launches destroy the instance.
        // SetupReferences must follow so that the pane fields point at the new copy.
        MainMenuReference = Instantiate( Resources.Load("MainMenu", typeof(GameObject))) as GameObject;
        SetupReferences();
        characterReel.SetActive(true);
    }

    void SetupReferences()
    {
        // These overwrite any Inspector values with children of the new instance. A path that
        // doesn't match the prefab makes Find return null, and the following .gameObject or
        // GetComponent call then throws.
        playModePane = MainMenuReference.transform.Find("PlayModePane").gameObject;
        volumeScrolls = MainMenuReference.transform.Find("VolumeSelectPane/VolumeScrolls");
        storyPane =  MainMenuReference.transform.Find("StorySelectPane/StoryPane").GetComponent<SpriteRenderer>();
        leftVolumeArrow =  MainMenuReference.transform.Find("VolumeSelectPane/ArrowLeft").GetComponent<tk2dSprite>();
        rightVolumeArrow = MainMenuReference.transform.Find("VolumeSelectPane/ArrowRight").GetComponent<tk2dSprite>();
        story1Label = MainMenuReference.transform.Find("StorySelectPane/StoryLabel1").GetComponent<TMPro.TextMeshPro>();
        story2Label = MainMenuReference.transform.Find("StorySelectPane/StoryLabel2").GetComponent<TMPro.TextMeshPro>();
        story3Label = MainMenuReference.transform.Find("StorySelectPane/StoryLabel3").GetComponent<TMPro.TextMeshPro>();
        story4Label = MainMenuReference.transform.Find("StorySelectPane/StoryLabel4").GetComponent<TMPro.TextMeshPro>();
    }

    // Update is called once per frame
    void Update()
    {
        // Unity also reports the Android back key as Escape, so both keys act as the back button.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            BackButtonClicked();
        }
    }

    /// <summary>
    /// Story Mode is clicked from the scene, to trigger the show of available volumes.
    /// </summary>
    public void StoryModeClicked()
    {
        // A repeat click is ignored so it cannot restart the camera tween.
        if (menuState == MENU_STATE.VOLUME_SELECT) { return; }
        playModePane.SetActive(false);
        menuState = MENU_STATE.VOLUME_SELECT;
        // Story and play selection share the camera spot volumePos; playModePane being on or off
        // decides which content shows there.
        storyCamera.DOMoveX(volumePos.x, menuTweenDuration).SetEase(easeType);
    }

    /// <summary>
    /// Play Mode is clicked from the scene, to trigger the Play Mode Section
    /// </summary>
    public void PlayModeClicked()
    {
        if (menuState == MENU_STATE.PLAY_SELECT) { return; }
        playModePane.SetActive(true);
        menuState = MENU_STATE.PLAY_SELECT;
        storyCamera.DOMoveX(volumePos.x, menuTweenDuration).SetEase(easeType);
    }

    /// <summary>
    /// Feed Parents Section is clicked from the menu, to trigger the Feed Parents section.
    /// </summary>
    public void ParentsSectionClicked()
    {
        // Ignored while already on the support screen, so a second instance is not created.
        if ( menuState == MENU_STATE.SUPPORT_US ) { return; }
        menuState = MENU_STATE.SUPPORT_US;
        supportScreenReference = Instantiate(Resources.Load("SupportSection", typeof(GameObject))) as GameObject;
        supportScreenReference.name = "SupportSection";
        // The last fill may belong to the main-page bar. Killing it stops that tween from writing
        // while the donate bar restarts from zero.
        if(barFillingTweener != null && barFillingTweener.IsPlaying())
        {
            barFillingTweener.Kill();
        }
        donatePageGoalBarFiller.fillAmount = 0f;
        // The bar starts filling only after the camera arrives, so the whole fill can be seen.
        storyCamera.DOMoveY ( parentsSectionPos.y, menuTweenDuration).SetEase ( easeType).OnComplete (() =>{
            FillDonationPageBar( donatePageGoalBarFiller);
        });
    }

    /// <summary>
    /// Fills the title-page bar to the same saved progress as the donate page.
    /// </summary>
    public void FillMainPageBar()
    {
       FillDonationPageBar( mainPageGoalBarFiller);
    }

    /// <summary>
    /// Fill bar for donation progress.
    /// </summary>
    /// <param name="bar">Bar.</param>
    private void FillDonationPageBar( Image bar)
    {
        // The target comes from ES2 storage. Because fillAmount is 0 to 1, a stored 0.4 fills the
        // bar to 40% over 3 seconds, and the OutBack ease can briefly overshoot that value.
        float goalProgress = ES2.Load<float>("goalProgress");
        // Stored so that ParentsSectionClicked can kill the tween if it is still running.
        barFillingTweener = DOTween.To(()=> bar.fillAmount, x=> bar.fillAmount=x, goalProgress, 3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Donate now clicked
    /// </summary>
    public void DonateNowClicked()
    {
        print("Donate Now Clicked");
        string url = string.Empty;
        // Spaces in the localized description become %20 so the text can sit in the query string;
        // no other characters are escaped.
        string description = I2.Loc.LocalizationManager.GetTermTranslation("paypal_description").Replace(" ", "%20");
        string business = "donations@studio.example";
        string item_name = description;
        string cc = "US";
        string currency_code = "USD";

        // Builds a PayPal donations URL from the business, locale, item name and currency values
        // and hands it to the platform to open.
        url = url + "https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=" + business + "&lc=" + cc + "&item_name=" + item_name + "&currency_code=" + currency_code + "&bn=PP%2dDonationsBF";
        Application.OpenURL(url);
    }

    public void FacebookClicked()
    {
			// Each platform has its own share path; on any other platform only the log line runs.
			if ( Application.platform == RuntimePlatform.Android )
			{
				// On Android, a share intent carries the localized header and body text plus
				// socialMediaImage, aimed at the named package.
				AndroidSocialGate.StartShareIntent(I2.Loc.LocalizationManager.GetTermTranslation("facebook_share_header"), I2.Loc.LocalizationManager.GetTermTranslation("facebook_share_body") , socialMediaImage, "facebook.katana" /* optional package*/ );
			}

			if ( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				// On iOS, the Facebook post sends only the image, with empty text.
				IOSSocialManager.Instance.FacebookPost(string.Empty, null, socialMediaImage);
			}
			print("Facebook Clicked");
    }

	public void TwitterClicked()
	{
		if ( Application.platform == RuntimePlatform.Android )
		{
			// Same as the Facebook share, but with the Twitter text and package name.
			AndroidSocialGate.StartShareIntent(I2.Loc.LocalizationManager.GetTermTranslation("twitter_share_header"), I2.Loc.LocalizationManager.GetTermTranslation("twitter_share_body") , socialMediaImage, "twi" /* optional package*/ );
		}

		if ( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			// On iOS, the Twitter post includes the localized body text along with the image.
			IOSSocialManager.Instance.TwitterPost(I2.Loc.LocalizationManager.GetTermTranslation("twitter_share_body"), null, socialMediaImage);
		}
		print("Twitter Clicked");
	}

    /// <summary>
    /// Loads the volume of the specific volume number.
    /// </summary>
    public void VolumeScrollClicked()
    {
        // Ignored once the story pane is already showing.
        if (menuState == MENU_STATE.STORY_SELECT) {return;}
        int scrollVolumeNumber = volumeInView; //since we already incremented the volume when the left or right arrow is clicked
        // The chosen volume becomes the game-wide volume, which PopulateStoryPane and the story
        // loaders read.
        gamestate.Instance.volumeNumber = scrollVolumeNumber;

        // Volume 1 ships in Resources; every higher volume needs downloaded asset bundles.
        if(scrollVolumeNumber > 1)
	    {
            // The prompt is skipped only when all six bundles of the volume are cached: four story
            // contents, animal sfx and manager. In that case DownloadVolumeBundle starts straight
            // away, without stopping other downloads.
            if(DownloadManager.Instance.IsBundleCached("V"+scrollVolumeNumber+"S1Content.assetBundle")&&DownloadManager.Instance.IsBundleCached("V"+scrollVolumeNumber+"S2Content.assetBundle")&&DownloadManager.Instance.IsBundleCached("V"+scrollVolumeNumber+"S3Content.assetBundle")&&DownloadManager.Instance.IsBundleCached("V"+scrollVolumeNumber+"S4Content.assetBundle")&& DownloadManager.Instance.IsBundleCached("V"+scrollVolumeNumber+"AnimalSfx.assetBundle")&& DownloadManager.Instance.IsBundleCached("V"+scrollVolumeNumber+"Manager.assetBundle"))
            {
                StartCoroutine(DownloadVolumeBundle());
            }
            else
            {
                string promptText = I2.Loc.LocalizationManager.GetTermTranslation("download_request");
                // Otherwise the sync window asks first. Its first callback only closes the window;
                // the second closes it and starts a fresh download.
                syncCanvas.ToggleWindow( true, promptText, false, "downloadContent", ()=> 
                {
                    syncCanvas.ToggleWindow( false, string.Empty, false, string.Empty);
                }, ()=> 
                {
                    syncCanvas.ToggleWindow( false, string.Empty, false, string.Empty);
                    StartCoroutine(DownloadVolumeBundle(true));
                });
            }
	    }
	    else
	    {
            // Volume 1 picks its story pane sprite by the saved resolution suffix; for example,
            // "2x" loads volume1StoriesPane@2x.
            string selectedResolution = ES2.Load<string>("selectedResolution"); // fetch selected volume resolution
            lastSelectedStoryPaneSprite = Resources.Load("volume1StoriesPane@" + selectedResolution, typeof(Sprite)) as Sprite;
            PopulateStoryPane();
            menuState = MENU_STATE.STORY_SELECT;
		    // The state changes at once, but the camera reaches the story pane only after
		    // menuTweenDuration.
		    storyCamera.DOMoveX(storyPos.x, menuTweenDuration).SetEase(easeType);
	    }
        print ("selected volume: " + scrollVolumeNumber);
    }

    void PopulateStoryPane()
    {
        // Reuses whatever sprite the last volume selection stored; DestroyContent relies on this
        // to restore the pane after a story.
        storyPane.sprite = lastSelectedStoryPaneSprite;
        ScaleObjectByResolution( storyPane.transform);

        // The labels need the config that GenerateVolumeScroll parses; until a scroll has been
        // generated, they keep their previous text.
        if(bomConfigNode==null) {return;}
        // Reads storyNames, then vol{volumeNumber}, then the current language, then story1 to
        // story4. For example, volume 2 in Spanish reads storyNames.vol2.Spanish.story1.
        story1Label.text = (string)bomConfigNode["storyNames"]["vol" + gamestate.Instance.volumeNumber][I2.Loc.LocalizationManager.CurrentLanguage]["story1"];
        story2Label.text = (string)bomConfigNode["storyNames"]["vol" + gamestate.Instance.volumeNumber][I2.Loc.LocalizationManager.CurrentLanguage]["story2"];
        story3Label.text = (string)bomConfigNode["storyNames"]["vol" + gamestate.Instance.volumeNumber][I2.Loc.LocalizationManager.CurrentLanguage]["story3"];
        story4Label.text = (string)bomConfigNode["storyNames"]["vol" + gamestate.Instance.volumeNumber][I2.Loc.LocalizationManager.CurrentLanguage]["story4"];
    }

    public IEnumerator PopulateVolumeScrolls()
    {
        // Volumes 2 and up take their scroll art from this bundle, so the download must finish
        // before any scroll is generated.
        string bundleFile = "VolumePanes2x.assetBundle";
        yield return StartCoroutine(DownloadManager.Instance.WaitDownload(bundleFile));
        GenerateVolumeScroll(1);
        // One scroll is made per volume up to volumeCount, each 5 units further right in the
        // strip.
        for(int j=2; j<=gamestate.Instance.volumeCount; j++)
        {
            GenerateVolumeScroll(j);
        }
        // The strip starts on the last chosen volume, shifted 5 units left per volume; for
        // example, volume 3 puts the strip at x = -10.
        volumeInView = gamestate.Instance.volumeNumber;
        volumeScrolls.localPosition = new Vector2((volumeInView -1)*5*-1, volumeScrolls.position.y);
        // Hides the arrow that has nowhere to go. With only one volume, the first branch runs and
        // only the left arrow is hidden.
        if(volumeInView == 1)
        {
            leftVolumeArrow.color = new Color(1,1,1,0);
        }
        else if(volumeInView == gamestate.Instance.volumeCount)
        {
            rightVolumeArrow.color = new Color(1,1,1,0);
        }
        // Unload(false) frees the bundle but keeps the sprites already assigned to the scrolls.
        // The WWW is then disposed and orphaned assets released.
        DownloadManager.Instance.GetWWW(bundleFile).assetBundle.Unload(false);
        DownloadManager.Instance.DisposeWWW(bundleFile);
        Resources.UnloadUnusedAssets();
    }

    void GenerateVolumeScroll(int volumeNumber)
    {
        // Scroll art is always the 2x variant; ScaleObjectByResolution then sets the displayed
        // scale from the saved resolution.
        string resolution = "2x";
        GameObject vol = Instantiate(volumeScrollPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        if( volumeNumber == 1 )
        {
            vol.GetComponent<SpriteRenderer>().sprite = Resources.Load("volume" + volumeNumber + "@" + resolution, typeof(Sprite)) as Sprite;

        }
        else
        {
            string assetFile = "VolumePanes2x.assetBundle";
            // Depends on PopulateVolumeScrolls having waited for this bundle before the loop
            // starts.
            WWW assetBundleWWW = DownloadManager.Instance.GetWWW(assetFile);
            AssetBundle assetBundle = assetBundleWWW.assetBundle;

            vol.GetComponent<SpriteRenderer>().sprite = assetBundle.LoadAsset<Sprite>("volume" + volumeNumber + "@" + resolution);
        }
        vol.transform.parent = volumeScrolls;
        // Volume n sits at x = (n-1)*5 in the strip; for example, volume 4 sits at 15, which
        // matches the 5-unit arrow steps.
        vol.transform.localPosition = new Vector2(volumeNumber == 1 ? 0 : (volumeNumber - 1) * 5, 0);
        ScaleObjectByResolution( vol.transform);

        // The config is parsed again for every scroll, and the result also feeds
        // PopulateStoryPane's labels.
        bomConfigNode = JSON.Parse(PlayerPrefs.GetString("bomConfig"));
        // volumeNames[language] is an array indexed by n-1 whose element holds a "vol{n}" key. For
        // example, volume 2 in English reads volumeNames.English[1].vol2 into the scroll's first
        // child label.
        vol.transform.GetChild(0).GetComponent<TMPro.TextMeshPro>().text = (string)bomConfigNode["volumeNames"][I2.Loc.LocalizationManager.CurrentLanguage][volumeNumber-1]["vol" + volumeNumber];
        // The donate header names the next volume from the config; every scroll writes the same
        // value to it.
        titleDonateHeader.text = I2.Loc.LocalizationManager.GetTermTranslation("volume") + " " + (string)bomConfigNode["nextVolume"];
    }

    IEnumerator DownloadVolumeBundle(bool isFreshDownload = false)
    {
        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on during the download;
        // -2, SystemSetting, restores the default on both exits below.
        Screen.sleepTimeout = -1;
        if(isFreshDownload)
        {
            // A fresh download first stops every download, then waits for the prompt window to
            // finish closing (its scale duration plus 0.25 s) before reopening it as a progress
            // window.
            DownloadManager.Instance.StopAll();
            yield return new WaitForSeconds(syncCanvas.syncScaleDuration+0.25f);
            syncCanvas.ToggleWindow( true, I2.Loc.LocalizationManager.GetTermTranslation("downloading_volume")+volumeInView, true, string.Empty);
        }
        // Bundle names follow V{volume}. For example, volume 2 gives V2Manager.assetBundle,
        // V2AnimalSfx.assetBundle and V2S1Content.assetBundle through V2S4Content.assetBundle.
        string managerURL = string.Format("V{0}Manager.assetBundle", volumeInView);
		string animalSfxURL = string.Format("V{0}AnimalSfx.assetBundle", volumeInView);
        string story1URL = string.Format("V{0}S{1}Content.assetBundle", volumeInView, 1);
        string story2URL = string.Format("V{0}S{1}Content.assetBundle", volumeInView, 2);
        string story3URL = string.Format("V{0}S{1}Content.assetBundle", volumeInView, 3);
        string story4URL = string.Format("V{0}S{1}Content.assetBundle", volumeInView, 4);
        string[] bundlesToProgress = new string[] {managerURL, animalSfxURL, story1URL, story2URL, story3URL, story4URL };
        // The number after each name is passed to DownloadManager as given: 9 for the manager, 8
        // for animal sfx and 0 to 3 for the stories.
        DownloadManager.Instance.StartDownload(managerURL, 9);
		DownloadManager.Instance.StartDownload(animalSfxURL, 8);
        DownloadManager.Instance.StartDownload(story1URL, 0);
        DownloadManager.Instance.StartDownload(story2URL, 1);
        DownloadManager.Instance.StartDownload(story3URL, 2);
        DownloadManager.Instance.StartDownload(story4URL, 3);

        // Polls once per frame until each of the six bundles has either a WWW or an error, showing
        // their combined progress on the sync window bar.
        while ((DownloadManager.Instance.GetWWW(story1URL) == null && DownloadManager.Instance.GetError(story1URL) == null)
        || (DownloadManager.Instance.GetWWW(story2URL) == null && DownloadManager.Instance.GetError(story2URL) == null)
        || (DownloadManager.Instance.GetWWW(story3URL) == null && DownloadManager.Instance.GetError(story3URL) == null)
        || (DownloadManager.Instance.GetWWW(story4URL) == null && DownloadManager.Instance.GetError(story4URL) == null)
		|| (DownloadManager.Instance.GetWWW(managerURL) == null && DownloadManager.Instance.GetError(managerURL) == null)
		|| (DownloadManager.Instance.GetWWW(animalSfxURL) == null && DownloadManager.Instance.GetError(animalSfxURL) == null))
		{
			syncCanvas.progressBar.fillAmount = DownloadManager.Instance.ProgressOfBundles(bundlesToProgress);
			print ("progress of download: " + DownloadManager.Instance.ProgressOfBundles(bundlesToProgress));
            yield return null;
        }
		// The first story's bundle and the manager decide whether to go on. When either has no
		// WWW, the DLC error notice takes over the window, and its okay closes it.
		if (DownloadManager.Instance.GetWWW(story1URL) == null || DownloadManager.Instance.GetWWW(managerURL) == null)
		{
			gamestate.Instance.DisplayDLCErrorMessage();
			Screen.sleepTimeout = -2;
			yield break;
		} 

		// Only reached when the manager and first-story bundles both arrived; the volume is
		// reported to gamestate with true.
		gamestate.Instance.DLCVolumeModified(volumeInView, true);
		WWW managerWWW = DownloadManager.Instance.GetWWW(managerURL);
		AssetBundle bundle = managerWWW.assetBundle;
		// For volumes above 1, the stories-pane sprite comes from the manager bundle; for example,
		// volume 2 loads volume2StoriesPane@2x.
		lastSelectedStoryPaneSprite = bundle.LoadAsset("volume" + gamestate.Instance.volumeNumber + "StoriesPane@2x" ,typeof(Sprite)) as Sprite;
		PopulateStoryPane();

		syncCanvas.ToggleWindow( false, string.Empty, false, string.Empty);
		// The state changes before the camera tween, so a back press during the move already
		// returns to volume select.
		menuState = MENU_STATE.STORY_SELECT;

		storyCamera.DOMoveX(storyPos.x, menuTweenDuration).SetEase(easeType);
        Screen.sleepTimeout = -2;
    }

    IEnumerator LoadDLCVolumeBundle()
    {
        int volumeNumber = gamestate.Instance.volumeNumber;
        int storyNumber = gamestate.Instance.storyNumber;
        // For example, volume 2 story 3 needs V2S3Content.assetBundle and V2AnimalSfx.assetBundle
        // and instantiates V2S3_Container@2x from the content bundle.
        string contentURL = string.Format("V{0}S{1}Content.assetBundle", volumeNumber, storyNumber);
        string animalBundleFile = string.Format("V{0}AnimalSfx.assetBundle", gamestate.Instance.volumeNumber);
        string storyName = "V" + volumeNumber + "S" + storyNumber + "_Container@2x";     

        // Both waits finish before GetWWW is read. The animal bundle is only waited on here and is
        // not opened in this method.
        yield return StartCoroutine(DownloadManager.Instance.WaitDownload(contentURL));
        yield return StartCoroutine(DownloadManager.Instance.WaitDownload(animalBundleFile));

        WWW www = DownloadManager.Instance.GetWWW(contentURL);
        AssetBundle bundle =  www.assetBundle;
        GameObject prefabObject = bundle.LoadAsset<GameObject>(storyName);
        storyContainer = Instantiate(prefabObject, storySpawnPos, Quaternion.identity) as GameObject; 
        // The footer is placed from the container's page count, so the container must exist first.
        LoadStoryFooter();

        // The flow manager reads this container when LoadVolume runs next.
        contentFlowManager.volumeContainer = storyContainer.GetComponent<scriptVolumeContainer>();
        LoadVolume();
    }

	IEnumerator LoadResourceVolume()
	{
        loadingStory = true;
        yield return null;
        if (storyContainer != null)
        {
            Destroy(storyContainer);
        }
        // Resources path built from the game state; for example, volume 1 story 2 loads
        // Volume1/StoryContainers/V1S2_Container@2x.
        storyContainer = Instantiate(Resources.Load("Volume" + gamestate.Instance.volumeNumber +"/StoryContainers/V" + gamestate.Instance.volumeNumber + "S" + gamestate.Instance.storyNumber  + "_Container@2x", typeof(GameObject)), storySpawnPos, Quaternion.identity) as GameObject;
        LoadStoryFooter();
        contentFlowManager.volumeContainer = storyContainer.GetComponent<scriptVolumeContainer>();
        LoadVolume();
    }

    void LoadStoryFooter()
    {
        int scrollingPages = storyContainer.GetComponent<scriptVolumeContainer>().pageContainers.Length;
        // Footer x is pages × (half page width + gap). For example, 4 pages with width 10 and gap
        // 1 give 4×(5+1) = 24, at the spawn height.
        storyFooter.transform.position = new Vector2( scrollingPages*(gamestate.Instance.pageWidth * 0.5f + gamestate.Instance.pageGapWidth), storySpawnPos.y);
    }

    void LoadVolume()
    {   
        // The flow manager loads the volume before its object is activated. Hiding the loading
        // screen then also brings back the pulldown and the narrative.
        contentFlowManager.LoadVolume();
        contentFlowManagerGO.SetActive( true);
        SetLoadingScreen(false);
        loadingStory = false;
    }

    /// <summary>
    /// Loads the story at given index, "arg" from the GameObject param that is sent. GameObject name: StoryPlate_1 "1 being the arg"
    /// </summary>
    /// <param name="objectTransform">Object transform.</param>
    public void StoryClicked( Transform objectTransform)
    {
        // Blocks a second story click while one is loading or shown.
        if (menuState == MENU_STATE.IN_STORY) {return;}
        menuState = MENU_STATE.IN_STORY;
        int storyNumber = 1;
        string objName = objectTransform.name;
        // The last character of the clicked object's name is the story number; for example,
        // StoryPlate_3 gives 3. A non-digit makes TryParse set 0.
        int.TryParse(objName.Substring(objName.Length -1,1),out storyNumber);
        gamestate.Instance.storyNumber = storyNumber;
        gamestate.Instance.selectedMode = "StoryMode";

        // The loading fill must cover the screen before LoadStory tears down the menu, so
        // LoadStory runs as the fill's completion callback.
        contentFlowManager.Initialize();
        scriptPulldownMenu.HideMenu(true);
        SetLoadingScreen(true, LoadStory);
    }

    public void SetLoadingScreen(bool enabled, System.Action callback = null)
    {
        if (enabled)
        {
            loadingImageFiller.gameObject.SetActive(true);
            // Fills over 1 second and then runs the callback; the image is activated first so the
            // fill can be seen.
            DOTween.To(()=> loadingImageFiller.fillAmount, x=> loadingImageFiller.fillAmount=x, 1f, 1F).OnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
        } 
        else
        {
            // The hide path tweens the fill back to 0 but leaves the image active;
            // RemoveLoadingScreen is the path that also deactivates it.
            DOTween.To(()=> loadingImageFiller.fillAmount, x=> loadingImageFiller.fillAmount=x, 0f, 1F).OnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            // The pulldown and narrative come back at once rather than after the fade;
            // ToggleNarrativeText only acts inside a story.
            scriptPulldownMenu.HideMenu (false);
            ToggleNarrativeText(true);
        }
    }

    public void RemoveLoadingScreen(bool showPulldown=true)
    {
        // After the fill empties, the image is deactivated and, if asked, the pulldown menu is
        // shown.
        DOTween.To(()=> loadingImageFiller.fillAmount, x=> loadingImageFiller.fillAmount=x, 0f, 1F).OnComplete(() =>
            {
                SetLoadingScreenInactive();
                if (showPulldown)
                {
                    scriptPulldownMenu.HideMenu(false);
                }
            });
    }

	public void LoadStory()
	{
		// The menu instance is destroyed and unused assets released before the story container is
		// built.
		Destroy(MainMenuReference);
        characterReel.SetActive(false);
        if (storyContainer != null)
        {
            Destroy(storyContainer);
            storyContainer = null;
        }
        Resources.UnloadUnusedAssets();

		// Volume 1 builds from Resources and other volumes from downloaded bundles; both
		// coroutines end in LoadVolume.
		if (gamestate.Instance.volumeNumber == 1)
		{
        	StartCoroutine("LoadResourceVolume");
		} 
		else
		{
        	StartCoroutine("LoadDLCVolumeBundle");
		}
		// The camera jumps to x = 0 at story height while the loading fill still covers the
		// screen.
		storyCamera.position = new Vector3(0, storySpawnPos.y, storyCamera.transform.position.z);

	    pageDrag.Initialize();
		cameraDrag.SetActive(true);
        narrativeCanvas.SetActive(true);
        speechCanvas.SetActive(true);
		ExitButton.SetActive(true);
		StoryStickerButton.SetActive(true);
	}
    
    void SetLoadingScreenInactive()
    {
        loadingImageFiller.gameObject.SetActive(false);
    }

/// <summary>
/// Build a scene button is clicked.
/// </summary>
    public void BuildASceneModeClickHandler()
    {
        // Shares IN_GAME with bingo and paint, so any mode launch blocks the others until
        // DestroyContent changes the state.
        if (menuState == MENU_STATE.IN_GAME) {return;}
        menuState = MENU_STATE.IN_GAME;

        gamestate.Instance.selectedMode = "BuildAScene";
        buildASceneStage.SetActive(true);
        SetLoadingScreen(true, BuildASceneModeClicked);
    }

    public void BuildASceneModeClicked ()
    {
        // Fixed camera spot, also used by bingo mode.
        storyCamera.position = new Vector3(5.7f, -3.6f, storyCamera.transform.position.z);

        // The background is parented under BSStickerPage at its origin; DestroyContent later
        // removes that page's first child.
        var background = Instantiate( Resources.Load("Volume1/BuildASceneContainers/Volume1BuildAScene@2x")) as GameObject;
        background.transform.parent = contentFlowManager.BSStickerPage;
        background.transform.localPosition = Vector2.zero;

        openBSStickerButton.SetActive(true);
        ExitButton.SetActive(true);
        contentFlowManager.trashcan.SetActive(true);

        // Menu music fades over 1 s, then stops and unloads its audio data; ExitToMenu brings
        // menuClip back.
        contentFlowManager.musicSource.DOFade(0, 1f).OnComplete(()=>
            {
                contentFlowManager.musicSource.Stop();
                if (contentFlowManager.musicSource.clip != null)
                {
                    contentFlowManager.musicSource.clip.UnloadAudioData();
                }
            });
        Destroy(MainMenuReference);
        Resources.UnloadUnusedAssets();
        RemoveLoadingScreen(true);
    }


    public void BingoModeClickHandler()
    {
        if (menuState == MENU_STATE.IN_GAME) {return;}
        menuState = MENU_STATE.IN_GAME;

        SetLoadingScreen(true, BingoModeClicked);
    }

    void BingoModeClicked()
    {
        // selectedMode decides which cleanup DestroyContent runs later.
        gamestate.Instance.selectedMode = "BingoMode";
        activeModePrefab = Instantiate(Resources.Load("Bingo", typeof(GameObject))) as GameObject;
        storyCamera.position = new Vector3(5.7f, -3.6f, storyCamera.transform.position.z);
        ExitButton.SetActive(true);

        contentFlowManager.musicSource.DOFade(0, 1f).OnComplete(()=>
        {
            contentFlowManager.musicSource.Stop();
            if (contentFlowManager.musicSource.clip != null)
            {
                contentFlowManager.musicSource.clip.UnloadAudioData();
            }
        });
        Destroy(MainMenuReference);
        Resources.UnloadUnusedAssets();
        RemoveLoadingScreen(true);
    }

    public void PaintModeClickHandler()
    {
        if (menuState == MENU_STATE.IN_GAME) {return;}
        menuState = MENU_STATE.IN_GAME;
        SetLoadingScreen(true, PaintModeClicked);
    }

    public void PaintModeClicked ()
    {
        gamestate.Instance.selectedMode = "PaintMode";
        activeModePrefab = Instantiate(Resources.Load("PaintPrefab", typeof(GameObject))) as GameObject;
        // Paint mode turns off the story camera; DestroyContent turns it back on.
        storyCamera.GetComponent<Camera>().enabled = false;
        ExitButton.SetActive(true);

        contentFlowManager.musicSource.DOFade(0, 1f).OnComplete(()=>
            {
                contentFlowManager.musicSource.Stop();
                if (contentFlowManager.musicSource.clip != null)
                {
                    contentFlowManager.musicSource.clip.UnloadAudioData();
                }
            });
        Destroy(MainMenuReference);
        Resources.UnloadUnusedAssets();
        RemoveLoadingScreen(true);
    }

    public void BackButtonClicked()
    {
        //only allow back navigation when there are no open animations
        if(backTweener!=null&&backTweener.IsPlaying()) {return;}
        // Each state steps one level toward the title: story select goes back to volume select,
        // while volume select, play select and the support screen go back to the title. On the
        // title, the app quits. In-story and in-game states have no case, so back does nothing
        // there.
        switch( menuState)
        {
            case MENU_STATE.VOLUME_SELECT:
            menuState = MENU_STATE.TITLE;
            backTweener = storyCamera.DOMoveX(titlePos.x, menuTweenDuration).SetEase(easeType);
            break;
            case MENU_STATE.STORY_SELECT:
            menuState = MENU_STATE.VOLUME_SELECT;
            backTweener = storyCamera.DOMoveX(volumePos.x, menuTweenDuration).SetEase(easeType);
            break;
            case MENU_STATE.PLAY_SELECT:
            menuState = MENU_STATE.TITLE;
            backTweener = storyCamera.DOMoveX(titlePos.x, menuTweenDuration).SetEase(easeType);
            break;
            case MENU_STATE.SUPPORT_US:
            menuState = MENU_STATE.TITLE;
            // The support screen is destroyed only after the camera has left it. It is
            // instantiated anew each time it opens, so the one being left is kept here.
            GameObject supportScreenLeft = supportScreenReference;
            // The screen being left is captured in a local so the completion destroys that
            // instance, even if the field is reassigned before the move ends.
            backTweener = storyCamera.DOMoveY( titlePos.y, menuTweenDuration).SetEase(easeType).OnComplete(()=>{
                Destroy(supportScreenLeft);
            });
            break;
            case MENU_STATE.PARENTS_SECTION:
            menuState = MENU_STATE.TITLE;
            backTweener = storyCamera.DOMoveY( titlePos.y, menuTweenDuration).SetEase(easeType);
            break;
            case MENU_STATE.TITLE:
            Application.Quit();
            break;
        }
    }

    /// <summary>
    /// Moves the volume selection to the left.
    /// </summary>
    public void LeftVolumeClicked()
    {
        //only allow navigation through volume when there's no tween doing.
        if(volumeScrollTweener!=null&&volumeScrollTweener.IsPlaying()) {return;}
        // Stops at volume 1. Each step moves the strip 5 units right so the previous volume, 5
        // units left in the strip, comes into view.
        if(volumeInView>1) 
        {
            volumeScrollTweener = volumeScrolls.DOMoveX(volumeScrolls.position.x+5,volumeTweenDuration).SetEase ( volumeScrollEaseType);
            // The index changes at once while the strip is still moving; the playing tween blocks
            // further clicks.
            volumeInView--;
            // Reaching volume 1 fades the left arrow out; any other step fades the right arrow
            // back in after it may have been hidden at the last volume.
            if(volumeInView == 1)
            {
                leftVolumeArrow.DOFade( 0f, 0.5f);
            }
            else if ( rightVolumeArrow.color.a < 255f)
            {
                rightVolumeArrow.DOFade(1f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Moves the volume selection to the right.
    /// </summary>
    public void RightVolumeClicked()
    {
        //only allow navigation through volume when there's no tween doing.
        if(volumeScrollTweener!=null&&volumeScrollTweener.IsPlaying()) {return;}
        // Stops at volumeCount; each step moves the strip 5 units left to bring the next volume
        // into view.
        if(volumeInView<gamestate.Instance.volumeCount) 
        {
            volumeScrollTweener = volumeScrolls.DOMoveX(volumeScrolls.position.x-5,volumeTweenDuration).SetEase ( volumeScrollEaseType);
            volumeInView++;
            // Reaching the last volume fades the right arrow out; any other step fades the left
            // arrow back in.
            if ( volumeInView == gamestate.Instance.volumeCount)
            {
                rightVolumeArrow.DOFade( 0f, 0.5f);
            }
            else if ( leftVolumeArrow.color.a < 255f)
            {
                leftVolumeArrow.DOFade(1f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Use this function to open and close the general settings panel
    /// </summary>
    public void SettingsClicked()
    {
        // The same call opens or closes the panel, depending on gamestate.modalOpen.
        ToggleModal( settingsCanvasGroup);
    }

    /// <summary>
    /// Use this function to manage the info panel info
    /// </summary>
    public void InfoClicked()
    {
        ToggleModal( infoCanvasGroup);
    }

    /// <summary>
	/// Toggles the narrative.
    /// </summary>
    public void ToggleNarrativeText( bool enabled)
    {
        // Only moves the narrative inside a story and outside sticker mode; everywhere else the
        // call does nothing.
        if(!contentFlowManager.stickerMode && menuState==MENU_STATE.IN_STORY)
        {
            if ( enabled)
            {
                narrativeHandler.SetNarrativePosition( true);
            }
            else
            {
                narrativeHandler.SetNarrativePosition( false);
            }
        }
    }

    /// <summary>
    /// Called from animation clip.
    /// </summary>
    public void HideNarrativePanel()
    {
        // Ignored during an exit so it cannot bring the narrative back while the story is being
        // torn down.
        if(isExitingToMenu) {return;}
        // On any page but the last, the narrative hides while the pulldown is open and shows
        // otherwise.
        if(contentFlowManager.pageNumber != contentFlowManager.finalPageNumber)
        {
            if(scriptPulldownMenu.menuState=="open")
            {
                ToggleNarrativeText(false);
            }
            else
            {
                ToggleNarrativeText(true);
            }
        }
    }

    /// <summary>
	/// Exits to menu.
    /// </summary>
    public void ExitToMenu()
    {
        // Stops a second exit from starting while the fill and fades run; ReturnToMenuComplete
        // clears the flag.
        if (isExitingToMenu) {return;}
        isExitingToMenu = true;
        cameraDrag.SetActive(false);
        scriptPulldownMenu.HideMenu(true);
        // Leaving the story leaves sticker mode too, so the scroll closes and the next story opens in story mode.
        contentFlowManager.stickerMode = false;
        contentFlowManager.storyModeGraphic.SetActive(true);
        contentFlowManager.stickerModeGraphic.SetActive(false);
        ToggleNarrativeText(false);
        contentFlowManager.trashcan.SetActive(false);

        // The menu is rebuilt only once the fill covers the screen, through DestroyContent.
        loadingImageFiller.gameObject.SetActive(true);
        DOTween.To(()=> loadingImageFiller.fillAmount, x=> loadingImageFiller.fillAmount=x, 1f, 1F).OnComplete(()=>{
           DestroyContent();
        });

        // Both narrative sources fade over 1 s before they stop.
        contentFlowManager.narrativeAudioSource.DOFade(0f, 1f).OnComplete ( ()=> 
        {
                contentFlowManager.narrativeAudioSource.Stop();
        });

        contentFlowManager.narrativeAudioSourceTwo.DOFade(0f, 1f).OnComplete ( ()=> 
        {
            contentFlowManager.narrativeAudioSourceTwo.Stop();
        });

        // Clip data is unloaded immediately, while the narrative and music fades are still
        // running.
        if (contentFlowManager.musicSource.clip != null)
        {
            contentFlowManager.musicSource.clip.UnloadAudioData();
        }
        if (contentFlowManager.narrativeAudioSource.clip != null)
        {
            contentFlowManager.narrativeAudioSource.clip.UnloadAudioData();
        }

        if (contentFlowManager.narrativeAudioSourceTwo.clip != null)
        {
            contentFlowManager.narrativeAudioSourceTwo.clip.UnloadAudioData();
        }

        if(contentFlowManager.uiSfxSource.clip != null)
        {
            contentFlowManager.uiSfxSource.clip.UnloadAudioData();
        }

        if(contentFlowManager.animalAudioSource.clip != null)
        {
            contentFlowManager.animalAudioSource.clip.UnloadAudioData();
        }
            
        // After the 1 s fade, the music source switches to menuClip and fades up to the saved
        // music volume.
        contentFlowManager.musicSource.DOFade(0, 1f).OnComplete(()=>
        {
            contentFlowManager.musicSource.clip = menuClip;
            contentFlowManager.musicSource.Play();
            contentFlowManager.musicSource.DOFade(gamestate.Instance.musicVolume, 1f);
        });
    }

    void DestroyContent()
    {
        // selectedMode picks the state to return to: story and sticker return to story select, and
        // the three play modes return to play select. Any other value leaves menuState unchanged.
        if ( gamestate.Instance.selectedMode == "StoryMode" || gamestate.Instance.selectedMode == "StickerMode")
        {
            menuState = MENU_STATE.STORY_SELECT;
            Destroy(storyContainer);
            storyContainer = null;
        }
        else if (gamestate.Instance.selectedMode == "BuildAScene" || gamestate.Instance.selectedMode == "BingoMode" || gamestate.Instance.selectedMode == "PaintMode")
        {
            menuState = MENU_STATE.PLAY_SELECT;
            if (gamestate.Instance.selectedMode == "BuildAScene")
            {
                // Removes the background added in BuildASceneModeClicked and every sticker placed
                // on the stage.
                Destroy(contentFlowManager.BSStickerPage.GetChild(0).gameObject);
                foreach (Transform child in contentFlowManager.stickerStage.transform)
                {
                    Destroy(child.gameObject);
                }

                buildASceneStage.SetActive(false);
                openBSStickerButton.SetActive(false);
                buildASceneToolbar.gameObject.SetActive(false);
            }
            else if (gamestate.Instance.selectedMode == "PaintMode")
            {
                Destroy(activeModePrefab);
                storyCamera.GetComponent<Camera>().enabled = true;
            }
            else
            {
                Destroy(activeModePrefab);
            }

		}
		string contentURL = string.Format("V{0}S{1}Content.assetBundle", volumeInView, gamestate.Instance.storyNumber);
        string animalBundleFile = string.Format("V{0}AnimalSfx.assetBundle", gamestate.Instance.volumeNumber);

		// Only a downloaded volume's story loaded bundles here. Their content and animal bundles
		// are unloaded with Unload(false) and their WWW handles disposed.
		if (gamestate.Instance.volumeNumber > 1 && ((gamestate.Instance.selectedMode == "StoryMode" || gamestate.Instance.selectedMode == "StickerMode")))
		{
	        DownloadManager.Instance.GetWWW(contentURL).assetBundle.Unload(false);
			DownloadManager.Instance.DisposeWWW(contentURL);

	        DownloadManager.Instance.GetWWW(animalBundleFile).assetBundle.Unload(false);
			DownloadManager.Instance.DisposeWWW(animalBundleFile);
		}
	        Resources.UnloadUnusedAssets();
        // The menu is rebuilt and then the scrolls populate in a coroutine once the pane bundle
        // arrives; the story pane reuses the stored sprite.
        BuildMainMenu();
        StartCoroutine ( PopulateVolumeScrolls());
        PopulateStoryPane();
        // playModePane is off in the new prefab unless it is turned on here for the play-select
        // return.
        if( menuState == MENU_STATE.PLAY_SELECT)
        {
            playModePane.SetActive(true);
        }
        ReturnToMenuComplete();
    }

    void ReturnToMenuComplete()
    {
        if(menuState == MENU_STATE.STORY_SELECT)
        {
            // The camera jumps straight to the story-select spot (x 11.4) or the play-select spot
            // (x 5.7) behind the fill, with no tween.
            storyCamera.position = new Vector3(11.4f, 0, storyCamera.transform.position.z);
        }
        else if(menuState == MENU_STATE.PLAY_SELECT)
        {
            storyCamera.position = new Vector3(5.7f, 0, storyCamera.transform.position.z);
        }
            
        scriptPulldownMenu.clickbackScrim.SetActive(false);
        RemoveLoadingScreen(false);
        ExitButton.SetActive(false);
        StoryStickerButton.SetActive(false);
        // "Home" matches neither DestroyContent branch, so a later exit in this mode would only
        // rebuild the menu.
        gamestate.Instance.selectedMode = "Home";
        isExitingToMenu = false;
    }

    public void CleanCache()
    {
        // Caching.CleanCache clears Unity's asset bundle cache and returns whether it succeeded;
        // the result is only logged.
        print("Cleaned cache? " + Caching.CleanCache());
    }

    void ScaleObjectByResolution( Transform obj)
    {
        // 2x art is shown at half scale and 4x at a quarter; any other saved value leaves the
        // scale as it is.
        string selectedResolution = ES2.Load<string>("selectedResolution");
        if ( selectedResolution == "2x")
        {
            obj.transform.localScale = new Vector3(0.5f, 0.5f,0.5f);
        }
        else if ( selectedResolution == "4x")
        {
            obj.transform.localScale = new Vector3(0.25f, 0.25f,0.25f);
        }
    }

    /// <summary>
	/// Toggles the given modal, be it info or general settings. Also manages the different scales for each.
    /// </summary>
    /// <param name="modal">Given canvas</param>
    public void ToggleModal( CanvasGroup modal)
    {
        // Clicks are ignored while the fade tween plays.
        if(settingsTweener != null && settingsTweener.IsPlaying()) {return;}
        // gamestate.modalOpen decides whether to open or close, so either modal button closes
        // whichever modal is open, through currentOpenModal.
        if( !gamestate.Instance.modalOpen)
        {
			contentFlowManager.PlaySfxClip("wooshIn");
            currentOpenModal = modal;
            gamestate.Instance.modalOpen = true;
            // The modal starts transparent and shrunk to siScaleFactor, then fades in while it
            // scales to 1 after siStartDelay. With the defaults, it goes from 0.8 to 1 over 0.35
            // s, starting 0.1 s in.
            modal.alpha = 0f;
			modal.transform.localScale = new Vector3(siScaleFactor,siScaleFactor,1);
			modal.gameObject.SetActive(true);
            siScrim.SetActive(true);

            settingsTweener = DOTween.To(()=> modal.alpha, x=> modal.alpha=x, 1f, siFadeDuration);
            modal.transform.DOScale( new Vector3(1,1,1), siScaleDuration).SetEase( Ease.OutBack).SetDelay(siStartDelay);

            // The sliders reload their saved levels on each open.
            narrativeSlider.value = ES2.Load<float> ( userPrefsFileName + "?tag=narrativeVolumeTag");
            musicSlider.value = ES2.Load<float> (userPrefsFileName + "?tag=musicVolumeTag");
            sfxSlider.value = ES2.Load<float> (userPrefsFileName + "?tag=sfxVolumeTag");
        }
        else
        {
			contentFlowManager.PlaySfxClip("wooshOut");
            // modalOpen is cleared only after the shrink finishes, and the canvas and scrim are
            // hidden only after the fade-out.
            currentOpenModal.transform.DOScale( new Vector3( siScaleFactor, siScaleFactor, 1f), siScaleDuration).SetEase( Ease.InBack).OnComplete ( ()=>
                {
                    gamestate.Instance.modalOpen = false;
                });
            settingsTweener = DOTween.To(()=> currentOpenModal.alpha, x=> currentOpenModal.alpha=x,0 , siFadeDuration).OnComplete (()=>
                {
				    currentOpenModal.gameObject.SetActive(false);
                    siScrim.SetActive(false);
                });
            // The current audio levels are saved through gamestate on every close.
            gamestate.Instance.SaveAudioLevels();
        }
    }

    public void ChangeLanguageEnglish(){
        // Sets the I2 Localization language; the story and volume labels pick it up the next time
        // they are populated.
        I2.Loc.LocalizationManager.CurrentLanguage = "English";
    }
    public void ChangeLanguageSpanish(){
        I2.Loc.LocalizationManager.CurrentLanguage ="Spanish";
    }
    public void ChangeLanguagePortuguese(){
        I2.Loc.LocalizationManager.CurrentLanguage ="Portuguese";
    }
}
