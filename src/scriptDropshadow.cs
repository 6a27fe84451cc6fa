using UnityEngine;

/// <summary>
/// Adds a child copy of this sprite on the "Stickers" sorting layer. The copy shows the same sprite
/// id and serves as a drop shadow.
/// </summary>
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
        
        duplicateGO.transform.parent = mySprite.transform;
        
        if(mySprite != null)
        {
            Taco();
        }

    }
    void Taco()
    {
        duplicateGO.transform.position = new Vector2(-4.090578f, -0.2104099f); 
        duplicateGO.GetComponent<tk2dSprite>().SetSprite(mySprite.spriteId);
        duplicateGO.GetComponent<tk2dSprite>().GetComponent<Renderer>().sortingLayerName = "Stickers";

    }
   
	void Update () 
    {

	}
}
