/*
 * Holds page container objects and narrative and dialogue text assets set in the inspector; Start
 * and Update do nothing.
 */
using UnityEngine;

public class scriptVolumeContainer : MonoBehaviour 
{
    public GameObject[] pageContainers;
    [Header("Text Assets")]
    public TextAsset volumeNarrative;
    public TextAsset volumeDialogue;

	void Start () 
    {
	
	}
	
	void Update () 
    {
	
	}
}
