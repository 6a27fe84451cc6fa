/*
 * Does nothing when attached, since Start and Update have empty bodies.
 */
using UnityEngine;

public class AttachToMasterDatabase : MonoBehaviour
{

	void Start ()
    {
        
	}
	
	void Update ()
    {
	    
	}
}
