/*
 * Swaps this object's sprite to the enabled one at start when gameSaved is 1.
 */
using UnityEngine;

public class ContinueButtonEnabler : MonoBehaviour {

    public Sprite enabled;
    // Use this for initialization
    void Start () {
		if (PlayerPrefs.GetInt("gameSaved") == 1)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = enabled;
        }
	}
}
