using UnityEngine;

public class Fishbowl : MonoBehaviour {

	// Update is called once per frame
	void Update () {

        // Sets world rotation to 180 degrees about Y every frame, overriding any rotation
        // inherited from a parent or applied elsewhere.
        transform.rotation = new Quaternion(0, 1, 0, 0);
	}
}
