using UnityEngine;

public class scriptStoryPageImages : MonoBehaviour 
{
	/// <summary>
	/// Holds story page objects assigned in the inspector; this class reads nothing from them.
	/// </summary>
	public GameObject[] storyPages;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
