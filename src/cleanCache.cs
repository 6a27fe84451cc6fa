using System.Diagnostics;
using UnityEngine;
 
public class CleanCache : MonoBehaviour {
	// Use this for initialization
	void Start () 
	{
		// This clears Unity's cache at scene start and logs whether it succeeded.
		UnityEngine.Debug.Log(UnityEngine.Caching.CleanCache());
	}
 
    // Update is called once per frame
    void Update () {
         
    }
}
