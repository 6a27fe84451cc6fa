/*
 * Cycles a sprite renderer through backgrounds loaded from Resources at BSBackgrounds/1 to
 * BSBackgrounds/backgroundCount, wrapping at both ends; Start shows number 1.
 */
using UnityEngine;

public class BuildASceneBackgroundHandler : MonoBehaviour {

    public scriptMainMenuNavigation mainMenuNavigation;
    public SpriteRenderer backgroundSprite;
    int backgroundIndex = 1;
    public int backgroundCount = 21;

    // Use this for initialization
    void Start () {
        LoadBackgroundSprite();
	}

    public void NextBackground()
    {
        backgroundIndex++;
        // Past the last index it wraps to 1, e.g. with 21 backgrounds, 22 becomes 1.
        if(backgroundIndex > backgroundCount){
            backgroundIndex = 1;
        }
        LoadBackgroundSprite();
    }

    public void PrevBackground()
    {
        backgroundIndex--;
        // Below 1 it wraps to the last, e.g. 0 becomes 21.
        if(backgroundIndex < 1){
            backgroundIndex = backgroundCount;
        }
        LoadBackgroundSprite();
    }

    void LoadBackgroundSprite()
    {
        backgroundSprite.sprite = Resources.Load("BSBackgrounds/" + backgroundIndex, typeof(Sprite)) as Sprite;
    }
}
