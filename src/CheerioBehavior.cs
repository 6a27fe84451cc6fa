/*
 * Plays a one-shot pop when the object starts: it scales up to scaleMax, then settles to
 * naturalScale while drifting a fixed distance in a random direction.
 */
using UnityEngine;
using DG.Tweening;

public class CheerioBehavior : MonoBehaviour {

    [Header("Scale Properties")]
    public float scaleMin = 1.0f;
    public float scaleMax = 0.5f;
    public float naturalScale = 0.25f;
    public Ease scaleOutEase;

    [Header("Jitter Properties")]
    public float jitterValue = 1f;
    public float strength = 1f;
    public int vibrato = 10;
    public float randomness = 90f;
    public Ease shakeEase;
    
    [Header("Durations")]
    public float scaleUpDuration = 0.35f;
    public float scaleDownDuration = 0.25f;
    public float shakePositionDuration = 1f;
    public float shakeLength = 1f;


	// Use this for initialization
	void Start () {
        PlayAnim();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void PlayAnim()
    {
        float randomX = Random.Range(-1f, 1f);
        float randomY = Random.Range(-1f, 1f);
        
        Vector3 driftOffset = new Vector3(randomX, randomY, 0f);
        // Normalizing gives the drift a length of shakeLength whatever the random components are,
        // e.g. (0.3, -0.4) becomes (0.6, -0.8) before scaling.
        driftOffset = driftOffset.normalized;

        driftOffset *= shakeLength;
        
        var cheerioSequence = DOTween.Sequence();
            
        cheerioSequence.Append(transform.DOScale(scaleMax, scaleUpDuration).SetEase(scaleOutEase));
        cheerioSequence.Append(transform.DOScale(naturalScale, scaleDownDuration));
        // Join runs the move alongside the scale-down, so both start only after the scale-up ends.
        cheerioSequence.Join(transform.DOMove(transform.position + driftOffset, shakePositionDuration).SetEase(shakeEase));

        cheerioSequence.Play();
    }
}
