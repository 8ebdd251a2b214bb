/*
 * Makes extra objects added under this one bounce. In each frame where it has more than two
 * children, it plays Bounce and moves the newest child under the first child, snapped to that
 * child's height.
 */
using UnityEngine;

public class Tramp : MonoBehaviour {

    Transform bounceBox;
    Animator bounceAnim;
	// Use this for initialization
	void Start () {
        bounceBox = transform.GetChild(0);
        bounceAnim = gameObject.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        if (transform.childCount > 2)
        {
            bounceAnim.Play("Bounce");
            Transform bounceObj =  transform.GetChild(transform.childCount - 1);
            
            bounceObj.SetParent(bounceBox);
            bounceObj.position = new Vector3(bounceObj.position.x, bounceBox.position.y, bounceObj.position.z);
        }
	}
}
