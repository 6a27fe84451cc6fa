/*
 * Makes a scene sticker react to taps: a tap picked on this object replays a shake-and-punch
 * animation, asks the content flow manager (found by tag) for a dialogue box and, for animals,
 * plays a sound named after the object.
 */
using UnityEngine;
using DG.Tweening;
public class scriptStickerHitbox : MonoBehaviour {
	
	[Header("Sticker Properties")]
	public bool isAnimal;
	private scriptContentFlowManager contentFlowManager;
	[Header("Shake Properties")]
	public float shakeDuration = .6f;
	public Vector3 shakeVector = new Vector3(0.4f, 0.4f, 0.0f);
	private Sequence clickSeq;
	public float punchDuration = .6f;
	public Vector3 punchVector = new Vector3(0.0f, 0.0f, 15.0f);

	// Use this for initialization
	void Start () 
	{
		contentFlowManager = GameObject.FindGameObjectWithTag("ContentFlowManager").GetComponent<scriptContentFlowManager>();
		// Built paused and not auto-killed so the same sequence can be restarted on every tap.
		clickSeq = DOTween.Sequence().SetAutoKill(false).Pause()
			.Append(this.transform.DOShakePosition(shakeDuration, shakeVector, 10, 90, false))
			.Join(this.transform.DOPunchRotation(punchVector, punchDuration, 10, 1f));
	}

	void OnEnable()
    {
        EasyTouch.On_SimpleTap += On_SimpleTap;
    }

	private void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	private void OnDestroy()
	{
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent()
	{
		EasyTouch.On_SimpleTap -= On_SimpleTap;
	}
	// Update is called once per frame
	void Update () {
	
	}
	
	public void On_SimpleTap(Gesture gesture)
    {
        // The tap event is global, so each hitbox ignores taps picked on other objects.
        if(gesture.pickedObject == this.gameObject)
        {
			clickSeq.Restart();
			contentFlowManager.LoadDialogueBox(this.transform, null);
			
			if(isAnimal)
			{
				contentFlowManager.PlayAnimalSound(this.transform.name);
			}
        }
    }
}
