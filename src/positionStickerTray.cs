using UnityEngine;

public class positionStickerTray : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The tray sits at bottom centre of the main camera's viewport, set only once at Start.
		this.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, 0f));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
