/*
 * Swaps an image between its default and hover sprites and copies the hover state into the flow
 * manager's isOverTrash flag. Disabling resets both.
 */
using UnityEngine;

using UnityEngine.UI;

public class ImageSwapHover : MonoBehaviour
{
	public Image uiImage;
	public Sprite defaultSprite;
	public Sprite hoverSprite;
	public scriptContentFlowManager contentFlowManager;

	void OnDisable() {
		SwapImage( false );
	}

	public void SwapImage(bool swap)
	{
		if ( swap ) {
			contentFlowManager.isOverTrash = true;
			uiImage.sprite = hoverSprite;
		} else {
			contentFlowManager.isOverTrash = false;
			uiImage.sprite = defaultSprite;
		}
	}

}
