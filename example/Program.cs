// The player: starts the game at the Main Menu on the Unity stand-in and takes one command a line:
// click NAME, click X Y, key NAME, wait N, show. At the end of its input it quits as the game does.
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// Loads preferences from a per-user folder so a saved game or high scores carry between runs, then
// starts the engine and reads commands until input ends or the engine reports a quit. Each line
// splits into a command word and the rest: click and key advance one frame with that input, wait
// advances N frames, and show prints the scene. The invariant culture makes float parsing and the
// 0.00 formats use a dot whatever the machine's settings.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
PlayerPrefs.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "LawnMower", "PlayerPrefs"));
Engine.Start(Scenes.all, "Main Menu");
for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
{
    // Splitting at the first space only keeps names with spaces whole, so "click Start Game" gives
    // the argument "Start Game".
    var command = line.Trim().Split(' ', 2);
    var argument = command.Length > 1 ? command[1].Trim() : "";
    var point = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (command[0])
    {
        case "click":
            // Exactly two numbers mean a point to hit-test, as in "click 0.5 1"; anything else is
            // looked up as an object name.
            var target = point.Length == 2 && float.TryParse(point[0], out var x) && float.TryParse(point[1], out var y) ? Engine.Hit(x, y) : GameObject.Find(argument);
            if (target == null)
                Console.WriteLine("nothing to click there");
            // The frame runs even when nothing was found, so the command still advances time.
            Engine.Frame(target);
            break;
        case "key":
            if (!Enum.TryParse<KeyCode>(argument, out var key))
                goto default;
            Engine.Frame(key: key);
            break;
        case "wait":
            if (!int.TryParse(argument, out var frames))
                goto default;
            // Stops early if a frame quits the game.
            for (int i = frames; i > 0 && !Engine.quit; i--)
                Engine.Frame();
            break;
        case "show":
            foreach (var obj in Engine.scene)
            {
                var picture = obj.GetComponent<SpriteRenderer>();
                var text = obj.GetComponent<Text>();
                var group = obj.GetComponent<CanvasGroup>();
                // A sprite's name and sorting order comes first, then quoted text, then a canvas
                // alpha; objects with none of these are not printed.
                var shown = picture?.sprite != null ? picture.sprite.name + " " + picture.sortingOrder : text != null ? "\"" + text.text + "\"" : group != null ? "alpha " + group.alpha : null;
                if (shown != null)
                    Console.WriteLine($"{obj.name} ({obj.transform.position.x:0.00}, {obj.transform.position.y:0.00}) {shown}");
            }
            break;
        default:
            Console.WriteLine("commands: click NAME, click X Y, key NAME, wait N, show");
            break;
    }
}
// Only reached by running out of input, so a game that already quit is not quit again.
if (!Engine.quit)
    Application.Quit();
