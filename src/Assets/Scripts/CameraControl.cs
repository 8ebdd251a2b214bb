using UnityEngine;

public class CameraControl : MonoBehaviour {

	public float rotationSpeed = 100F;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Axis input is scaled by deltaTime, so rotationSpeed is in degrees per second rather than
        // per frame.
        float rotationX = Input.GetAxis("Horizontal") * rotationSpeed;

        rotationX *= Time.deltaTime;

        transform.Rotate(0, rotationX, 0);
	}
}
