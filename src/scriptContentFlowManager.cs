/*
 * Drives a paged picture book and its sticker scene: it loads a volume's narrative and dialogue
 * text, manifest and audio, then shows each page's line, narration and music as the page number
 * changes. Volume 1 content comes from Resources, and later volumes come from asset bundles
 * fetched through DownloadManager, with the bundle names kept in fields that the audio methods
 * read later. LoadVolume must run before LoadPage, PlayNarrative, PlayMusic and PlayAnimalSound,
 * since it parses the JSON and sets those names. Taps on objects open a speech bubble whose open,
 * close and rebuild steps are chained through tween callbacks and shared flags. A sticker mode
 * lays the current page's stickers out in a tray, and a second scene pane swaps whole sticker
 * volumes in and out.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using DG.Tweening;
using SimpleJSON;
using UnityEngine.UI;
using I2.Loc;

public class scriptContentFlowManager : MonoBehaviour
{
	#region properties
	
	[Header("Object References")]
	public tk2dCamera tk2dCamera								= null;
	public scriptVolumeContainer volumeContainer				= null;
	public TextMeshProUGUI narrativeText						= null;
	public AudioSource musicSource								= null;
	public AudioSource narrativeAudioSource						= null;
	public AudioSource narrativeAudioSourceTwo					= null;
	public AudioSource animalAudioSource						= null;
	public AudioSource uiSfxSource								= null;
	public scriptMainMenuNavigation mainMenuNavigation			= null;
	public scriptPageDrag pageDrag								= null;
	public scriptPulldownMenu pulldownMenu						= null;
	public Transform stickerStage								= null;
	public Transform BSStickerPage								= null;
	public GameObject activityIndicator							= null;
	public GameObject trashcan									= null;
	public Image trashImage										= null;
	public GameObject storyModeGraphic							= null;
	public GameObject stickerModeGraphic						= null;
	
	
	[Header("Audio Properties")]
	public float narrativeFadeDuration							= 1.0f;
	
	[Header("Audio Clips")]
	public AudioClip stickerTrashClip							= null;
	public AudioClip stickerDownClip							= null;
	public AudioClip stickerUpClip								= null;
	public AudioClip menuClickClip								= null;
	public AudioClip wooshInClip								= null;
	public AudioClip wooshOutClip								= null;
	
	[Header("Speech Box")]
	public Canvas speechCanvas									= null;
	public RectTransform speechBox								= null;
	public TextMeshProUGUI speechBoxText						= null;
	public float speechYOffset									= 0f;
	
	public bool pageDragging									= false;
	private bool speechBubbleOpen								= false;
	private bool autoOpenSpeechBubble							= false;
	/// <summary>
	/// Vector3.zero stands for "no manual position"; any other value overrides the position
	/// computed from the tapped object.
	/// </summary>
	private Vector3 manualDialogPosition						= Vector3.zero;
	
	
	
	[Header("Content Access")]
	public int pageNumber										= 1;
	public int prevPageNumber									= 0;
	/// <summary>
	/// One past the last page container, so with 10 containers this is 11; at that value LoadPage
	/// returns early and sticker mode stays off.
	/// </summary>
	public int finalPageNumber									= 0;
	
	
	[Header("Settings")]
	public bool stickerMode										= false;
	
	
	[Header("Sticker Tray")]
	public Transform stickerTray								= null;
	public float stickerTrayScale								= .5f;
	public float stickerScaleDownSpeed							= .25f;
	public float stickerScaleUpSpeed							= .25f;
	public float stickerTrayStickerGap							= .5f;
	/// <summary>
	/// Width in world units shared out evenly among a page's children when stickers are laid out in
	/// the tray.
	/// </summary>
	private float stickerTrayWidth								= 5.7f;
	private float totalStickerWidth								= 0f;
	private float trayAndStickersDifference						= 0f;
	
	
	private TextAsset currentVolumeNarrativeDB					= null;
	private TextAsset currentVolumeDialogueDB					= null;
	private JSONNode narrativeJSON								= null;
	private JSONNode dialogueJSON								= null;
	private TextAsset volumeManifestFile						= null;
	private JSONNode volumeManifestJSON							= null;
	
	private int animalSfxCount									= 0;
	Transform lastSelectedTransform 							= null;
	[HideInInspector]
	public bool wasAutoClosed									= false;
	
	private string selectedRes									= null;
	
	private string bundleFile									= null;
	private string animalBundleFile								= null;
	
	/// <summary>
	/// Bounds and adjustedPos are shared scratch state; adjustedPos holds the speech box position
	/// worked out by RebuildSpeechBox and read when the bubble opens.
	/// </summary>
	private	float leftBound;
	private	float rightBound;
	private	float topBound;
	private	float bottomBound;
	private float vertExtent;
	private float horzExtent;
	private Vector2 adjustedPos;
	
	[HideInInspector]
	public bool stickersPaneOpen								= false;
	private Transform touchedStickerObject						= null;
	private string dialogueText									= null;
	private bool storyChanging									= false;
	
	public bool isOverTrash										= false;
	
	private Tween trayOpenTween									= null;
	
	private int currentBSVolume									= 1;
	
	
	private int currentMusicTrack								= 1;
	public int bsActiveStickerCount								= 0;
	/// <summary>
	/// Set while a scene volume loads and cleared at the end of LoadBSVolume, so repeated taps on
	/// next or previous cannot start overlapping loads.
	/// </summary>
	private bool loadingNewBSVolume								= false;
	[HideInInspector]
	public GameObject currentBSSticker							= null;
	
	public CanvasGroup trashCanvasGroup							= null;
	
	#endregion
	
	
	#region init
	
	void Awake()
	{
		
	}
	
	
	void Start()
	{
		// The orthographic size is half the view height, and the width follows from the aspect
		// ratio; a size of 5 on a 1024 by 768 screen gives a half-width of about 6.67.
		vertExtent = tk2dCamera.CameraSettings.orthographicSize;
		horzExtent = vertExtent * (float)Screen.width/(float)Screen.height;
	}
	
	
	/// <summary>
	/// Setting prevPageNumber to -1 makes it differ from page 1, so the next LoadPage treats page 1
	/// as new and reloads its text, narration and music.
	/// </summary>
	public void Initialize()
	{
		prevPageNumber = -1;
		pageNumber = 1;
		AnimateSpeechBubble( false );
	}
	
	#endregion
	
	#region update
	
	void Update()
	{
		
	}
	
	#endregion
	
	#region Functions
	
	
	/// <summary>
	/// Both JSON databases must be parsed before the manifest and first page, because LoadPage
	/// reads narrativeJSON and the manifest's music cues.
	/// </summary>
	public void LoadVolume()
	{
		// Load DB info
		currentVolumeNarrativeDB				= volumeContainer.volumeNarrative;
		
		narrativeJSON							= JSON.Parse(currentVolumeNarrativeDB.ToString());
		
		currentVolumeDialogueDB					= volumeContainer.volumeDialogue;
		
		dialogueJSON							= JSON.Parse(currentVolumeDialogueDB.ToString());
		
		narrativeText.text						= narrativeJSON[  "S" + gamestate.Instance.storyNumber + "P" + pageNumber  ][ GetAbreviatedLocal() ].ToString();
		
		// SimpleJSON's ToString wraps a string value in quotes, so the first and last characters
		// are cut to leave the bare text.
		narrativeText.text						= narrativeText.text.Substring( 1, narrativeText.text.Length - 2 );
		
		finalPageNumber							= volumeContainer.pageContainers.Length + 1;
		
		if( gamestate.Instance.volumeNumber == 1 )
		{
			volumeManifestFile					= Resources.Load( "Volume" + gamestate.Instance.volumeNumber + "/VolumeManifest" ) as TextAsset;
		}
		else
		{
			// These bundle names are kept in fields because PlayNarrative, PlayMusic and
			// PlayAnimalSound load their clips from them later.
			bundleFile							= string.Format( "V{0}S{1}Content.assetBundle", gamestate.Instance.volumeNumber, gamestate.Instance.storyNumber );
			
			animalBundleFile					= string.Format( "V{0}AnimalSfx.assetBundle", gamestate.Instance.volumeNumber );
			
			string manifestBundleFile			= string.Format( "V{0}Manager.assetBundle", gamestate.Instance.volumeNumber );
			
			volumeManifestFile					= DownloadManager.Instance.GetWWW( manifestBundleFile ).assetBundle.LoadAsset("VolumeManifest") as TextAsset;
		}
		
		
		volumeManifestJSON						= JSON.Parse(volumeManifestFile.ToString());
		
		
		// Starting at track 1 means a page cue of 1 is seen as no change by LoadPage, and track 1
		// is then played below.
		currentMusicTrack						= 1;
		LoadPage();
		
		
		
		PlayMusic( currentMusicTrack );
	}
	
	
	
	/// <summary>
	/// On the final page number nothing loads and the narrative text is not switched on.
	/// </summary>
	public void LoadPage()
	{
		if( pageNumber != finalPageNumber )
		{
			mainMenuNavigation.ToggleNarrativeText( true );
		}
		else
		{
			return;
		}
		
		
		if( prevPageNumber != pageNumber )
		{
			print("Loading new page!");
			
			// The narrative key is built from the story number, as in LoadVolume. For page 3 of
			// story 2 this reads "S2P3", then the language column such as "EN".
			narrativeText.text					= narrativeJSON[  "S" + gamestate.Instance.storyNumber + "P" + pageNumber  ][ GetAbreviatedLocal() ].ToString();
			
			narrativeText.text					= narrativeText.text.Substring( 1, narrativeText.text.Length - 2 );
				
			prevPageNumber						= pageNumber;
			// The speech box is built anew for the next tap, even on the last object tapped, as its
			// line and place belong to the page.
			lastSelectedTransform				= null;
			
			PositionStickers();
			
			// Play Narrative VO/Audio
			if( LocalizationManager.CurrentLanguage == "English" )
			{
				PlayNarrative();
			}
			
			int currentMusicTrackNum			= 0;
			// A page with no music cue, or one that does not parse, leaves the value at 0, which
			// keeps the current track; a cue equal to the playing track also changes nothing.
			int.TryParse( (string)volumeManifestJSON["musicCues"]["story" + gamestate.Instance.storyNumber]["page" + pageNumber], out currentMusicTrackNum );
			if( !currentMusicTrackNum.Equals( 0 ) && !currentMusicTrackNum.Equals( currentMusicTrack ) )
			{
				currentMusicTrack				= currentMusicTrackNum;
				PlayMusic( currentMusicTrackNum );
			}
		}
		
		
	}
	
	
	/// <summary>
	/// Taps that arrive while the speech box is still scaling are dropped, since the open and close
	/// steps rely on the flags set when each tween ends.
	/// </summary>
	public void LoadDialogueBox( Transform thisObject, Transform dialogPosition = null )
	{
		manualDialogPosition = Vector3.zero;
		
		if( DG.Tweening.DOTween.IsTweening( speechBox ) )
		{
			return;
		}
		
		touchedStickerObject					= thisObject;
		
		dialogueText							= dialogueJSON[  "S" + gamestate.Instance.storyNumber + "P" + pageNumber + "_" + GetAbreviatedLocal()  ][  thisObject.name  ].ToString();
		
		// Only a non-empty result is trimmed and shown; otherwise the tap leaves the bubble as it
		// is.
		if( dialogueText != string.Empty )
		{
			dialogueText						= dialogueText.Substring( 1, dialogueText.Length - 2 );
		
			if( dialogPosition != null )
			{
				manualDialogPosition			= dialogPosition.position;
			}
		
			StartCoroutine( DisplayDynamicDialogBox() );
		}
	}
	
	
	/// <summary>
	/// Chooses among four cases from the last object tapped and the open flag. A new object with
	/// the bubble closed is rebuilt and opened; the same object with it open closes it; a new
	/// object with it open closes it with autoOpenSpeechBubble set, so the close callback rebuilds
	/// and reopens it; the same object with it closed reopens it at the last computed position.
	/// </summary>
	private IEnumerator DisplayDynamicDialogBox()
	{
		if( lastSelectedTransform != touchedStickerObject && !speechBubbleOpen )
		{
			yield return StartCoroutine( RebuildSpeechBox() );
		}
		
		
		if( lastSelectedTransform == touchedStickerObject && speechBubbleOpen )
		{
			AnimateSpeechBubble( false );
		}
		else if( lastSelectedTransform != touchedStickerObject  &&  speechBubbleOpen )
		{
			// Rebuild and re-size the speech bubble for different input
			// close bubble then auto open
			autoOpenSpeechBubble				= true;
			AnimateSpeechBubble( false );
		}
		else if( !speechBubbleOpen )
		{
			speechBox.position					= adjustedPos;
			AnimateSpeechBubble( true );
		}
		
		
		// Recorded after the cases above so the next tap compares against this object.
		lastSelectedTransform					= touchedStickerObject;
		
		
	}
	
	
	/// <summary>
	/// Sizes the box to the new text, then places it above the tapped object's parent renderer and
	/// keeps it within the main camera's view.
	/// </summary>
	private IEnumerator RebuildSpeechBox()
	{
		speechBoxText.text						= dialogueText;
		
		LayoutRebuilder.MarkLayoutForRebuild( speechBox );
		
		// Waits one frame so the layout system can resize the box to the new text before its
		// corners are read.
		yield return 0;
		
		Vector3[] corners						= new Vector3[4];
		Vector3 prevScale						= speechBox.localScale;
		// The box may be shrunk to 0.01 while closed, so it is measured at full scale and its
		// scale restored at once.
		speechBox.localScale					= Vector3.one;
		speechBox.GetWorldCorners( corners );
		speechBox.localScale					= prevScale;
		
		
		// Half sizes are kept because the box is positioned by its centre, so each edge lies one
		// half-size away.
		float speechBoxWidth					= (  corners[2].x - corners[0].x  ) * 0.5f;
		float speechBoxHeight					= (  corners[1].y - corners[0].y  ) * 0.5f;
		
		float xPos								= touchedStickerObject.position.x;
		float yPos								= touchedStickerObject.parent.GetComponent<Renderer>().bounds.max.y + speechBoxHeight + speechYOffset;
		
		
		Vector3 bottomLeft						= Camera.main.ScreenToWorldPoint(new Vector3(0, 0));
		Vector3 topRight						= Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight));
		Rect cameraRect							= new Rect(  bottomLeft.x, bottomLeft.y, topRight.x - bottomLeft.x, topRight.y - bottomLeft.y  );
		
		// When the box would run past the top of the view it drops to the parent's centre height,
		// lowered by a quarter of the box height.
		if( yPos + speechBoxHeight > cameraRect.yMax )
		{
			yPos								= touchedStickerObject.parent.GetComponent<Renderer>().bounds.center.y - speechBoxHeight * 0.5f;
		}
		
		// Adjust shift clamping
		if( xPos + speechBoxWidth > cameraRect.xMax )
		{
			// The box is pulled back by its overhang: with xMax 5, xPos 4.5 and half-width 1, the
			// right edge is at 5.5, so xPos moves to 4.0.
			xPos								+= cameraRect.xMax - ( xPos + speechBoxWidth );
		}
		else if( xPos - speechBoxWidth < cameraRect.xMin )
		{
			// The left-side shift adds a further 0.1 of margin beyond the edge.
			xPos								+= cameraRect.xMin - ( xPos - speechBoxWidth ) + 0.1f;
		}
		
		if( manualDialogPosition != Vector3.zero )
		{
			adjustedPos							= manualDialogPosition;
		}
		else
		{
			adjustedPos							= new Vector2(  xPos, yPos  );
		}
	}
	
	
	/// <summary>
	/// Runs from the close callback when autoOpenSpeechBubble is set, reopening the bubble with the
	/// new text and position once the old one has shrunk.
	/// </summary>
	private IEnumerator RebuildHelper()
	{
		yield return StartCoroutine( RebuildSpeechBox() );
		
		if( manualDialogPosition != Vector3.zero )
		{
			speechBox.position					= manualDialogPosition;
		}
		else
		{
			speechBox.position					= adjustedPos;
		}
		
		AnimateSpeechBubble( true );
	}
	
	
	
	/// <summary>
	/// Opening scales to full size over half a second and only then sets speechBubbleOpen, so the
	/// flag stays false while the box grows.
	/// </summary>
	public void AnimateSpeechBubble( bool open )
	{
		if( open )
		{
			speechBox.DOScale(  new Vector3(1.0f, 1.0f, 1.0f), .5f ).SetEase( Ease.OutBack ).OnComplete( ()=>
			{
				speechBubbleOpen			= true;
				autoOpenSpeechBubble		= false;
			});
		}
		else
		{
			speechBox.DOScale(  new Vector3(0.01f, 0.01f, 0.01f), .5f ).SetEase( Ease.InBack ).OnComplete( ()=>
			{
				// A plain close marks the bubble closed and moves the box to (0,-100); a close
				// made for a switch keeps it marked open and rebuilds instead, unless a page drag
				// is under way.
				if( !autoOpenSpeechBubble )
				{
					speechBubbleOpen		= false;
					
					speechBox.position		= new Vector2(0,-100);
				}
				else
				{
					if( !pageDragging )
					{
						StartCoroutine( RebuildHelper() );
					}
					
				}
			});
		}
	}
	
	
	
	public void PlayNarrative()
	{
		AudioClip narClip										= null;
		
		// The previous clips' audio data is released before new ones load, so loaded narration
		// does not pile up from page to page. A clip still playing keeps its data for its
		// fade-out below and is released on a later page.
		if( narrativeAudioSource.clip != null && !narrativeAudioSource.isPlaying )
		{
			narrativeAudioSource.clip.UnloadAudioData();
		}
		
		
		if( narrativeAudioSourceTwo.clip != null && !narrativeAudioSourceTwo.isPlaying )
		{
			narrativeAudioSourceTwo.clip.UnloadAudioData();
		}
		
		
		// Volume 1 clips load from Resources by path; for volume 1, story 2, page 3 the name ends
		// in nar_v1s2p3, and later volumes use the same name pattern inside the story bundle.
		if( gamestate.Instance.volumeNumber == 1 )
		{
			narClip				= Resources.Load( "Volume" + gamestate.Instance.volumeNumber + "/Audio/narrative/story" + gamestate.Instance.storyNumber + "/nar_v1s"+gamestate.Instance.storyNumber+"p"+pageNumber ) as AudioClip;
		}
		else
		{
			AssetBundle thisAssetBundle			= DownloadManager.Instance.GetWWW(  bundleFile  ).assetBundle;
			string thisAssetName				= "nar_v" + gamestate.Instance.volumeNumber + "s" + gamestate.Instance.storyNumber + "p" + pageNumber;
			
			narClip								= thisAssetBundle.LoadAsset( thisAssetName ) as AudioClip;
		}
		
		
		// The two sources take turns: whichever is playing fades out while the other takes the new
		// clip and fades in, giving a crossfade on each page turn.
		if( narrativeAudioSource.isPlaying )
		{
			FadeNarrative( narrativeAudioSource, "out" );
			
			narrativeAudioSourceTwo.clip		= narClip;
			
			narrativeAudioSourceTwo.Play();
			FadeNarrative( narrativeAudioSourceTwo, "in" );
		}
		else if( narrativeAudioSourceTwo.isPlaying )
		{
			FadeNarrative( narrativeAudioSourceTwo, "out" );
			
			narrativeAudioSource.clip			= narClip;
			
			narrativeAudioSource.Play();
			FadeNarrative( narrativeAudioSource, "in" );
		}
		else
		{
			// With neither source playing there is nothing to crossfade, so the clip starts at
			// once at the saved narration volume.
			narrativeAudioSource.volume			= gamestate.Instance.narrativeVolume;
			
			narrativeAudioSource.clip			= narClip;
			narrativeAudioSource.Play();
		}
	}
	
	
	private void FadeNarrative( AudioSource thisAudioSource, string fadeDirection )
	{
		// A fade still running on this source from a quicker page turn is dropped first, so its
		// fade-out cannot silence or stop the clip the source plays now.
		DOTween.Kill( thisAudioSource );
		
		if( fadeDirection == "out" )
		{
			// The fade-out starts from the saved narration volume and stops the source when it
			// reaches silence, freeing that source for the next crossfade.
			thisAudioSource.volume				= gamestate.Instance.narrativeVolume;
			
			thisAudioSource.DOFade( 0, narrativeFadeDuration ).OnComplete( ()=>
			{
				thisAudioSource.Stop();
			}
			);
		}
		else if( fadeDirection == "in" )
		{
			// A fade-in starts from silence and rises to the saved narration volume over
			// narrativeFadeDuration seconds.
			thisAudioSource.volume				= 0;
			
			thisAudioSource.DOFade( gamestate.Instance.narrativeVolume, narrativeFadeDuration );
		}
		
	}
	
	
	public void PlayMusic( int trackNum )
	{
		AudioClip musicClip						= null;
		
		
		if( gamestate.Instance.volumeNumber == 1 )
		{
			// For volume 1, story 2 and track 3 the path ends in music_v1s2t3; later volumes look
			// up the same name in the story bundle.
			musicClip = Resources.Load( "Volume1/Audio/music/story" + gamestate.Instance.storyNumber + "/music_v1s"+gamestate.Instance.storyNumber+"t"+trackNum ) as AudioClip;
		}
		else
		{
			AssetBundle thisAssetBundle			= DownloadManager.Instance.GetWWW(  bundleFile  ).assetBundle;
			string thisAssetName				= "music_v" + gamestate.Instance.volumeNumber + "s" + gamestate.Instance.storyNumber + "t" + trackNum;
			
			musicClip							= thisAssetBundle.LoadAsset( thisAssetName ) as AudioClip;
		}
		
		
		// The old track fades out over 1 second before its audio data is released and the clip is
		// swapped. The new track then fades up to the music volume over another second.
		musicSource.DOFade( 0, 1f ).OnComplete( ()=> 
		{
			if( musicSource.clip != null )
				musicSource.clip.UnloadAudioData();
			
			musicSource.clip					= musicClip;
			musicSource.Play();
			
			// Fade back in the volume
			musicSource.DOFade( gamestate.Instance.musicVolume, 1f );
		}
		);
	}
	
	
	/// <summary>
	/// Picks one of the sticker's numbered sound variants at random and plays it on the animal
	/// source, releasing the previous clip's data first.
	/// </summary>
	public void PlayAnimalSound( string stickerName )
	{
		AudioClip audioClip						= null;
		
		
		if( animalAudioSource.clip != null )
		{
			animalAudioSource.clip.UnloadAudioData();
		}
		
		string tempStickerName					= stickerName.ToLower();
		
		// The variant count is looked up under the lower-case name; a missing entry leaves the
		// count at 0.
		int.TryParse( (string)volumeManifestJSON["sfxCounts"][tempStickerName], out animalSfxCount );
		
		// The integer form of Random.Range excludes its upper bound, so a count of 3 gives 1, 2 or
		// 3, and a count of 0 gives Range(1, 1), which returns 1.
		int sfxNumber							= UnityEngine.Random.Range( 1, animalSfxCount + 1 );
		
		if( gamestate.Instance.volumeNumber == 1 )
		{
			audioClip							= Resources.Load(  "Volume" + gamestate.Instance.volumeNumber + "/Audio/sfx/" + stickerName + sfxNumber  ) as AudioClip;
		}
		else
		{
			string animalBundleName			= string.Format( "V{0}AnimalSfx.assetBundle", gamestate.Instance.volumeNumber );
			// The asset name keeps the sticker's own letter case, so a sticker named Owl with a
			// count of 3 loads Owl1, Owl2 or Owl3.
			string thisAssetName				= stickerName + sfxNumber;
			
			audioClip							= DownloadManager.Instance.GetWWW( animalBundleName ).assetBundle.LoadAsset( thisAssetName ) as AudioClip;
			
			if( audioClip == null )
			{
				Debug.LogError("Could not find SFX: " + thisAssetName);
			}
		}
		
		animalAudioSource.clip					= audioClip;
		animalAudioSource.Play();
		
		
	}
	
	
	
	/// <summary>
	/// Sticker mode can only change inside a story and never on the final page number, where no
	/// page container exists.
	/// </summary>
	public void TogglestickerMode()
	{
		if( mainMenuNavigation.menuState != scriptMainMenuNavigation.MENU_STATE.IN_STORY )
		{
			return;
		}
		
		if( pageNumber == finalPageNumber )
		{
			return;
		}
		
		if( stickerMode )
		{
			stickerMode							= false;
			
			storyModeGraphic.SetActive( true );
			stickerModeGraphic.SetActive( false );
		}
		else
		{
			stickerMode							= true;
			
			storyModeGraphic.SetActive( false );
			stickerModeGraphic.SetActive( true );
		}
		
		PositionStickers();
	}
	
	
	/// <summary>
	/// Out of sticker mode, stickers on the current page and its two neighbours go back to their
	/// origins at full scale; in sticker mode, the current page's stickers shrink to fit and line
	/// up in the tray while the neighbours' stickers move down out of the way.
	/// </summary>
	private void PositionStickers()
	{
		if( !stickerMode )
		{
			foreach( Transform thisChild in volumeContainer.pageContainers[pageNumber-1].transform )
			{
				if(  thisChild.name != "Background" && thisChild.childCount > 0  )
				{
					thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>().MoveToOrigin( true, Ease.OutExpo );
					
					if( thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>().myParent.localScale.x < 1 )
					{
						thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>().myParent.DOScale( Vector3.one, stickerScaleUpSpeed );
					}
				}
			}
			
			// The earlier page only exists from page 2 on, at container index pageNumber-2.
			if( pageNumber > 1 )
			{
				foreach( Transform thisChild in volumeContainer.pageContainers[pageNumber-2].transform )
				{
					if(  thisChild.name != "Background" && thisChild.childCount > 0  )
					{
						thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>().MoveToOrigin( false, Ease.OutElastic );
						
						if( thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>().myParent.localScale.x < 1 )
						{
							thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>().myParent.localScale = Vector3.one;
						}
					}
				}
			}
			
			// The next container, at index pageNumber, exists only while the page is below the
			// last one; with 10 containers, page 10 stops here.
			if( pageNumber < finalPageNumber-1 )
			{
				foreach( Transform thisChild in volumeContainer.pageContainers[pageNumber].transform )
				{
					if(  thisChild.name != "Background" && thisChild.childCount > 0  )
					{
						thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>().MoveToOrigin( false, Ease.OutElastic );
						
						if( thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>().myParent.localScale.x < 1 )
						{
							thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>().myParent.localScale = Vector3.one;
						}
					}
				}
			}
		}
		else if( stickerMode )
		{
			float stickerX							= 0;
			
			// First squash any oversized stickers to fit in the sticker tray
			foreach( Transform thisChild in volumeContainer.pageContainers[pageNumber-1].transform )
			{
				if(  thisChild.name != "Background" && thisChild.childCount > 0  )
				{
					
					// Size down if the sticker is taller than the sticker tray
					
					scriptStickerManipulate currentScript		= thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>();
					
					if(  currentScript.originalHeight > stickerTrayScale  )
					{
						// Stickers taller than stickerTrayScale shrink in proportion: a height of
						// 2 with a tray scale of 0.5 gives a factor of 0.25.
						float  shrinkFactor						= stickerTrayScale / currentScript.originalHeight;
						currentScript.myParent.DOScale(  new Vector3( shrinkFactor, shrinkFactor, shrinkFactor ), stickerScaleDownSpeed );
					}
				}
			}
			
			// Now re-position all layout
			float stickerSlotWidth					= 0;
			var parentPosition							= Vector3.zero;
			
			// The slot width divides by every child of the page, including the background and
			// empty holders, so 6 children give 5.7 / 6 = 0.95 per slot.
			stickerSlotWidth						= stickerTrayWidth / volumeContainer.pageContainers[pageNumber-1].transform.childCount;
			
			parentPosition								= stickerTray.TransformPoint(Vector3.zero);
			
			// The first sticker sits one slot to the right of the tray's origin, and each later
			// one a further slot along.
			stickerX									= parentPosition.x + stickerSlotWidth;
			
			foreach( Transform thisChild in volumeContainer.pageContainers[pageNumber-1].transform )
			{
				if(  thisChild.name != "Background" && thisChild.childCount > 0  )
				{
					scriptStickerManipulate currentScript	= thisChild.GetChild(0).transform.GetComponent<scriptStickerManipulate>();
					
					currentScript.MoveToPosition( new Vector3( stickerX, stickerTray.TransformPoint(Vector3.zero).y, currentScript.myParent.position.z ), true, Ease.OutExpo );
					
					stickerX								+= stickerSlotWidth;
				}
			}
			
			// Now rearrange previous/next pages out of the way while in preview mode
			if( pageNumber > 1 )
			{
				Vector3 backPagePos						= volumeContainer.pageContainers[pageNumber-2].transform.position;
				
				backPagePos.y							-= 5f;
				
				foreach( Transform thisChild in volumeContainer.pageContainers[pageNumber-2].transform )
				{
					if(  thisChild.name != "Background" && thisChild.childCount > 0  )
					{
						// Each sticker on a neighbouring page drops 5 units on entering sticker
						// mode; leaving the mode returns them through MoveToOrigin in the branch
						// above.
						thisChild.position				= new Vector3(  thisChild.position.x, thisChild.position.y - 5f, thisChild.position.z  );
					}
				}
			}
			
			if( pageNumber < finalPageNumber-1 )
			{
				Vector3 futurePagePos					= volumeContainer.pageContainers[pageNumber].transform.position;
				
				futurePagePos.y							-= 5f;
				
				foreach( Transform thisChild in volumeContainer.pageContainers[pageNumber].transform )
				{
					if(  thisChild.name != "Background" && thisChild.childCount > 0  )
					{
						thisChild.position				= new Vector3(  thisChild.position.x, thisChild.position.y - 5f, thisChild.position.z  );
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Taps are ignored while the toolbar fade runs, so the open flag, the pane position and the
	/// toolbar fade stay in step.
	/// </summary>
	public void ToggleBSStickerTray()
	{
		if( trayOpenTween != null && trayOpenTween.IsPlaying() )
		{
			return;
		}
		
		if( !stickersPaneOpen )
		{
			pulldownMenu.HideMenu( true );
			
			stickersPaneOpen				= true;
			MoveStickerPane( true );
			
			mainMenuNavigation.buildASceneToolbar.alpha = 0f;
			// The toolbar is set transparent before it is activated, so it fades in from nothing
			// instead of appearing at its last alpha.
			mainMenuNavigation.buildASceneToolbar.gameObject.SetActive( true );
			trayOpenTween = DOTween.To(  ()=>{ return mainMenuNavigation.buildASceneToolbar.alpha; }, x=> mainMenuNavigation.buildASceneToolbar.alpha = x, 1, 0.5f );
		}
		else
		{
			pulldownMenu.HideMenu( false );
			
			stickersPaneOpen				= false;
			MoveStickerPane( false );
			
			// On closing, the toolbar is only deactivated once its fade-out finishes, so the fade
			// stays visible.
			trayOpenTween = DOTween.To(  ()=>{ return mainMenuNavigation.buildASceneToolbar.alpha; }, x=> mainMenuNavigation.buildASceneToolbar.alpha = x, 0, 0.5f ).OnComplete(()=>
			{
				mainMenuNavigation.buildASceneToolbar.gameObject.SetActive( false );
			});
		}
	}
	
	
	public void OpenNextBSVolume()
	{
		if( loadingNewBSVolume )
		{
			return;
		}
		
		loadingNewBSVolume							= true;
		
		currentBSVolume								= gamestate.Instance.GetNextAvailableVolumeNumber( currentBSVolume, true );
		
		StartCoroutine( LoadBSVolume() );
	}
	
	
	public void OpenPrevBSVolume()
	{
		if( loadingNewBSVolume )
		{
			return;
		}
		
		loadingNewBSVolume							= true;
		
		currentBSVolume								= gamestate.Instance.GetNextAvailableVolumeNumber( currentBSVolume, false );
		
		StartCoroutine( LoadBSVolume() );
	}
	
	
	/// <summary>
	/// Swaps the scene under BSStickerPage for the one chosen in currentBSVolume, showing the
	/// activity indicator while the content loads.
	/// </summary>
	private IEnumerator LoadBSVolume()
	{
		selectedRes									= "2x";
		
		ShowActivityIndicator( true );
		
		// Only the first child is destroyed, so the page is expected to hold just the current
		// scene.
		Destroy(   BSStickerPage.GetChild(0).gameObject   );
		
		
		if( currentBSVolume > 1 )
		{
			// This overwrites the bundleFile field that the story audio methods also read.
			bundleFile							= "Volume" + currentBSVolume + selectedRes + ".assetBundle";
			
			// The bundle is waited on before it is read, so the scene is only instantiated once
			// the download is done.
			yield return StartCoroutine(    DownloadManager.Instance.WaitDownload( bundleFile )    );
			
			GameObject chosenBSVolume			= Instantiate( DownloadManager.Instance.GetWWW( bundleFile ).assetBundle.LoadAsset("Volume" + currentBSVolume + "BuildAScene@2x") as GameObject, Vector2.zero, Quaternion.identity ) as GameObject;
			chosenBSVolume.transform.parent		= BSStickerPage.transform;
			
			// A local z of -1 places the new scene in front of the page itself.
			chosenBSVolume.transform.localPosition = new Vector3(  0, 0, -1  );
		}
		else
		{
			GameObject chosenBSVolume			= Instantiate( Resources.Load("Volume1/BuildASceneContainers/Volume1BuildAScene@2x") as GameObject, Vector2.zero, Quaternion.identity ) as GameObject;
			chosenBSVolume.transform.parent		= BSStickerPage.transform;
			
			chosenBSVolume.transform.localPosition = new Vector3(  0, 0, -1  );
		}
		
		
		ShowActivityIndicator( false );
		
		// Destroy takes effect at the end of the frame, so one frame passes before unused assets
		// are released, letting the old scene's assets count as unused.
		yield return null;
		
		Resources.UnloadUnusedAssets();
		
		loadingNewBSVolume							= false;
	}
	
	
	public void MoveStickerPane(bool open)
	{
		Vector3 paneVector;
		
		if( !open )
		{
			// A closed pane sits 3.6 units below its open spot at the parent's origin.
			paneVector							= new Vector3(0, -3.6f, 0);
		}
		else
		{
			paneVector							= new Vector3(0, 0, 0);
		}
		
		BSStickerPage.localPosition				= paneVector;
	}
	
	
	private void ShowActivityIndicator( bool show )
	{
		activityIndicator.SetActive( show );
	}
	
	
	/// <summary>
	/// Ignored while the pulldown menu is open. Touch stays off until the camera has panned back to
	/// x 0 over 2 seconds, and only then is page 1 loaded.
	/// </summary>
	public void RestartStory()
	{
		if( pulldownMenu.isPulldownOpen )
		{
			return;
		}
		
		storyChanging							= true;
		pageDrag.canTouch						= false;
		
		Initialize();
		
		
		pageDrag.Initialize();
		
		pageDrag.narrativeHandler.SetNarrativePosition( false );
		
		pageDrag.StoryCamera.DOMoveX( 0f, 2f, false ).SetEase( Ease.Linear ).OnComplete(  ()=>
		{
			LoadPage();
			pageDrag.canTouch					= true;
		}
		);
	}
	
	
	/// <summary>
	/// Hides every page container, resets to page 1 and moves to the next story before LoadStory
	/// runs and before LoadPage builds its text keys from the new story number.
	/// </summary>
	public void NextStory()
	{
		if( pulldownMenu.isPulldownOpen )
		{
			return;
		}
		
		
		
		storyChanging							= true;
		pageDrag.canTouch						= false;
		
		UnloadAllPages();
		
		Initialize();
		
		pageDrag.Initialize();
		
		pageDrag.narrativeHandler.SetNarrativePosition( false );
		
		
		// Bump up the story number
		
		if( gamestate.Instance.storyNumber < 4 )
		{
			gamestate.Instance.storyNumber++;
		}
		else
		{
			gamestate.Instance.storyNumber		= 1;
		}
		
		mainMenuNavigation.LoadStory();
		
		
		pageDrag.StoryCamera.DOMoveX( 0f, 2f, false ).SetEase( Ease.Linear ).OnComplete(  ()=>
		{
			LoadPage();
			pageDrag.canTouch					= true;
		}
		);
	}
	
	private void UnloadAllPages()
	{
		foreach( GameObject thisPageContainer in volumeContainer.pageContainers )
		{
			if( thisPageContainer.activeSelf )
			{
				thisPageContainer.SetActive( false );
			}
		}
	}
	
	
	/// <summary>
	/// Releases the previous clip's data before choosing the new clip by name.
	/// </summary>
	public void PlaySfxClip( string name )
	{
		
		if( uiSfxSource.clip != null )
		{
			uiSfxSource.clip.UnloadAudioData();
		}
		
		switch( name )
		{
			case "stickerDown":
				uiSfxSource.clip				= stickerDownClip;
				break;
			
			case "stickerUp":
				uiSfxSource.clip				= stickerUpClip;
				break;
				
			case "stickerTrash":
				uiSfxSource.clip				= stickerTrashClip;
				break;
				
			case "menuClick":
				uiSfxSource.clip				= menuClickClip;
				break;
				
			case "wooshIn":
				uiSfxSource.clip				= wooshInClip;
				break;
				
			case "wooshOut":
				uiSfxSource.clip				= wooshOutClip;
				break;
			
		}
		
		uiSfxSource.Play();
	}
	
	
	/// <summary>
	/// Lowers the sorting order of each child of the sticker stage by one; each child needs a
	/// MeshRenderer.
	/// </summary>
	public void CycleBSStickerOrders()
	{
		foreach( Transform thisChild in stickerStage )
		{
			MeshRenderer thisMesh					= thisChild.GetComponent<MeshRenderer>();
			
			thisMesh.sortingOrder					--;
		}
	}
	
	
	/// <summary>
	/// Keeps bsActiveStickerCount in step with the stickers on the stage, and clears isOverTrash so
	/// the next drag starts clear of the trash.
	/// </summary>
	public void DestroyBSSticker( GameObject go )
	{
		bsActiveStickerCount--;
		
		PlaySfxClip( "stickerTrash" );
		
		isOverTrash								= false;
		
		Destroy( go );
	}
	
	/// <summary>
	/// Maps the current language to the code used in the JSON keys; any language without a code of
	/// its own falls back to English.
	/// </summary>
	private string GetAbreviatedLocal()
	{
		if( LocalizationManager.CurrentLanguage == "English" )
		{
			return "EN";
		}
		else if( LocalizationManager.CurrentLanguage == "Spanish" )
		{
			return "ES";
		}
		else if( LocalizationManager.CurrentLanguage == "Portuguese" )
		{
			return "PT";
		}
		else
		{
			return "EN";
		}
	}
	
	#endregion
}
