/*
 * Destroys its own GameObject three seconds after it starts, so each spawned effect removes
 * itself.
 */
using UnityEngine;
using System.Collections;

public class SmokePof : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(Timeout());
	}

    IEnumerator Timeout()
    {
        yield return new WaitForSeconds(3);
        Destroy(gameObject);
    }
}
