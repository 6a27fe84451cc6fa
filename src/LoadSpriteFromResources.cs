using UnityEngine;
using UnityEngine.UI;

public class LoadSpriteFromResources : MonoBehaviour {

    public string resourceName;

    private Image sr;
	
	void Awake ()
    {
        
        // Awake runs before the first OnEnable, so the Image is cached in time.
        sr = gameObject.GetComponent<Image>();
    }

    void OnEnable ()
    {
        sr.sprite = Resources.Load(resourceName, typeof(Sprite)) as Sprite;
    }

    void OnDisable ()
    {
        Sprite loadedSprite = sr.sprite;
        // Detaches the sprite before unloading it so the Image never holds an unloaded sprite.
        sr.sprite = null;
        Resources.UnloadAsset(loadedSprite);
    }
}
