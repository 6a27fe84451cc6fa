using UnityEngine;
using EasyMobile;
using DG.Tweening;
using TMPro;

public class TileEvent : MonoBehaviour
{
    public GameObject selectedGO;
    public BingoBehavior bingoBehavior;
    GameObject cheerio;
    public TextMeshPro label;
    public int rowNum;
    public int colNum;
    public bool selected;

    void OnEnable()
    {
        // The tap event is global. Every tile hears every tap and filters by pickedObject below.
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

    void Start()
    {
        selectedGO.SetActive (false);
    }

    public void On_SimpleTap(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject) {
            ToggleTile ();
        }
    }

    public void ToggleTile()
    {
        // Marks are frozen once a line is won, until the board is redealt.
        if (bingoBehavior.isBingo == true) return;

        if(selected == true){
            AnimateDestroyCheerio();
            selected = false;
            bingoBehavior.selectedCells [rowNum - 1, colNum - 1] = 0;
        }else{
            // Each tile has at most one marker, besides one still shrinking away. It is created on
            // each mark and parented to the board.
            if (cheerio == null) {
                cheerio = Instantiate (bingoBehavior.cheerio, this.transform.position, Quaternion.identity) as GameObject;
                cheerio.transform.SetParent (bingoBehavior.gameObject.transform);
            }
            selected = true;
            bingoBehavior.selectedCells [rowNum - 1, colNum - 1] = 1;
            // Only marking can complete a line, so unmarking skips the win check.
            bingoBehavior.CheckForWin ();
        }
    }

    public void AnimateDestroyCheerio()
    {
        if (cheerio != null) {
            // The marker is destroyed after its 0.5 second shrink. The reference is dropped at
            // once, so a mark during the shrink makes a new marker.
            GameObject shrinking = cheerio;
            cheerio = null;
            shrinking.transform.DOScale (0, 0.5f).SetEase (Ease.InBack).OnComplete (() => DestroyCheerio (shrinking));
        }
    }

    void DestroyCheerio(GameObject shrinking)
    {
        Destroy (shrinking);
    }
}
