/*
 * Adds a clicked bubble to MainScript's selection of up to three, each next to those already
 * chosen, and shows MainScript's glow sprite on that bubble's own renderer.
 */
using UnityEngine;

public class SelectBubble : MonoBehaviour {

    public GameObject frontSide;
    public GameObject backSide;
    public GameObject emotion;
    public bool foundHorizontally;
    public bool foundVerticallyLR;
    public bool foundVerticallyRL;
    private MainScript mainScript;

    // Use this for initialization
    void Start () {
        mainScript = FindObjectOfType<MainScript>();
    }

    void OnMouseDown()
    {
        int count = mainScript.selectedBubblesCount;
        // A count of -1 or 3 blocks any pick, as does a bubble above y 3.
        if (count == -1 | count == 3 | transform.position.y > 3)
        {
            return;
        }
        // A bubble that is not next to every earlier pick clears their glow and becomes the first
        // pick. For example, clicking the first bubble again gives distance 0, fails IsNeighbour,
        // and restarts the selection with that bubble alone.
        if ((count > 0 && !IsNeighbour(mainScript.firstBubble)) | (count > 1 && !IsNeighbour(mainScript.secondBubble)))
        {
            mainScript.firstBubble.GetComponent<SpriteRenderer>().sprite = null;
            if (count > 1)
            {
                mainScript.secondBubble.GetComponent<SpriteRenderer>().sprite = null;
            }
            count = 0;
        }
        if (count == 0)
        {
            mainScript.firstBubble = gameObject;
        }
        else if (count == 1)
        {
            mainScript.secondBubble = gameObject;
        }
        else
        {
            mainScript.thirdBubble = gameObject;
        }
        GetComponent<SpriteRenderer>().sprite = mainScript.glowEffect;
        mainScript.selectedBubblesCount = count + 1;
    }

    // Neighbours' centres are 0.67 apart, any others 1.16 or more.
    bool IsNeighbour(GameObject other)
    {
        float distance = Vector3.Distance(transform.position, other.transform.position);
        return distance > 0.1f & distance < 1;
    }
}
