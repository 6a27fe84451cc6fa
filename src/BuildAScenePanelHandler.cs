/*
 * Shows one sticker section at a time under this object: Start instantiates the first prefab, and
 * a thumbnail click swaps in the prefab whose name equals the clicked object's name.
 */
using UnityEngine;

public class BuildAScenePanelHandler : MonoBehaviour {

    public GameObject[] stickerSections;
    GameObject currentSection;

	// Use this for initialization
	void Start () {
        currentSection = Instantiate(stickerSections[0], Vector3.zero, Quaternion.identity) as GameObject;
        currentSection.transform.SetParent (this.transform);
        currentSection.transform.localPosition = Vector3.zero;
	}
	
	public void ThumbnailClickHandler (GameObject pickedObject) {
        int index = 0;
        foreach(GameObject section in stickerSections){
            
            // Matching is by name, so the first prefab with that name wins; if none match, the
            // current section stays and nothing is destroyed.
            if(section.name == pickedObject.name){
                
                Destroy(currentSection);
                currentSection = Instantiate(stickerSections[index], Vector3.zero, Quaternion.identity) as GameObject;
                currentSection.transform.SetParent(this.transform);
                currentSection.transform.localPosition = Vector3.zero;
                
                break;
            }
            index++;
        }
	}
}
