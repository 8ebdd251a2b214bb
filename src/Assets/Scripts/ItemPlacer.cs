/*
 * Lets the player build a sculpture by copying a preview object that follows the mouse, then
 * scores it. Each frame Update reads input, cycles the preview through items, rotates the camera
 * and moves the preview to the point under the mouse. A left click copies the preview into the
 * persistent "sculpture" hierarchy, and UpdateStats then recomputes value and shock from the tags
 * of every transform under it. Finish switches to presentation mode with a generated title, and
 * Reset erases the sculpture piece by piece through the Erasing coroutine. The raycast in Update
 * fills placeObj, hit and lastHit, which the placement methods then read.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ItemPlacer : MonoBehaviour {

    public GameObject[] items;
    int currentItem;
    GameObject placeObj;
    RaycastHit hit;
    Ray ray;
    public int rotationLeniance = 500;
    /// <summary>
    /// Cleared by DisablePlacer and set again by EnablePlacer or at the end of Erasing; while it is
    /// false, clicks place nothing and CalculateValue leaves value and shock at zero.
    /// </summary>
    bool canPlace = true;
    GameObject sculpture;
    GameObject lastHit;
    AudioSource aud;

    public AudioClip cycleSound;
    public AudioClip placeSound;
    public AudioClip clearSound;
    public AudioClip clap;
    public AudioClip screenshotnoise;

    public AudioClip lightConfirm;

    int value;
    int shock;

    public Text valueText;
    public Text valueText2;
    public Text shockText;
    public Slider shockSlider;

    public Text currentObject;
    public Text booster;

    public Animator boosterAnim;

    GameObject cameraHolder;
    public GameObject pof;

    public Sprite[] emotions = new Sprite[4];
    public Image emotion;
    public Image emotion2;

    bool presentationMode;

    public AudioClip[] placementSounds;

    bool autoRotate;

    public Canvas[] canvases;
    public Text sculptureNameText;

    public GameObject cameraContainer;

    bool isErasing;

    // Use this for initialization
    void Start()
    {
        //Caching vars
        cameraHolder = GameObject.Find("CameraHolder");
        // The first item starts as the preview, so items must not be empty when Start runs.
        placeObj = Instantiate(items[currentItem]);
        sculpture = new GameObject();
        sculpture.name = "sculpture";
        valueText.text = "$0";
        aud = GetComponent<AudioSource>();

        // Keeps the sculpture root alive across scene loads, where other scripts find it by the
        // name set above.
        DontDestroyOnLoad(sculpture.transform);
    }

    string sculptureName; 

    int expensiveCount;
    int conceptualCount;
    int rusticCount;
    int brightCount;
    int shockingCount;

    // Update is called once per frame
    void Update()
    {
        // The time scale follows the slider every frame, so it also stretches or shortens the
        // WaitForSeconds delays in Erasing.
        Time.timeScale = timeSlider.value;

        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
        {
            PrevItem();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.S))
        {
            NextItem();
        }

        Fixname();

        if (autoRotate)
        {
            // This is a fixed 2 degrees per frame, not scaled by deltaTime, so the spin speed
            // follows the frame rate.
            cameraHolder.transform.Rotate(new Vector3(0, 2, 0));
        }
        

        if (Input.GetMouseButtonDown(0) && canPlace && !presentationMode)
        {
            PlaceObject();
            
        }

        // Scroll and horizontal input both turn the camera container; for example, full horizontal
        // input at 60 frames per second adds 100/60, about 1.7 degrees per frame.
        float mwheel = Input.GetAxis("Mouse ScrollWheel") * 150;
        float rotationX = Input.GetAxis("Horizontal") * 100F;

        rotationX *= Time.deltaTime;
        mwheel *= Time.deltaTime;

        cameraContainer.transform.Rotate(0, rotationX + mwheel, 0);

        // Adds an extra 20-degree turn each frame while Erasing runs.
        if (isErasing) cameraContainer.transform.Rotate(0, 20, 0);

        Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
        placeObj.transform.rotation = new Quaternion(rotation.x, cameraHolder.transform.rotation.y, cameraHolder.transform.rotation.z, cameraHolder.transform.rotation.w);
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // The preview moves only when the mouse moved on both axes this frame; otherwise hit and
        // lastHit keep their earlier values.
        if (Input.GetAxis("Mouse X") != 0 && Input.GetAxis("Mouse Y") != 0)
        {
            if (Physics.Raycast(ray, out hit))
            {
                placeObj.transform.position = hit.point;

                // Remembered so that PlaceObject can parent the new piece to whatever was under
                // the cursor.
                lastHit = hit.collider.gameObject;
            }
        }
    }

    /// <summary>
    /// Advances the index cyclically; with three items, index 2 wraps to 0. The preview is then
    /// rebuilt at the last hit point.
    /// </summary>
    public void NextItem()
    {
        if (currentItem != items.Length - 1)
        {
            currentItem++;
            
        }
        else if (currentItem == items.Length - 1)
        {
            currentItem = 0;
        }
        
        UpdateObject(placeObj);
        aud.PlayOneShot(cycleSound);
    }

    /// <summary>
    /// Works like NextItem in reverse: index 0 wraps to items.Length - 1.
    /// </summary>
    public void PrevItem()
    {
        if (currentItem != 0)
        {
            currentItem--;
            
        }
        else if (currentItem == 0)
        {
            currentItem = items.Length - 1;
        }
        
        UpdateObject(placeObj);
        aud.PlayOneShot(cycleSound);
    }
    public void DisablePlacer()
    {
        canPlace = false;
    }

    public void EnablePlacer()
    {
        canPlace = true;
    }

    void Fixname()
    {
        string name = placeObj.name;

        // Instantiate names copies with a seven-character "(Clone)" suffix, and this strips it for
        // the label.
        name = name.Substring(0, name.Length - 7);

        currentObject.text = name;
    }

    /// <summary>
    /// Destroys the given preview and creates a fresh instance of the current item at the last hit
    /// point; callers pass placeObj so the old preview does not linger.
    /// </summary>
    void UpdateObject(GameObject item)
    {
        Destroy(item);
        GameObject obj = Instantiate(items[currentItem]);
        obj.transform.position = hit.point;
        placeObj = obj;
    }

    /// <summary>
    /// Returns to build mode by clearing the sculpture and restoring the build canvas, the first
    /// item, the preview scale that Finish set to zero, and normal time.
    /// </summary>
    public void Reset()
    {
        emotion.sprite = emotions[0];
        emotion2.sprite = emotions[0];
        presentationMode = false;
        aud.PlayOneShot(clearSound);
        StartCoroutine(Erasing());
        canvases[0].enabled = true;
        canvases[1].enabled = false;
        autoRotate = false;
        currentItem = 0;
        UpdateObject(placeObj);
        placeObj.transform.localScale = new Vector3(1, 1, 1);
        timeSlider.value = 1;
    }

    IEnumerator Erasing()
    {
        isErasing = true;
        // GetComponentsInChildren includes the root itself and every nested piece, which is why
        // the name check below skips the root.
        Transform[] children = sculpture.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            // A destroyed parent takes its nested pieces with it before the loop reaches them
            // after the yield; Unity's null comparison is then true for those pieces, so they are
            // skipped.
            if (child != null)
            {
                if (child.gameObject.name != "sculpture")
                {
                    if (child.gameObject != null)
                    {
                        Destroy(child.gameObject);
                        // One deletion every 0.02 seconds of scaled time makes the erase visible
                        // while isErasing spins the camera.
                        yield return new WaitForSeconds(.02F);
                    }
                }
            }
        }
        // Runs after the last yield, when all pieces are gone, so the stats come out as zero.
        UpdateStats();
        valueText.text = "$0";
        valueText2.text = "$0";
        isErasing = false;
        canPlace = true;
    }

    void PlaceObject()
    {
        aud.PlayOneShot(placementSounds[Random.Range(0, placementSounds.Length)]);

        GameObject newObj = Instantiate(placeObj);
        GameObject pofThing = Instantiate(pof);
        newObj.transform.position = placeObj.transform.position;
        pofThing.transform.position = placeObj.transform.position;

        // Pieces placed on the pedestal join the sculpture root, while pieces clicked onto another
        // object become its children; nesting keeps them counted only if that object is itself
        // inside the sculpture.
        if (lastHit.name == "Pedestal")
        {
            newObj.transform.SetParent(sculpture.transform);
        }
        else
        {
            newObj.transform.SetParent(lastHit.transform);
        }
        // Layer 0 is Default, which the parameterless Physics.Raycast in Update can hit, so later
        // pieces can be stacked on this one.
        newObj.layer = 0;
        newObj.GetComponentInChildren<Collider>().gameObject.layer = 0;
        

        UpdateStats();

    }

    void UpdateStats()
    {
        CalculateValue();
        valueText.text = "$" + value.ToString();
        valueText2.text = "$" + value.ToString();
        shockText.text = "Shock Value <color='red'>" + shock.ToString() + "%</color>";
    }

    /// <summary>
    /// Saves a PNG to the desktop, named with the title that Finish generated.
    /// </summary>
    public void CaptureScreenshot()
    {
        aud.PlayOneShot(screenshotnoise);
        Application.CaptureScreenshot(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/" + sculptureName + ".png");
    }

    /// <summary>
    /// Rebuilds value and shock from scratch by summing per-tag amounts over every transform in the
    /// sculpture. Each transform has one tag, so at most one branch applies to it, and booster ends
    /// up showing the last matched amount.
    /// </summary>
    void CalculateValue()
    {
        value = 0;
        shock = 0;
        Transform[] stuff = sculpture.GetComponentsInChildren<Transform>();
        if (canPlace)
        {
            foreach (Transform t in stuff)
            {
                if (t.tag == "expensive")
                {
                    value += 1500;
                    shock -= 8;
                    booster.text = "+1500";
                    boosterAnim.SetTrigger("increase");
                }
                if (t.tag == "bright")
                {
                    value += 10;
                    shock += 1;
                    booster.text = "+10";
                    boosterAnim.SetTrigger("increase");
                }
                if (t.tag == "conceptual")
                {
                    value += 120;
                    shock += 3;
                    booster.text = "+120";
                    boosterAnim.SetTrigger("increase");
                }
                if (t.tag == "rustic")
                {
                    value += 3;
                    shock -= 1;

                    booster.text = "+3";
                    boosterAnim.SetTrigger("increase");
                }
                if (t.tag == "controversial")
                {
                    value += 215;
                    shock += 3;

                    booster.text = "+215";
                    boosterAnim.SetTrigger("increase");
                }
                if (t.tag == "shocking")
                {
                    value += 84;
                    shock += 10;

                    booster.text = "+84";
                    boosterAnim.SetTrigger("increase");
                }
                if (t.tag == "pretentious")
                {
                    value -= 5;
                    shock -= 3;
                    booster.text = "-5";
                    boosterAnim.SetTrigger("increase");
                }
                // The cap applies after each piece but the floor applies only after the loop, so
                // order matters. Eleven shocking pieces followed by one expensive piece give 100 -
                // 8 = 92, but the expensive piece first gives -8 + 110 = 102, capped to 100.
                if (shock > 100)
                {
                    shock = 100;
                }
            }

            if (shock < 0)
            {
                shock = 0;
            }
            
            // The shock bands pick the face shown on both images: under 15, 15–29, 30–59, 60–79,
            // and 80 or more. For example, one expensive and two shocking pieces give a value of
            // 1668 and a shock of 12, which selects the first face.
            if (shock < 15)
            {
                emotion.sprite = emotions[0];
                emotion2.sprite = emotions[0];
            }
            else if (shock >= 15 && shock < 30)
            {
                emotion.sprite = emotions[1];
                emotion2.sprite = emotions[1];
            }
            else if (shock >= 30 && shock < 60)
            {
                emotion.sprite = emotions[2];
                emotion2.sprite = emotions[2];
            }
            else if (shock >= 60 && shock < 80)
            {
                emotion.sprite = emotions[3];
                emotion2.sprite = emotions[3];
            }
            else if (shock >= 80)
            {
                emotion.sprite = emotions[4];
                emotion2.sprite = emotions[4];
            }
            
        }
    }
    public Slider timeSlider;
    

    /// <summary>
    /// Enters presentation mode: plays the sounds, names the sculpture, starts auto-rotation, swaps
    /// the canvases and hides the preview by scaling it to zero. While presentationMode is set,
    /// Update ignores clicks.
    /// </summary>
    public void Finish()
    {
        aud.PlayOneShot(lightConfirm);
        aud.PlayOneShot(clap);
        sculptureName = MakeName();
        sculptureNameText.text = sculptureName;
        autoRotate = true;
        presentationMode = true;
        canvases[0].enabled = false;
        canvases[1].enabled = true;
        placeObj.transform.localScale = Vector3.zero;

        timeSlider.value = 1;
    }

    /// <summary>
    /// Joins one random entry from each list and adds the current year; integer Random.Range
    /// excludes its upper bound, so every index it returns is valid.
    /// </summary>
    public string MakeName()
    {
        string[] beginning = new string[] {"Not", "Thinking", "But", "Dreams", "Touched", "Beauty", "Gesturing", "Raging War", "Journey", "Blessings", "Awakened", "Cleansing", "Untitled", "Entitlement", "To Try", "Crying", "Embrace", "Battling", "Struggling"};
        string[] middle = new string[] { "About", "With Respect To", "For", "Without", "Toward", "On", "Questioning", "On", "About", "Without"};
        string[] end = new string[] {"Life", "Blood", "Consumerism", "Gender Lines", "The Future", "Ourselves", "The Universe", "The End Times", "Religion", "My Mind", 
                                     "Myself", "The Artist", "Humanity", "Money", "Controversy", "The Final Moment", "Sexuality", "Time", "Society", "Anything", "Change",
                                    "Consumption", "Fear",};

        string result = beginning[Random.Range(0, beginning.Length)] + " " + middle[Random.Range(0, middle.Length)] + " " + end[Random.Range(0, end.Length)] + " (" + System.DateTime.Now.Year + ")";

        // childCount counts only direct children of the root, so a single piece on the pedestal is
        // enough to avoid the fixed title.
        if (sculpture.transform.childCount == 0)
            result = "Portrait of a Lazy Artist (" + System.DateTime.Now.Year + ")";

        return result;
    }
}
