using UnityEngine;

public class Tramp : MonoBehaviour {

    Transform bounceBox;
    Animator nA;
	// Use this for initialization
	void Start () {
        bounceBox = transform.GetChild(0);
        nA = gameObject.GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        if (transform.childCount > 2)
        {
            nA.Play("Bounce");
            Transform bounceObj =  transform.GetChild(transform.childCount - 1).GetComponent<Transform>();
            
            bounceObj.SetParent(bounceBox.transform);
            bounceObj.position = new Vector3(bounceObj.transform.position.x, bounceBox.transform.position.y, bounceObj.transform.position.z);
        }
	}
}
