/*
 * Subscribes to EasyTouch simple taps while enabled and unsubscribes on disable or destroy, so
 * only an active handler receives them; a tap counts only when it picks this object, then branches
 * on its name, ReplayButton or FinishButton.
 */
using UnityEngine;
using EasyMobile;
using DG.Tweening;

public class WinScreenHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void OnEnable()
    {
        EasyTouch.On_SimpleTap += On_SimpleTap;
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    void UnsubscribeEvent()
    {
        EasyTouch.On_SimpleTap -= On_SimpleTap;
    }

    public void On_SimpleTap(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject) {
            if(gesture.pickedObject.name == "ReplayButton"){
                
            }else if(gesture.pickedObject.name == "FinishButton"){

            }
        }
    }
}
