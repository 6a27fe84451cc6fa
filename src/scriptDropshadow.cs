/*
 * Creates a child object with a second tk2dSprite that copies this object's sprite at the same
 * local position, drawn on the Stickers sorting layer.
 */
using UnityEngine;

public class scriptDropShadow : MonoBehaviour 
{
    tk2dSprite mySprite;
    GameObject duplicateGO;
    tk2dSprite duplicateSprite;

    void Start()
    {
        duplicateGO = new GameObject();
        mySprite = transform.GetComponent<tk2dSprite>();
        
        duplicateGO.AddComponent<tk2dSprite>();
        
        duplicateGO.transform.parent = transform;
        
        // If this object has no tk2dSprite, the child keeps an empty sprite and nothing is copied.
        if(mySprite != null)
        {
            CopySprite();
        }

    }
    void CopySprite()
    {
        duplicateGO.transform.localPosition = Vector3.zero; 
        duplicateGO.GetComponent<tk2dSprite>().SetSprite(mySprite.Collection, mySprite.spriteId);
        duplicateGO.GetComponent<tk2dSprite>().GetComponent<Renderer>().sortingLayerName = "Stickers";

    }
   
	void Update () 
    {

	}
}
