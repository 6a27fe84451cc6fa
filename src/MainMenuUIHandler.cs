using UnityEngine;
using DG.Tweening;

/// <summary>
/// Sits on each menu button. The GameObject's name picks the navigation call a tap makes, so
/// renaming a button in the scene changes or removes its action.
/// </summary>
public class MainMenuUIHandler : MonoBehaviour 
{

    public scriptMainMenuNavigation mainMenuNavigation;
	
	//Animation variables
    [Header ("Animation Values")]
	public float scaleMax = 1.35f;
    public float scaleDuration = 0.5f;
	
	// Awake method
    void Awake ()
    {	
		//Find the MenuNavigationController if none is assigned
        if (null == mainMenuNavigation)
        {
            // The scene needs an object named "MainMenuManager" carrying scriptMainMenuNavigation,
            // or this lookup throws.
            mainMenuNavigation = GameObject.Find ("MainMenuManager").GetComponent<scriptMainMenuNavigation>();
        }
    }
	
	// Subscribes to TouchEvent methods of EasyTouch
	private void OnEnable ()
    {
        // EasyTouch events are static, so every button instance receives every touch and must
        // check the picked object itself.
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
    }
	
	// Disable the script
	private void OnDisable()
	{
		// Removing the handlers here pairs with OnEnable, so re-enabling never subscribes twice.
		// Removing a handler that is not subscribed does nothing, so the repeat in OnDestroy is
		// harmless.
		UnsubscribeEvent();
	}
	
	// Destroy method
	private void OnDestroy()
	{
		UnsubscribeEvent();
	}

	// Unsubscribes from TouchEvents from EasyTouch
	void UnsubscribeEvent()
	{
		EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
	}
	
	//OnTouchDown method handling the event when finger touches the screen
    public void On_TouchDown(Gesture gesture)
    {
		
		// Touches are ignored while a modal or the pulldown menu is open, so buttons behind them
		// stay inert.
		if (gamestate.Instance.modalOpen || mainMenuNavigation.scriptPulldownMenu.isPulldownOpen)
		{
			return;
		}
		
        if (gesture.pickedObject == this.gameObject)
        {
            switch(this.transform.gameObject.name)
            {  
                // Only these three buttons grow on press; the same cases in On_TouchUp scale them
                // back to 1.
                case "BackButton":
                case "ArrowLeft":
                case "ArrowRight":
					gesture.pickedObject.transform.DOScale(scaleMax, scaleDuration);                    
                    break;
            }
        }
    }


    //OnTouchUp method handling the event when finger leaves the screen
    public void On_TouchUp(Gesture gesture)
    {	
		// Animation: any release of a grown button scales it back, also when the tap is cancelled.
		if (gesture.pickedObject == this.gameObject)
		{
			switch(this.transform.gameObject.name)
			{
				case "BackButton":
                case "ArrowLeft":
                case "ArrowRight":
                    gesture.pickedObject.transform.DOScale(1.0f, scaleDuration);                    
                    break;
			}
		}
		
		// Same guard as touch down, so no tap goes through while a modal or the pulldown menu is
		// open.
		if (gamestate.Instance.modalOpen || mainMenuNavigation.scriptPulldownMenu.isPulldownOpen)
		{
			return;
		}
		
		// A tap counts only when the finger went down on this button and is still over it on
		// release; sliding off cancels the action and sound.
		if (gesture.pickedObject == this.gameObject && gesture.GetCurrentPickedObject() == this.gameObject)
        {	
		
			// Play sound
			mainMenuNavigation.contentFlowManager.PlaySfxClip("menuClick");

            switch (this.transform.gameObject.name)
            {
                case "StoryModeButton":
                    // Send the story mode button to the MenuNavigationController
                    mainMenuNavigation.StoryModeClicked();
                    break;
                case "VolumeSelectButton":
                    // Send the volume select button to the MenuNavigationController
                    mainMenuNavigation.VolumeScrollClicked();
                    break;
                case "DonationButton":
                    break;
                case "ParentsSectionButton":
                    // send the parents section button to the menu nav cont
                    mainMenuNavigation.ParentsSectionClicked();
                    break;
                case "StoryButton1":
                case "StoryButton2":
                case "StoryButton3":
                case "StoryButton4":
                    // Send the story button to the MenuNavigationController                
                    mainMenuNavigation.StoryClicked(this.transform);
                    break;
                case "BackButton":
                    // Send the back button to the MenuNavigationController
                    mainMenuNavigation.BackButtonClicked();                    
                    break;
                case "ArrowLeft":
                    mainMenuNavigation.LeftVolumeClicked();
                    break;
                case "ArrowRight":
                    mainMenuNavigation.RightVolumeClicked();
                    break;
                case "DonateNowButton" :
                    mainMenuNavigation.DonateNowClicked();
                    break;
                case "FacebookButton" :
                    mainMenuNavigation.FacebookClicked();
                    break;
                case "TwitterButton" :
                    mainMenuNavigation.TwitterClicked();
                    break;
                case "PlayModeButton" :
                    mainMenuNavigation.PlayModeClicked();
                    break;
                case "BuildASceneButton" :
                    mainMenuNavigation.BuildASceneModeClickHandler();
                    break;
                 case "PaintButton" :
                    //Sends a message to mainMenuNavigation that the Paint Button was clicked
                    mainMenuNavigation.PaintModeClickHandler();
                    break;
                 case "BingoButton" :
                    mainMenuNavigation.BingoModeClickHandler();
                    break;
                 case "SettingsHitbox" :
                    mainMenuNavigation.SettingsClicked();
                    break;
                 case "InfoHitbox" :
                    mainMenuNavigation.InfoClicked();
                    break;
            }
			
        }
    }

}
