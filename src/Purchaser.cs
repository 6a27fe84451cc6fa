/*
 * Holds a menu navigation reference, a product-name list and three product ID strings; Start and
 * InitializePurchasing have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

public class Purchaser : MonoBehaviour
{
    public scriptMainMenuNavigation mainMenuNavigation;

    private List<string> productNames = new List<string>();
    
    private static string kProductIDConsumable   = "consumable";
    private static string kProductIDNonConsumable = "nonconsumable";
    private static string kProductIDSubscription = "subscription";
    
	// Use this for initialization
	void Start ()
    {
        
	}

    public void InitializePurchasing ()
    {
    }
}
