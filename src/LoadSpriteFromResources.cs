/*
 * Loads the named sprite from Resources into the attached Image whenever the object is enabled,
 * and clears and unloads it on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadSpriteFromResources : MonoBehaviour {

    public string resourceName;

    private Image image;
	
	void Awake ()
    {
        
        image = gameObject.GetComponent<Image>();
    }

    void OnEnable ()
    {
        image.sprite = Resources.Load(resourceName, typeof(Sprite)) as Sprite;
    }

    void OnDisable ()
    {
        Sprite loadedSprite = image.sprite;
        image.sprite = null;
        Resources.UnloadAsset(loadedSprite);
    }
}
