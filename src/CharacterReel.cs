using UnityEngine;

/// <summary>
/// Two strips leapfrog to make an endless scroll while the main menu is showing.
/// </summary>
public class CharacterReel : MonoBehaviour {

    public scriptMainMenuNavigation mainMenuNavigation;
    
    public Transform characterReel1;
    public Transform characterReel2;
    public float moveSpeed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        //only play animation while on the menu, stop if we're viewing the content
        if(mainMenuNavigation.menuState != scriptMainMenuNavigation.MENU_STATE.TITLE){
            return;
        }

        characterReel1.transform.Translate(moveSpeed * Time.deltaTime, 0, 0);
        characterReel2.transform.Translate(moveSpeed * Time.deltaTime, 0, 0);
        
        // Once both strips are right of world x 0, the one further right jumps back behind the
        // other. The check reads world position, but the jump sets local position.
        if(characterReel1.transform.position.x > 0){
            if(characterReel2.transform.position.x > 0){
                if(characterReel1.transform.position.x > characterReel2.transform.position.x){
                    characterReel1.transform.localPosition = new Vector2(-7.668f, -0.719f);
                }else{
                    characterReel2.transform.localPosition = new Vector2(-7.668f, -0.719f);
                }
            }
        }
	}
}
