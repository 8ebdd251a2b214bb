using UnityEngine;

public class PresentationMode : MonoBehaviour {

    GameObject cameraHolder;
    GameObject sculpture;

	// Use this for initialization
	void Start () {
        cameraHolder = GameObject.Find("CameraHolder");
        // Finds the object that ItemPlacer created by name.
        sculpture = GameObject.Find("sculpture");
        Debug.Log(sculpture.transform.childCount);
    
	}
	
	// Update is called once per frame
	void Update () {
        // Turns 3 degrees per frame, not scaled by deltaTime.
        cameraHolder.transform.Rotate(new Vector3(0, 3, 0));   
	}
}
