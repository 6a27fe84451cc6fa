/*
 * Shows goToHide only if a bundle for some volume from 2 to volumeCount is cached. With
 * volumeCount 3, it checks Volume22x and Volume32x.
 */
using UnityEngine;

public class volumePickerHide : MonoBehaviour
{
	public GameObject goToHide;

	void OnEnable() {
		bool hasDLCBundle = false;
		for ( int j = 2; j <= gamestate.Instance.volumeCount; j++ ) {
			string dlcVolume = "Volume" + j + "2x.assetBundle";
			if ( DownloadManager.Instance.IsBundleCached(dlcVolume) ) {
				hasDLCBundle = true;
				break;
			}
		}

		if ( !hasDLCBundle ) {
			goToHide.SetActive( false );
		} else {
			goToHide.SetActive( true );
		}
	}

}
