using UnityEngine;

public class SlowlyRotateCamera : MonoBehaviour
{
	public float turnSpeed = 4.0f;		// Speed of camera turning when mouse moves in along an axis
	public float panSpeed = 4.0f;		// Speed of the camera when being panned
	public float zoomSpeed = 4.0f;		// Speed of the camera going back and forth

	private Vector3 mouseOrigin;	// Position of cursor when mouse dragging starts
	private bool isPanning;		// Is the camera being panned?
	private bool isRotating;	// Is the camera being rotated?
	private bool isZooming;		// Is the camera zooming?


	// Use this for initialization
	void Start()
	{
	}
	void Update()
	{
		// Slowly spins about the world up axis at one degree per second even without input.
		transform.Rotate (Vector3.up * Time.deltaTime); 
		// Get the left mouse button
		if (Input.GetMouseButtonDown(0))
		{
			// Get mouse origin
			mouseOrigin = Input.mousePosition;
			isRotating = true;
		}
		// Get the right mouse button
		if (Input.GetMouseButtonDown(1))
		{
			// Get mouse origin
			mouseOrigin = Input.mousePosition;
			isPanning = true;
		}
		// Get the middle mouse button
		if (Input.GetMouseButtonDown(2))
		{
			// Get mouse origin
			mouseOrigin = Input.mousePosition;
			isZooming = true;
		}
		// Disable movements on button release
		if (!Input.GetMouseButton(0)) isRotating=false;
		if (!Input.GetMouseButton(1)) isPanning=false;
		if (!Input.GetMouseButton(2)) isZooming=false;

		// Rotate camera around the Y axis
		if (isRotating)
		{
			// The drag is measured from where the button went down in viewport units, so holding
			// still at an offset keeps turning every frame.
			Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);
			transform.RotateAround (transform.position, Vector3.up, pos.x * turnSpeed);
		}

		// Move the camera linearly along Z axis
		if (isZooming)
		{ 
			// Vertical drag moves along the camera's forward vector; the farther from the start
			// point, the faster it moves.
			Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);

			// Calculate direction to move
			Vector3 move = pos.y * zoomSpeed * transform.forward; 

			// Move camera
			transform.Translate(move, Space.World);
		}

		// Move the camera in its own plane
		if (isPanning)
		{
			Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - mouseOrigin);

			Vector3 move = new Vector3(pos.x * panSpeed, pos.y * panSpeed, 0);
			transform.Translate(move, Space.Self);
		}
	}
}
