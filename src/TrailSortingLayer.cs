/*
 * Puts the trail renderer on the configured sorting layer with order 2 at Start.
 */
using UnityEngine;

public class TrailSortingLayer : MonoBehaviour {

    public TrailRenderer trail;
    public string sortingLayerName;

	// Use this for initialization
	void Start () {
        trail.sortingLayerName = sortingLayerName;
        trail.sortingOrder = 2;
	}
}
