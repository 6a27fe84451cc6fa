/*
 * Spawns one copy of volumeScroll for each volume counted in gamestate, parents each copy under
 * this object, then moves this object's anchored x by 200 per volume.
 */
using UnityEngine;

public class volumeScrollView : MonoBehaviour {

    int volumeCount;
    public GameObject volumeScroll;
    public Canvas canvas;
    void Start()
    {
        volumeCount = gamestate.Instance.volumeCount;

        for (int i = 0; i < volumeCount; i++ )
        {
            GameObject vScroll = Instantiate(volumeScroll);
            vScroll.transform.parent = this.transform;
        }

        // With 3 volumes, x becomes 600 and y stays where it was.
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(200 * volumeCount, transform.GetComponent<RectTransform>().anchoredPosition.y);
    }

    void Update()
    {

    }

}
