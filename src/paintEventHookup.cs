/*
 * In Awake, wires this button's click to a UIEvents handler on the scene object named EventSystem,
 * chosen by the inspector value of thing. A value that matches none of the cases adds no listener.
 */
using UnityEngine;

using UnityEngine.UI;

public class paintEventHookup : MonoBehaviour
{
	public string thing = "";

	void Awake ()
	{
		UIEvents uie = GameObject.Find ("EventSystem").GetComponent<UIEvents> ();
		if ( thing == "trash" ) {
			GetComponent<Button>().onClick.AddListener(() =>
				{
					uie.ShowTrashConfirmDialog();
				});			
		} else if ( thing == "backImg") {
			GetComponent<Button>().onClick.AddListener(() =>
				{
					uie.PreviousButtonClickEvent();
				});			
		} else if ( thing == "nextImg") {
			GetComponent<Button>().onClick.AddListener(() =>
				{
					uie.NextButtonClickEvent();
				});			
		} else if ( thing == "clearYes" || thing == "clearNo" ) {
			// Both confirm buttons pass their own object so the handler can tell yes from no.
			GetComponent<Button>().onClick.AddListener(() =>
				{
					uie.TrashConfirmDialogEvent(gameObject);
				});			
		}
	}
}
