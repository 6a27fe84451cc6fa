using UnityEngine;

/// <summary>
/// Holds the Purchaser and the volume number chosen on this screen.
/// </summary>
public class PurchaseScreen : MonoBehaviour
{
    [Header ("References")]
    public Purchaser purchaser;
    public int selectedVolNum;

	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void PurchaseContent()
    {
    }
}
