/*
 * Arrow keys steer the main camera each frame: up and down narrow or widen its field of view by
 * 0.25 per frame held, left and right orbit this object about cameraCenter at horizontalPanSpeed
 * degrees per second, and the camera is then turned to face cameraCenter.
 */
using UnityEngine;

public class scriptCameraPivot : MonoBehaviour 
{
	public Transform cameraCenter;

	public float horizontalPanSpeed = 30.0f;
	public float verticalPanSpeed = 10.0f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
		float newFov = Camera.main.fieldOfView;
		
		//fov
		if(Input.GetKey(KeyCode.DownArrow))
		{
			newFov = newFov + 0.25f;
		}
		if (Input.GetKey(KeyCode.UpArrow))
		{
			newFov = newFov - 0.25f;
		}
		
		//pitch left/right

		if(Input.GetKey(KeyCode.LeftArrow))
		{
			this.transform.RotateAround(cameraCenter.position, Vector3.up, horizontalPanSpeed * Time.deltaTime);
		}
		if(Input.GetKey(KeyCode.RightArrow))
		{
			this.transform.RotateAround(cameraCenter.position, Vector3.down, horizontalPanSpeed * Time.deltaTime);
		}

		
		Camera.main.fieldOfView = newFov;
		Camera.main.transform.LookAt(cameraCenter);
	}
}
