using UnityEngine;

public class scriptGameStart : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
		print("starting game");
		// The game state is kept across scene loads before it is started.
		DontDestroyOnLoad(gamestate.Instance);
		gamestate.Instance.startState();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
