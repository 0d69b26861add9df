// The game's five scenes with the objects and inspector settings that the scripts use, as Unity's scene
// files would hold them. Art and sound are blank placeholders that carry only a name.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Engine.Start and Engine.LoadScene look a scene up here by name and run its builder after the
    /// previous scene's objects are destroyed; a name not in this map throws KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<string, Action> all = new Dictionary<string, Action>
    {
        ["Main Menu"] = MainMenu,
        ["Choose Game Mode"] = ChooseGameMode,
        ["Game"] = Game,
        ["High Score"] = HighScore,
        ["How To Play"] = HowToPlay,
    };

    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Keeps one Sprite per name, so every call with the same name returns the same object and
    /// sprites can be compared by reference across scenes. The cache is static, so it survives
    /// scene loads, which only destroy GameObjects.
    /// </summary>
    static Sprite Art(string name) => sprites.TryGetValue(name, out var sprite) ? sprite : sprites[name] = new Sprite { name = name };

    /// <summary>
    /// The GameObject constructor adds the object to Engine.scene, so each placed object is live in
    /// the current scene; x and y are relative to the parent when one is given.
    /// </summary>
    static GameObject Place(string name, float x, float y, Transform parent = null)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    static SpriteRenderer Picture(string name, Sprite sprite, float x, float y, Transform parent = null)
    {
        var picture = Place(name, x, y, parent).AddComponent<SpriteRenderer>();
        picture.sprite = sprite;
        return picture;
    }

    static void Label(string name, string text, float x, float y, Transform parent = null) => Place(name, x, y, parent).AddComponent<Text>().text = text;

    static void Background() => Place("Background 2", 0, 0).AddComponent<CanvasGroup>().alpha = 1;

    /// <summary>
    /// The renderer and Buttons.standard share the sprite named after the button, and the pressed
    /// look is that name plus " pressed", e.g. "Exit" and "Exit pressed"; each button gets its own
    /// AudioSource.
    /// </summary>
    static GameObject Button(string name, float x, float y, Transform parent = null)
    {
        var obj = Picture(name, Art(name), x, y, parent).gameObject;
        var buttons = obj.AddComponent<Buttons>();
        buttons.standard = Art(name);
        buttons.pressed = Art(name + " pressed");
        buttons.audio = obj.AddComponent<AudioSource>();
        buttons.introSound = new AudioClip { name = "intro" };
        buttons.buttonSound = new AudioClip { name = "button" };
        buttons.backSound = new AudioClip { name = "back" };
        return obj;
    }

    static void MainMenu()
    {
        Background();
        var buttons = Place("Buttons", 0, 0).transform;
        Picture("Logo", Art("Logo"), 0, 3);
        Button("Start Game", 0, 1, buttons);
        var resume = Button("Continue", 0, 0, buttons);
        // Overrides the art Button set, so Continue first shows as disabled, while
        // Buttons.standard and ContinueButtonEnabler still hold the normal "Continue" sprite.
        resume.GetComponent<SpriteRenderer>().sprite = Art("Continue disabled");
        resume.AddComponent<ContinueButtonEnabler>().enabled = Art("Continue");
        Button("High Score", 0, -1, buttons);
        Button("How To Play", 0, -2, buttons);
        Button("Exit", 0, -3, buttons);
    }

    static void ChooseGameMode()
    {
        Background();
        var buttons = Place("Buttons", 0, 0).transform;
        Picture("Logo", Art("Logo"), 0, 3);
        Button("Back Arrow", -2, 4);
        Button("Timed Mode", 0, 0.5f, buttons);
        Button("Skilled Mode", 0, -0.5f, buttons);
    }

    static void Game()
    {
        Place("Main Camera", 0, 0).AddComponent<Camera>();
        Background();
        Button("Back Arrow", -2, 4);
        Label("Game Mode Text", "ATTEMPTS", 1, 4);
        Label("Score Number", "0", 2, 4);
        var combo = Place("Combo Area", 0, 0);
        // The combo area starts fully transparent; its two labels sit at offsets from it, so
        // moving the area moves both.
        combo.AddComponent<CanvasGroup>().alpha = 0;
        Label("Score Number 2", "", 0, 0, combo.transform);
        Label("Combo Text", "", 0, -0.3f, combo.transform);
        var line = Place("Line", 0, 3.6f);
        line.AddComponent<RectTransform>();
        line.AddComponent<Image>();
        Place("Line Template", 0, 3.6f).AddComponent<RectTransform>().rect.width = 900;
        Picture("Game Over", Art("Game Over"), 0, 0).color = new Color32(255, 255, 255, 0);

        // The bubble is built whole, then Engine.Prefab takes it and its three children out of the
        // scene, so it gets no Start or Update calls and can't be clicked or found. Instantiate
        // copies it, and each copy's SelectBubble fields point at that copy's own children.
        var bubble = Place("Bubble", 0, 0);
        bubble.AddComponent<SpriteRenderer>();
        var select = bubble.AddComponent<SelectBubble>();
        select.frontSide = Picture("Front Side", Art("yellow"), 0, 0, bubble.transform).gameObject;
        select.backSide = Picture("Back Side", null, 0, 0, bubble.transform).gameObject;
        select.emotion = Picture("Emotion", null, 0, 0, bubble.transform).gameObject;
        Engine.Prefab(bubble);

        var game = Place("Main Script", 0, 0);
        var main = game.AddComponent<MainScript>();
        main.bubble = bubble;
        // This points at the template's front side, which is out of the scene, not at the front
        // side of any copy.
        main.frontSide = select.frontSide;
        main.glowEffect = Art("glow");
        foreach (var colour in new[] { "yellow", "brown", "red", "lightgreen", "darkgreen", "purple", "blue" })
        {
            // Each colour fills two MainScript fields found by name, e.g. "red" sets red and red2
            // to the sprites "red" and "red2"; a colour with no matching public field makes
            // GetField return null and SetValue throw.
            typeof(MainScript).GetField(colour).SetValue(main, Art(colour));
            typeof(MainScript).GetField(colour + "2").SetValue(main, Art(colour + "2"));
        }
        main.audio = game.AddComponent<AudioSource>();
        main.fallSound = new AudioClip { name = "fall" };
        main.bonusSound = new AudioClip { name = "bonus" };
        main.rotateSound = new AudioClip { name = "rotate" };
        main.moveBubblesSound = new AudioClip { name = "move" };
    }

    static void HighScore()
    {
        Background();
        Button("Back Arrow", -2, 4);
        Label("My Score Text", "", 0, 2);
        Label("Score", "", 0, 1.5f);
        // Three empty labels at y 0.5, 0 and -0.5 for i = 1, 2 and 3.
        for (int i = 1; i <= 3; i++)
            Label("High Score " + i, "", 0, 1 - 0.5f * i);
    }

    static void HowToPlay()
    {
        Background();
        Button("Back Arrow", -2, 4);
    }
}
