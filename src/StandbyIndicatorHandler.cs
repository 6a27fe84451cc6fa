/*
 * Turns this object one degree about Z every 0.2 seconds while it is enabled, which is five
 * degrees per second.
 */
using UnityEngine;
using System.Collections;

public class StandbyIndicatorHandler : MonoBehaviour {

	public float rotateSpeed;

	void OnEnable() {
		StartCoroutine ("Animate");
	}

	void OnDisable() {
		StopCoroutine ("Animate");
	}

	IEnumerator Animate() {
		while ( true ) {
			transform.Rotate (new Vector3 (0, 0, 1));
			yield return new WaitForSeconds (0.2f);
		}
	}
}
