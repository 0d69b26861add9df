// One test for each screen and rule: the player's own scenes run through the stand-in's loop with frames, clicks and keys.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads an empty preferences file, optionally writes a saved game into it, starts a
/// scene, then drives the engine with waits, clicks, picks and keys before checking preferences,
/// texts and sprites. The engine, preferences and console are shared static state, hence no
/// parallel tests. Colour builds a board with no line, and Paint overwrites cells to plant the
/// lines a test needs.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Colour takes index (3i+j+7)%7; the +7 keeps row -1 non-negative, so Colour(-1,0) is
    /// colours[4], darkgreen, and Colour(0,0) is yellow.
    /// </summary>
    static readonly string[] colours = { "yellow", "brown", "red", "lightgreen", "darkgreen", "purple", "blue" };

    // A board on which neighbours always differ, so that it holds no line; row -1 is the bubbles waiting above it.
    static string Colour(int i, int j) => colours[(3 * i + j + 7) % 7];

    /// <summary>
    /// Setup writes its preferences before Engine.Start, so the scene sees them when it starts.
    /// </summary>
    static void Start(string scene, Action setup = null)
    {
        PlayerPrefs.Load(Path.GetTempFileName());
        setup?.Invoke();
        Engine.Start(Scenes.all, scene);
    }

    /// <summary>
    /// Writes a 9-row by 7-column board, the 7 waiting bubbles, the mode, the score and the
    /// attempts or seconds left.
    /// </summary>
    static void SaveGame(string mode, int score, int attemptsOrTime)
    {
        PlayerPrefs.SetInt("gameSaved", 1);
        PlayerPrefs.SetString("gameMode", mode);
        PlayerPrefs.SetInt("score", score);
        PlayerPrefs.SetInt("attemptsOrTime", attemptsOrTime);
        for (int j = 0; j < 7; j++)
        {
            PlayerPrefs.SetString("newBubbles" + j, Colour(-1, j));
            for (int i = 0; i < 9; i++)
                PlayerPrefs.SetString("bubbles" + i + "_" + j, Colour(i, j));
        }
    }

    /// <summary>
    /// Cells are named "row_column", as in "8_0".
    /// </summary>
    static void Paint(string colour, params string[] cells)
    {
        foreach (var cell in cells)
            PlayerPrefs.SetString("bubbles" + cell, colour);
    }

    // A line of three yellows at the bottom left.
    static void SaveLine() => Paint("yellow", "8_0", "8_1", "8_2");

    static void Wait(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    static void Click(string name) => Engine.Frame(GameObject.Find(name));

    // Clicks the bubble of row i, column j as the player's `click X Y` does.
    static void Pick(int i, int j) => Engine.Frame(Engine.Hit(-2.18f + 0.67f * j + 0.335f * (i % 2), 2.54f - 0.58f * i));

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static string Sprite(string name) => GameObject.Find(name).GetComponent<SpriteRenderer>().sprite.name;

    /// <summary>
    /// Each Front Side bubble becomes position plus sprite name, sorted so that comparisons ignore
    /// scene order.
    /// </summary>
    static List<string> Board() => Engine.scene.Where(o => o.name == "Front Side")
        .Select(o => $"{o.transform.position.x:0.0} {o.transform.position.y:0.0} {o.GetComponent<SpriteRenderer>().sprite.name}").OrderBy(s => s).ToList();

    [Fact]
    public void MainMenuButtonsLoadTheirScreensAfterTheIntro()
    {
        // Each button is clicked twice: the first click, during the intro, leaves the Main Menu in
        // place; the second loads the screen.
        foreach (var (button, screen) in new[] { ("Start Game", "Choose Game Mode"), ("High Score", "High Score"), ("How To Play", "How To Play") })
        {
            Start("Main Menu");
            Click(button);
            Wait(20);
            Assert.Equal("Main Menu", Application.loadedLevelName);
            Click(button);
            Wait(10);
            Assert.Equal(screen, Application.loadedLevelName);
        }
    }

    [Fact]
    public void ExitQuits()
    {
        Start("Main Menu");
        Wait(10);
        Click("Exit");
        Assert.True(Engine.quit);
        // The player answers a bad key or count with its commands and goes on to the Exit.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
        Console.SetIn(new StringReader("key Nothing\nwait\nwait 10\nclick Exit\n"));
        var output = new StringWriter();
        Console.SetOut(output);
        // Runs the player's entry point itself with no arguments.
        typeof(Scenes).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        // Two help lines: one for the unknown key, one for wait without a count; "wait 10" parses.
        Assert.Equal(2, output.ToString().Split('\n').Count(l => l.StartsWith("commands:")));
        Assert.EndsWith("quit\n", output.ToString());
    }

    [Fact]
    public void BackArrowAndEscapeGoBackToTheMainMenu()
    {
        Start("How To Play");
        Wait(10);
        Click("Back Arrow");
        Wait(10);
        Assert.Equal("Main Menu", Application.loadedLevelName);
        Start("Choose Game Mode");
        Wait(10);
        Engine.Frame(key: KeyCode.Escape);
        Wait(10);
        Assert.Equal("Main Menu", Application.loadedLevelName);
    }

    [Fact]
    public void GameModesStartANewGame()
    {
        // The saved skilled game with score 100 must be replaced: each mode starts its own counter
        // and a score of 0.
        foreach (var (button, label, attemptsOrTime) in new[] { ("Timed Mode", "TIME", 90), ("Skilled Mode", "ATTEMPTS", 26) })
        {
            Start("Choose Game Mode", () => SaveGame("skilled", 100, 5));
            Wait(10);
            Click(button);
            Wait(11);
            Assert.Equal("Game", Application.loadedLevelName);
            Assert.Equal(label, Text("Game Mode Text"));
            Assert.Equal(attemptsOrTime, PlayerPrefs.GetInt("attemptsOrTime"));
            Assert.Equal(0, PlayerPrefs.GetInt("score"));
        }
    }

    [Fact]
    public void ALineOfThreeIsRemovedAndScoredAndTheBoardFillsAgain()
    {
        Start("Game", () => { SaveGame("skilled", 0, 10); SaveLine(); });
        Wait(300);
        // A line of three is worth 20.
        Assert.Equal(20, PlayerPrefs.GetInt("score"));
        Assert.Equal("20", Text("Score Number"));
        Assert.Equal("", Text("Combo Text"));
        // Columns 0 to 2 fall one row, so row i takes the colour of row i-1 and row 0 takes the
        // waiting bubble; bubbles8_0 becomes Colour(7,0).
        for (int i = 0; i < 9; i++)
            for (int j = 0; j < 7; j++)
                Assert.Equal(Colour(j < 3 ? i - 1 : i, j), PlayerPrefs.GetString("bubbles" + i + "_" + j));
        // 70 matches the 63 board cells plus 7 waiting bubbles, each with its own position and
        // sprite.
        Assert.Equal(70, Board().Distinct().Count());
    }

    [Fact]
    public void LinesDownBothWaysScoreAndACascadeScoresACombo()
    {
        // The loop stops at the first nonzero score, so 35 is what both planted lines score
        // together.
        Start("Game", () => { SaveGame("skilled", 0, 10); Paint("red", "0_4", "1_4", "2_5"); Paint("purple", "3_6", "4_6", "5_5"); });
        for (int frame = 0; frame < 100 && PlayerPrefs.GetInt("score") == 0; frame++)
            Engine.Frame();
        Assert.Equal(35, PlayerPrefs.GetInt("score"));
        // After the yellows at 8_0 to 8_2 go, the purples at 7_1 and 7_2 fall to 8_1 and 8_2
        // beside 8_3, making a second line, scored 40 as combo 2.
        Start("Game", () => { SaveGame("skilled", 0, 10); SaveLine(); Paint("purple", "7_1", "7_2", "8_3"); });
        for (int frame = 0; frame < 400 && Text("Combo Text") != "COMBO 2"; frame++)
            Engine.Frame();
        Assert.Equal(20 + 40, PlayerPrefs.GetInt("score"));
    }

    [Fact]
    public void PickingThreeNeighboursTurnsThemRound()
    {
        Start("Game", () =>
        {
            SaveGame("skilled", 0, 10);
            Paint("yellow", "8_0", "8_1", "7_2");
        });
        Wait(10);
        var main = UnityEngine.Object.FindObjectOfType<MainScript>();
        // Row 0, column 0 lies at (-2.18, 2.54); column 3 is not its neighbour, so only one bubble
        // stays selected.
        Pick(0, 0);
        Pick(0, 3);
        Assert.Equal(1, main.selectedBubblesCount);
        Assert.Null(Engine.Hit(-2.18f, 2.54f).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("glow", main.firstBubble.GetComponent<SpriteRenderer>().sprite.name);
        // Three picked neighbours rotate: the first's colour goes to the second, the second's to
        // the third, the third's to the first, and one attempt is used, 10 to 9.
        Pick(0, 4);
        Pick(1, 3);
        Wait(60);
        Assert.Equal(Colour(0, 3), PlayerPrefs.GetString("bubbles0_4"));
        Assert.Equal(Colour(0, 4), PlayerPrefs.GetString("bubbles1_3"));
        Assert.Equal(Colour(1, 3), PlayerPrefs.GetString("bubbles0_3"));
        Assert.Contains("0.2 2.0 " + Colour(0, 4), Board());
        Assert.Equal(9, PlayerPrefs.GetInt("attemptsOrTime"));
        Assert.Equal(0, main.selectedBubblesCount);
        // By that rotation the yellow at 7_2 moves to 8_2, completing 8_0 to 8_2 for 20 points.
        Pick(7, 2);
        Pick(8, 2);
        Pick(8, 3);
        Wait(300);
        Assert.Equal(20, PlayerPrefs.GetInt("score"));
    }

    [Fact]
    public void TimedGameEndsWhenTheTimeRunsOut()
    {
        // One second left: it reaches 0 within 20 frames, the game is over 40 frames later, and
        // the High Score screen follows.
        Start("Game", () => SaveGame("timed", 0, 1));
        Wait(20);
        Assert.Equal(0, PlayerPrefs.GetInt("attemptsOrTime"));
        Wait(40);
        Assert.Equal(1, PlayerPrefs.GetInt("gameOver"));
        Wait(250);
        Assert.Equal("High Score", Application.loadedLevelName);
    }

    [Fact]
    public void GameOverKeepsTheThreeBestScoresInOrder()
    {
        Start("Game", () =>
        {
            // With no attempts left, the one rotation ends the game; 300 goes between 500 and 200
            // and the 100 drops out.
            SaveGame("skilled", 300, 0);
            PlayerPrefs.SetInt("highScore1", 500);
            PlayerPrefs.SetInt("highScore2", 200);
            PlayerPrefs.SetInt("highScore3", 100);
        });
        Wait(10);
        Pick(0, 3);
        Pick(0, 4);
        Pick(1, 3);
        Wait(300);
        Assert.Equal("High Score", Application.loadedLevelName);
        Assert.Equal(new[] { "MY SCORE", "300", "500", "300", "200" }, new[] { "My Score Text", "Score", "High Score 1", "High Score 2", "High Score 3" }.Select(Text));
        Wait(10);
        Click("Back Arrow");
        Wait(20);
        Click("High Score");
        Wait(10);
        // Opened from the menu, the screen shows only the table, not the last score.
        Assert.Equal(new[] { "", "", "500", "300", "200" }, new[] { "My Score Text", "Score", "High Score 1", "High Score 2", "High Score 3" }.Select(Text));
    }

    [Fact]
    public void PassingFiveHundredPointsClearsBonusLinesOnce()
    {
        // Captures output to count the bonus sound.
        var output = new StringWriter();
        Console.SetOut(output);
        Start("Game", () => { SaveGame("skilled", 490, 10); SaveLine(); });
        Wait(3000);
        Assert.Equal(500, PlayerPrefs.GetInt("bonusAchieved"));
        Assert.Single(output.ToString().Split('\n'), line => line == "sound bonus");
        // 490 plus the line's 20 passes 500; the bonus is sounded once, recorded as 500, and its
        // lines add more points.
        Assert.True(PlayerPrefs.GetInt("score") > 510);
        Assert.Equal(0, UnityEngine.Object.FindObjectOfType<MainScript>().selectedBubblesCount);
    }

    [Fact]
    public void LeavingAGameSavesItAndContinueLoadsIt()
    {
        Start("Main Menu");
        Wait(10);
        // With no saved game the Continue button is disabled, and clicking it leaves the menu
        // open.
        Assert.Equal("Continue disabled", Sprite("Continue"));
        Click("Continue");
        Wait(10);
        Assert.Equal("Main Menu", Application.loadedLevelName);
        Click("Start Game");
        Wait(20);
        Click("Timed Mode");
        Wait(11);
        var board = Board();
        // Waits until the board is unchanged for 100 frames in a row; a change resets still to -1,
        // which the loop's increment makes 0.
        for (int still = 0; still < 100; still++)
        {
            Engine.Frame();
            if (!Board().SequenceEqual(board))
                (still, board) = (-1, Board());
        }
        var score = PlayerPrefs.GetInt("score").ToString();
        Click("Back Arrow");
        Wait(20);
        Assert.Equal("Continue", Sprite("Continue"));
        Click("Continue");
        Wait(11);
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.Equal(board, Board());
        Assert.Equal(score, Text("Score Number"));
        Assert.Equal("TIME", Text("Game Mode Text"));
        int time = PlayerPrefs.GetInt("attemptsOrTime");
        Assert.InRange(time, 0, 89);
        // -900/90 is -10 in integer division, so 85 seconds left gives an offset of -10*5-6 = -56.
        Assert.Equal(-900 / 90 * (90 - time) - 6, GameObject.Find("Line").GetComponent<RectTransform>().offsetMax.x, 3);
    }
}
