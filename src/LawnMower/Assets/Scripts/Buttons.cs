/*
 * Drives the menu buttons and screen fades across the Main Menu, Choose Game Mode, Game, High
 * Score and How To Play scenes. It branches on the loaded scene name and on this object's own
 * name. In Start, the matching instance places the button group one unit off position and makes
 * the overlay fully opaque. Update then runs ten frames of fade-in. A click sets sceneToLoad and
 * move, and Update runs ten frames of fade-out before loading that scene. Scenes pass state to
 * each other through PlayerPrefs flags such as isBackToMenu, gameSaved and gameOver.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Buttons : MonoBehaviour {

    /// <summary>
    /// Full-screen overlay whose CanvasGroup alpha is both the fade effect and the click gate: it
    /// is raised to 1 for transitions and clicks are accepted only when it reads 0.
    /// </summary>
    private GameObject background2;
    private GameObject buttons;
    private GameObject logo;
    public Sprite standard;
    public Sprite pressed;
    public AudioSource audio;
    public AudioClip introSound;
    public AudioClip buttonSound;
    public AudioClip backSound;
    /// <summary>
    /// 0 while idle, 1 for a back transition and 2 for a forward one. Only Choose Game Mode slides
    /// the buttons differently for the two values.
    /// </summary>
    private int move = 0;
    private string sceneToLoad;
    /// <summary>
    /// Counts fade-out frames, and the scene loads when it reaches 10. It is never reset in this
    /// class.
    /// </summary>
    private int onClickCounter = 0;
    /// <summary>
    /// Counts fade-in frames, capped at 10, so the in-animation lasts exactly ten Update calls.
    /// </summary>
    private int appearCounter = 0;
    private GameObject backArrow;
    /// <summary>
    /// Makes the 0.7-unit banner offset apply only once.
    /// </summary>
    private bool backArrowMoved = false;

    // Use this for initialization
    void Start () {
        // Every instance looks up the same shared objects, but each scene block below also checks
        // the object name, so only one instance sets up the menu scenes.
        background2 = GameObject.Find("Background 2");
        buttons = GameObject.Find("Buttons");
        logo = GameObject.Find("Logo");
        backArrow = GameObject.Find("Back Arrow");
        if (Application.loadedLevelName == "Main Menu" & name == "Start Game")
        {
            // On a return the buttons start one unit left and slide right in Update; on a fresh
            // launch they start one unit right and slide left. Ten steps of 0.1 cancel the
            // one-unit offset.
            if (PlayerPrefs.GetInt("isBackToMenu") == 1)
            {
                buttons.transform.position = new Vector3(buttons.transform.position.x - 1, buttons.transform.position.y, buttons.transform.position.z);
                if (PlayerPrefs.GetInt("isBackFromCGM") == 1)
                {
                    // Keeps the logo above the overlay while returning from Choose Game Mode.
                    // Update lowers it back to 1 when the fade-in ends.
                    logo.GetComponent<SpriteRenderer>().sortingOrder = 2;
                    PlayerPrefs.DeleteKey("isBackFromCGM");
                }
            }
            else
            {
                buttons.transform.position = new Vector3(buttons.transform.position.x + 1, buttons.transform.position.y, buttons.transform.position.z);
            }
            
            // The intro sound plays on a fresh launch or after a game over, not on an ordinary
            // return.
            if ((PlayerPrefs.GetInt("isBackToMenu") == 0) | (PlayerPrefs.GetInt("gameOver") == 1))
            {
                audio.PlayOneShot(introSound);
            }
            background2.GetComponent<CanvasGroup>().alpha = 1;
            // Clearing gameOver here means the flag lasts only until the next Main Menu load.
            PlayerPrefs.DeleteKey("gameOver");
        }
        if (Application.loadedLevelName == "Choose Game Mode" & name == "Back Arrow")
        {
            buttons.transform.position = new Vector3(buttons.transform.position.x + 1, buttons.transform.position.y, buttons.transform.position.z);
            background2.GetComponent<CanvasGroup>().alpha = 1;
        }
		// When no game is saved, the back arrow sits above the overlay during the fade-in and
		// drops to order 2 once the fade-in ends.
		if (Application.loadedLevelName == "Game")
        {
            if (PlayerPrefs.GetInt("gameSaved") == 0)
            {
                backArrow.GetComponent<SpriteRenderer>().sortingOrder = 3;
            }
            background2.GetComponent<CanvasGroup>().alpha = 1;
        }
        if (Application.loadedLevelName == "High Score")
        {
            background2.GetComponent<CanvasGroup>().alpha = 1;
            // Fills the labels from highScore1 to highScore3. A missing key shows 0, the GetInt
            // default.
            for (int i = 1; i <= 3; i++)
            {
                GameObject.Find("High Score " + i).GetComponent<Text>().text = Convert.ToString(PlayerPrefs.GetInt("highScore" + i));
            }
            // After a game over, shows this run's score and raises the back arrow above the
            // overlay.
            if (PlayerPrefs.GetInt("gameOver") == 1)
            {
                GameObject.Find("My Score Text").GetComponent<Text>().text = "MY SCORE";
                GameObject.Find("Score").GetComponent<Text>().text = Convert.ToString(PlayerPrefs.GetInt("score"));
                backArrow.GetComponent<SpriteRenderer>().sortingOrder = 2;
            }
        }
        if (Application.loadedLevelName == "How To Play")
        {
            background2.GetComponent<CanvasGroup>().alpha = 1;
        }
    }

    void OnMouseDown()
    {
        GetComponent<SpriteRenderer>().sprite = pressed;
    }

    void OnMouseUp()
    {
        // For Continue with no saved game, the sprite is left as the pressed one.
        if (name != "Continue" | PlayerPrefs.GetInt("gameSaved") == 1)
        {
            GetComponent<SpriteRenderer>().sprite = standard;
        }
    }

    /// <summary>
    /// Each branch matches this object's name. Requiring alpha 0 means a click during a fade does
    /// nothing. Forward choices set move to 2 and the back arrow sets it to 1, while Exit quits at
    /// once without fading.
    /// </summary>
    void OnMouseUpAsButton () {
        if (name == "Start Game" & background2.GetComponent<CanvasGroup>().alpha == 0)
        {
			audio.PlayOneShot(buttonSound);
            sceneToLoad = "Choose Game Mode";
            move = 2;
            // Raises the logo so it stays visible over the overlay while fading out to Choose Game
            // Mode.
            logo.GetComponent<SpriteRenderer>().sortingOrder = 2;
        }
        else if (name == "Continue" & PlayerPrefs.GetInt("gameSaved") == 1 & background2.GetComponent<CanvasGroup>().alpha == 0)
        {
			// Continue responds only when gameSaved is 1.
			audio.PlayOneShot(buttonSound);
            sceneToLoad = "Game";
            move = 2;
        }
        else if (name == "High Score" & background2.GetComponent<CanvasGroup>().alpha == 0)
        {
			audio.PlayOneShot(buttonSound);
            sceneToLoad = "High Score";
            move = 2;
        }
        else if (name == "How To Play" & background2.GetComponent<CanvasGroup>().alpha == 0)
        {
			audio.PlayOneShot(buttonSound);
            sceneToLoad = "How To Play";
            move = 2;
        }
        else if (name == "Exit" & background2.GetComponent<CanvasGroup>().alpha == 0)
        {
			audio.PlayOneShot(buttonSound);
            Application.Quit();
        }
        else if (name == "Back Arrow" & background2.GetComponent<CanvasGroup>().alpha == 0)
        {
            audio.PlayOneShot(backSound);
            sceneToLoad = "Main Menu";
            move = 1;
        }
        else if (name == "Timed Mode" & background2.GetComponent<CanvasGroup>().alpha == 0)
        {
			audio.PlayOneShot(buttonSound);
            sceneToLoad = "Game";
            move = 2;
            // A new game deletes gameSaved and records the chosen mode string under gameMode.
            backArrow.GetComponent<SpriteRenderer>().sortingOrder = 1;
            logo.GetComponent<SpriteRenderer>().sortingOrder = 1;
            PlayerPrefs.DeleteKey("gameSaved");
            PlayerPrefs.SetString("gameMode", "timed");
        }
        else if (name == "Skilled Mode" & background2.GetComponent<CanvasGroup>().alpha == 0)
        {
			audio.PlayOneShot(buttonSound);
            sceneToLoad = "Game";
            move = 2;
            backArrow.GetComponent<SpriteRenderer>().sortingOrder = 1;
            logo.GetComponent<SpriteRenderer>().sortingOrder = 1;
            PlayerPrefs.DeleteKey("gameSaved");
            PlayerPrefs.SetString("gameMode", "skilled");
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Escape behaves like clicking the back arrow, with the same alpha gate.
        if (Input.GetKeyUp(KeyCode.Escape) & name == "Back Arrow" & background2.GetComponent<CanvasGroup>().alpha == 0)
        {
            audio.PlayOneShot(backSound);
            sceneToLoad = "Main Menu";
            move = 1;
        }
        // Fade-in: alpha drops by 0.1 and the buttons move 0.1 each frame, so after ten frames the
        // one-unit offset from Start is undone.
        if (Application.loadedLevelName == "Main Menu" & name == "Start Game" & appearCounter < 10)
        {
            background2.GetComponent<CanvasGroup>().alpha -= 0.1f;
            if (PlayerPrefs.GetInt("isBackToMenu") == 1)
            {
                buttons.transform.position = new Vector3(buttons.transform.position.x + 0.1f, buttons.transform.position.y, buttons.transform.position.z);
            }
            else
            {
                buttons.transform.position = new Vector3(buttons.transform.position.x - 0.1f, buttons.transform.position.y, buttons.transform.position.z);
            }
            appearCounter++;
            // On the last fade-in frame of a return, the flag is consumed and the logo goes back
            // behind the overlay.
            if ((appearCounter == 10) & (PlayerPrefs.GetInt("isBackToMenu") == 1))
            {
                PlayerPrefs.DeleteKey("isBackToMenu");
                logo.GetComponent<SpriteRenderer>().sortingOrder = 1;
            }
        }
        if (Application.loadedLevelName == "Choose Game Mode" & name == "Back Arrow" & appearCounter < 10)
        {
            background2.GetComponent<CanvasGroup>().alpha -= 0.1f;
            buttons.transform.position = new Vector3(buttons.transform.position.x - 0.1f, buttons.transform.position.y, buttons.transform.position.z);
            appearCounter++;
        }
        if (Application.loadedLevelName == "Game" & appearCounter < 10)
        {
            background2.GetComponent<CanvasGroup>().alpha -= 0.1f;
            appearCounter++;
            // At the end of the fade-in, the back arrow drops to order 2.
            if ((PlayerPrefs.GetInt("gameSaved") == 0) & (appearCounter == 10))
            {
                backArrow.GetComponent<SpriteRenderer>().sortingOrder = 2;
            }
        }
        if (Application.loadedLevelName == "High Score" & appearCounter < 10)
        {
            background2.GetComponent<CanvasGroup>().alpha -= 0.1f;
            appearCounter++;
        }
        if (Application.loadedLevelName == "How To Play" & appearCounter < 10)
        {
            background2.GetComponent<CanvasGroup>().alpha -= 0.1f;
            appearCounter++;
        }

        // Fade-out: each frame adds 0.1 alpha and counts one frame. Testing for exactly 10
        // requests the load once, even though the counter keeps rising if Update runs again before
        // the switch.
        if (move != 0)
        {
            if (Application.loadedLevelName == "Main Menu")
            {
                // On the Main Menu, the buttons always slide left whatever the value of move.
                buttons.transform.position = new Vector3(buttons.transform.position.x - 0.1f, buttons.transform.position.y, buttons.transform.position.z);
                background2.GetComponent<CanvasGroup>().alpha += 0.1f;
                onClickCounter++;
                if (onClickCounter == 10)
                {
                    Application.LoadLevel(sceneToLoad);
                }
            }
            if (Application.loadedLevelName == "Choose Game Mode")
            {
                if (move == 1)
                {
                    buttons.transform.position = new Vector3(buttons.transform.position.x + 0.1f, buttons.transform.position.y, buttons.transform.position.z);
                    background2.GetComponent<CanvasGroup>().alpha += 0.1f;
                }
                else if (move == 2)
                {
                    buttons.transform.position = new Vector3(buttons.transform.position.x - 0.1f, buttons.transform.position.y, buttons.transform.position.z);
                    background2.GetComponent<CanvasGroup>().alpha += 0.1f;
                }
                onClickCounter++;
                if (onClickCounter == 10)
                {
                    // A back move sets both flags, so the Main Menu's Start slides the buttons in
                    // from the left and keeps the logo raised.
                    if (move == 1)
                    {
                        PlayerPrefs.SetInt("isBackToMenu", 1);
                        PlayerPrefs.SetInt("isBackFromCGM", 1);
                    }
                    Application.LoadLevel(sceneToLoad);
                }
            }
            if (Application.loadedLevelName == "Game")
            {
                background2.GetComponent<CanvasGroup>().alpha += 0.1f;
                onClickCounter++;
                if (onClickCounter == 10)
                {
                    // Marks the next Main Menu load as a return, which skips the intro sound and
                    // reverses the slide direction.
                    PlayerPrefs.SetInt("isBackToMenu", 1);
                    Application.LoadLevel(sceneToLoad);
                }
            }
            if (Application.loadedLevelName == "High Score")
            {
                // On the first fade-out frame after a game over, the back arrow drops to order 1,
                // under its earlier order of 2.
                if ((onClickCounter == 0) & (PlayerPrefs.GetInt("gameOver") == 1))
                {
                    backArrow.GetComponent<SpriteRenderer>().sortingOrder = 1;
                }
                background2.GetComponent<CanvasGroup>().alpha += 0.1f;
                onClickCounter++;
                if (onClickCounter == 10)
                {
                    PlayerPrefs.SetInt("isBackToMenu", 1);
                    Application.LoadLevel(sceneToLoad);
                }
            }
            if (Application.loadedLevelName == "How To Play")
            {
                background2.GetComponent<CanvasGroup>().alpha += 0.1f;
                onClickCounter++;
                if (onClickCounter == 10)
                {
                    PlayerPrefs.SetInt("isBackToMenu", 1);
                    Application.LoadLevel(sceneToLoad);
                }
            }
        }
        // This is checked every frame, so the 0.7-unit lift applies once isBannerLoaded becomes 1,
        // even if that happens after the scene starts.
        if ((name == "Back Arrow") && (backArrowMoved == false) && (PlayerPrefs.GetInt("isBannerLoaded") == 1))
        {
            gameObject.GetComponent<Transform>().position = new Vector3(gameObject.GetComponent<Transform>().position.x, gameObject.GetComponent<Transform>().position.y + 0.7f, gameObject.GetComponent<Transform>().position.z);
            backArrowMoved = true;
        }
    }
}
