/*
 * A coroutine waits for a volume's asset bundle through DownloadManager and instantiates the story
 * container prefab named from the volume and story numbers. It then hands the container's
 * scriptVolumeContainer to the content flow manager before activating the content flow object.
 */
using UnityEngine;
using System.Collections;

public class BundlesManager : MonoBehaviour
{
    public GameObject contentFlowManagerGO;
    public scriptContentFlowManager contentFlowManager;

	// Use this for initialization
	void Start ()
    {
	}

    IEnumerator LoadVolumeBundle (int volumeNumber, int storyNumber)
    {
        string dynamicBundleName    = "Volume" + volumeNumber + ".assetBundle";
        // For volume 2, story 3 this reads Volume2.assetBundle and loads V2S3_Container.
        string dynamicAssetName     = "V" + volumeNumber + "S" + storyNumber + "_Container";

        yield return StartCoroutine(DownloadManager.Instance.WaitDownload(dynamicBundleName));

        var www = DownloadManager.Instance.GetWWW(dynamicBundleName);

        AssetBundle bundle = www.assetBundle;

        var newStoryObject = Instantiate(bundle.LoadAsset<GameObject>(dynamicAssetName));

        contentFlowManager.volumeContainer = newStoryObject.GetComponent<scriptVolumeContainer>();

        contentFlowManagerGO.SetActive (true);
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
