/*
 * Bounces a sheep up and down without end, each tween's completion starting the other, while its
 * shadow shrinks as the sheep rises and grows as it falls.
 */
using UnityEngine;
using DG.Tweening;

public class LoadingSheepAnimation : MonoBehaviour {

    public RectTransform sheep;
    public RectTransform shadow;

    [Header ("positions")]
    public float maxY = 1.0f;
    public float minY;
    public float moveDuration = 1f;
    public Ease upEaseType, downEaseType;

    [Header("Shadow")]
    public float maxScale = 0.5f;
    private float minScale;
    
	// Use this for initialization
	void Start () {
        
        // The shadow's smallest scale is half its largest, 0.25 with the default 0.5.
        minScale = maxScale * 0.5f;

        BounceUp();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void BounceUp()
    {
        sheep.DOAnchorPos(new Vector2(0, maxY), moveDuration, false).SetEase(upEaseType).OnComplete(BounceDown);

        // Sharing moveDuration and ease with the sheep keeps the shadow in step with it.
        shadow.DOScale(new Vector2(minScale,minScale), moveDuration).SetEase(upEaseType);
    }

    void BounceDown()
    {
        sheep.DOAnchorPos(new Vector2(0, minY), moveDuration, false).SetEase(downEaseType).OnComplete(BounceUp);

        shadow.DOScale(new Vector2(maxScale, maxScale), moveDuration).SetEase(downEaseType);
    }
}
