/*
 * Waits for a left click on the menu, then plays a flash animation and a start sound and loads
 * scene index 1 one second later.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {

    public Animator flashAnim;
    public AudioClip startNoise;

    AudioSource aud;

	// Use this for initialization
	void Start () {
        aud = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	    if (Input.GetMouseButtonDown(0))
        {
            StartCoroutine(LoadBuilder());
        }
	}

    IEnumerator LoadBuilder()
    {
        flashAnim.Play("MenuFlash");
        aud.PlayOneShot(startNoise);
        yield return new WaitForSeconds(1);
        Application.LoadLevel(1);
    }
}
