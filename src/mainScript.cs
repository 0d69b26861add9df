/*
 * Runs a match-three board of 9 rows by 7 columns of staggered bubbles, where three selected
 * bubbles swap places in a cycle and lines of three equal colors are cleared. A turn flows from
 * MoveBubbles into RowsCheck, which either starts the chain Rotate, FadeAnimation, DeleteAndCount
 * and Fall, or ends the turn by unlocking input and paying bonuses. After a fall,
 * CheckBubblesReady calls RowsCheck again. FixedUpdate drives each phase by polling shared flags
 * such as rotate, fadeAnimation, fall and selectedBubblesCount. Board cells, staged bubbles,
 * score, combo and bonus marks are mirrored into PlayerPrefs so Start can rebuild an interrupted
 * game.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainScript : MonoBehaviour
{
	/// <summary>
	/// World position of cell (0,0); even rows start here and odd rows are offset by half of xStep.
	/// </summary>
	private float x = -2.18f;
	private float y = 2.54f;
	/// <summary>
	/// Column and row spacing, used to turn grid indices into world positions for spawning, falling
	/// and placing the combo label.
	/// </summary>
	private float xStep = .67f;
	private float yStep = .58f;

	public GameObject bubble;
	/// <summary>
	/// Template whose sprite ChangeBubbleColor sets just before each Instantiate of bubble; that
	/// sprite's name is what gets saved to PlayerPrefs and compared on restore.
	/// </summary>
	public GameObject frontSide;
	public Sprite glowEffect;
	public Sprite yellow;
	public Sprite yellow2;
	public Sprite brown;
	public Sprite brown2;
	public Sprite red;
	public Sprite red2;
	public Sprite lightgreen;
	public Sprite lightgreen2;
	public Sprite darkgreen;
	public Sprite darkgreen2;
	public Sprite purple;
	public Sprite purple2;
	public Sprite blue;
	public Sprite blue2;

	/// <summary>
	/// A value of 3 makes FixedUpdate start MoveBubbles. A value of -1 holds the timed countdown
	/// while moves, clears, bonuses or game over run. RowsCheck sets it to 0 once the board settles
	/// with nothing to clear.
	/// </summary>
	public int selectedBubblesCount;
	public GameObject firstBubble;
	public GameObject secondBubble;
	public GameObject thirdBubble;

	public AudioSource audio;
	public AudioClip fallSound;
	public AudioClip bonusSound;
	public AudioClip rotateSound;
	public AudioClip moveBubblesSound;

	GameObject mainCamera;
	int heightOnWidth;
	/// <summary>
	/// Board cells indexed [row, column]; a null or destroyed entry is a gap that Fall must fill.
	/// </summary>
	GameObject[,] bubbles = new GameObject[9, 7];
	/// <summary>
	/// One staged bubble per column above the board, dropped into row 0 when that cell empties.
	/// </summary>
	GameObject[] newBubbles = new GameObject[7];
	int randNum;
	float shift;
	Vector3 tempPos1;
	Vector3 tempPos2;
	Vector3 tempPos3;
	/// <summary>
	/// True until MoveBubbles has done its one-time setup for the current move.
	/// </summary>
	bool moveStarting = true;
	bool rotate;
	bool fadeAnimation;
	/// <summary>
	/// Shared by FadeAnimation, which counts down from 255, and GameOverAnimation, which counts up
	/// from 0.
	/// </summary>
	byte alpha = 255;
	bool fall;
	bool fallSoundPlayed;
	bool rotateSoundPlayed;
	int readyBubblesCount;
	bool haveBubblesToDelete;
	int quantity;
	int row;
	int column;
	int score;
	/// <summary>
	/// Moves left in skilled mode or time units left in timed mode; ChangeLineSize draws it against
	/// a full scale of 90.
	/// </summary>
	int attemptsOrTime;
	bool gameOver;
	/// <summary>
	/// Points from the current clear before the combo multiplier, 5 per match flag.
	/// </summary>
	int scoreTemp;
	/// <summary>
	/// Consecutive clears within one cascade; RowsCheck resets it when the board settles with no
	/// match.
	/// </summary>
	int comboCount;
	int destroyedBubblesCount;
	/// <summary>
	/// Running sums, then averages, of the cleared cells' row and column, used to place the combo
	/// label.
	/// </summary>
	float iPos;
	float jPos;
	bool comboAnimation;
	int comboAnimationCounter;
	bool fadeIn = true;
	/// <summary>
	/// Highest bonus threshold already paid, so each threshold triggers GetBonus only once.
	/// </summary>
	int bonusAchieved;

	int lineType;
	int bonusIPos;
	int bonusJPos;
	/// <summary>
	/// Ascending score thresholds, filled in Start, that trigger GetBonus.
	/// </summary>
	int[] bonuses = new int[6];

	/// <summary>
	/// Working array for the top-three table; slot 3 holds the stored third place.
	/// </summary>
	int[] highScore = new int[4];
	int highScoreTemp;

	string gameMode;
	int timer;

	bool gameOverAnimation;

	void Start()
	{
		mainCamera = GameObject.Find("Main Camera");

		// Screen area is kept so FixedUpdate can spot a resolution or orientation change and redo
		// the camera.
		heightOnWidth = Screen.height * Screen.width;
		CorrectCamera();

		bonuses[0] = 500;
		bonuses[1] = 2000;
		bonuses[2] = 4000;
		bonuses[3] = 6000;
		bonuses[4] = 8000;
		bonuses[5] = 16000;

		// Skilled mode gives 26 moves; any other stored mode falls back to timed with 90 units and
		// relabels the counter.
		if (PlayerPrefs.GetString("gameMode") == "skilled")
		{
			gameMode = "skilled";
			attemptsOrTime = 26;
		}
		else
		{
			gameMode = "timed";
			attemptsOrTime = 90;
			GameObject.Find("Game Mode Text").GetComponent<Text>().text = "TIME";
		}

		// A saved game restores its counters. Otherwise the fresh values are written, so the
		// PlayerPrefs keys start out complete.
		if (PlayerPrefs.GetInt("gameSaved") == 1)
		{
			bonusAchieved = PlayerPrefs.GetInt("bonusAchieved");
			comboCount = PlayerPrefs.GetInt("comboCount");
			attemptsOrTime = PlayerPrefs.GetInt("attemptsOrTime");
			score = PlayerPrefs.GetInt("score");
			GameObject.Find("Score Number").GetComponent<Text>().text = score.ToString();
		}
		else
		{
			PlayerPrefs.SetInt("bonusAchieved", bonusAchieved);
			PlayerPrefs.SetInt("comboCount", comboCount);
			PlayerPrefs.SetInt("attemptsOrTime", attemptsOrTime);
			PlayerPrefs.SetInt("score", score);
		}

		ChangeLineSize();

		// Stages one bubble per column, half a column right of it, until it falls.
		for (int k = 0; k < 7; k++)
		{
			if (PlayerPrefs.GetInt("gameSaved") == 0)
			{
				ChangeBubbleColor();
				PlayerPrefs.SetString("newBubbles" + k, frontSide.GetComponent<SpriteRenderer>().sprite.name);
			}
			else
			{
				// Restoring rerolls random colors until the template shows the saved sprite name,
				// since ChangeBubbleColor is the only way colors are picked here.
				while (frontSide.GetComponent<SpriteRenderer>().sprite.name != PlayerPrefs.GetString("newBubbles" + k))
				{
					ChangeBubbleColor();
				}
			}

			newBubbles[k] = (GameObject)Instantiate(bubble, new Vector3(x + xStep * k + xStep / 2, 3.22f, -.5f), Quaternion.identity);

			// Rotate flips dark green, purple and blue about the X axis, so their back side is
			// pre-turned 180 degrees on X to match.
			if (frontSide.GetComponent<SpriteRenderer>().sprite == darkgreen || frontSide.GetComponent<SpriteRenderer>().sprite == purple || frontSide.GetComponent<SpriteRenderer>().sprite == blue)
				newBubbles[k].GetComponent<SelectBubble>().backSide.transform.rotation = Quaternion.Euler(180, 0, 0);
		}

		for (int i = 0; i < 9; i++)
		{
			// Odd rows are offset by half a column to form the staggered layout.
			if (i % 2 == 0)
				shift = 0;
			else
				shift = xStep / 2;

			for (int j = 0; j < 7; j++)
			{
				if (PlayerPrefs.GetInt("gameSaved") == 0)
				{
					ChangeBubbleColor();

					PlayerPrefs.SetString("bubbles" + i + "_" + j, frontSide.GetComponent<SpriteRenderer>().sprite.name);
					bubbles[i, j] = (GameObject)Instantiate(bubble, new Vector3(x + xStep * j + shift, y - yStep * i, -.5f), Quaternion.identity);

					if (frontSide.GetComponent<SpriteRenderer>().sprite == darkgreen || frontSide.GetComponent<SpriteRenderer>().sprite == purple || frontSide.GetComponent<SpriteRenderer>().sprite == blue)
						bubbles[i, j].GetComponent<SelectBubble>().backSide.transform.rotation = Quaternion.Euler(180, 0, 0);
				}

				else
				{
					// GetString returns the empty default for a key deleted by DeleteAndCount or
					// Fall, so that cell stays null and RowsCheck below starts a fall to refill
					// it.
					if (PlayerPrefs.GetString("bubbles" + i + "_" + j) != string.Empty)
					{
						while (frontSide.GetComponent<SpriteRenderer>().sprite.name != PlayerPrefs.GetString("bubbles" + i + "_" + j))
						{
							ChangeBubbleColor();
						}

						bubbles[i, j] = (GameObject)Instantiate(bubble, new Vector3(x + xStep * j + shift, y - yStep * i, -.5f), Quaternion.identity);

						if (frontSide.GetComponent<SpriteRenderer>().sprite == darkgreen || frontSide.GetComponent<SpriteRenderer>().sprite == purple || frontSide.GetComponent<SpriteRenderer>().sprite == blue)
							bubbles[i, j].GetComponent<SelectBubble>().backSide.transform.rotation = Quaternion.Euler(180, 0, 0);
					}
				}
			}
		}
	
		// Emotion faces cycle on their own from here, as EnableEmotions and DisableEmotions keep
		// scheduling each other.
		Invoke("EnableEmotions", Random.Range(3, 8));
		// Checks the starting board so lines present at start, or gaps from a saved game, are
		// resolved first.
		RowsCheck();
	}

	void FixedUpdate()
	{
		//Details

		if (heightOnWidth != Screen.height * Screen.width)
		{
			// The camera is corrected at once; the line size follows through a short Invoke.
			heightOnWidth = Screen.height * Screen.width;

			CorrectCamera();
			Invoke("ChangeLineSize", .01f);
		}

		// MoveBubbles is queued on every step while three bubbles are selected; it cancels the
		// pending calls once the move ends.
		if (selectedBubblesCount == 3)
			Invoke("MoveBubbles", .1f);

		if (rotate)
			Rotate();

		// Rotate keeps this flag set, so a FadeAnimation is queued each step. The first fires 0.6
		// s after rotation began, and DeleteAndCount cancels the rest.
		if (fadeAnimation)
			Invoke("FadeAnimation", .6f);

		if (fall)
			Fall();

		if (comboAnimation)
			ComboAnimation();

		if (gameOverAnimation)
			GameOverAnimation();

		// The shown score rises by one per step until it reaches score, so gains roll in visibly.
		if (score > int.Parse(GameObject.Find("Score Number").GetComponent<Text>().text))
			GameObject.Find("Score Number").GetComponent<Text>().text = (int.Parse(GameObject.Find("Score Number").GetComponent<Text>().text) + 1).ToString();

		//For timed

		if (gameMode == "timed" && selectedBubblesCount != -1)
		{
			// Timed mode only counts while input is not locked at -1. Every 17 fixed steps one
			// unit is removed and the bar redrawn, and GameOver is checked first on the tick where
			// the counter already reads -1.
			timer++;

			if (timer == 17)
			{
				if (attemptsOrTime == -1)
					GameOver();

				attemptsOrTime--;
				PlayerPrefs.SetInt("attemptsOrTime", attemptsOrTime);

				ChangeLineSize();
				timer = 0;
			}
		}
	}

	void OnDestroy()
	{
		// Leaving mid-game marks the PlayerPrefs snapshot as resumable. GameOver sets gameOver and
		// deletes the key, so a finished game starts fresh.
		if (!gameOver)
			PlayerPrefs.SetInt("gameSaved", 1);
	}

	//Subprograms

	void CorrectCamera()
	{
		// Size scales with the height-to-width ratio, and the camera rises by how far that ratio
		// falls below 16:9. For example, 1920 by 1080 portrait gives 16/9, a size of about 4.69
		// and y of 0.
		mainCamera.GetComponent<Camera>().orthographicSize = 1f * Screen.height / Screen.width * 2.64f;
		mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, (16f / 9f - 1f * Screen.height / Screen.width) * 1.62f, mainCamera.transform.position.z);

		// Below a ratio of 1.6, fixed values close to the formula's result at 1.6 are used: 1.6 ×
		// 2.64 = 4.224 and (16/9 − 1.6) × 1.62 ≈ 0.288.
		if (1f * Screen.height / Screen.width < 1.6f)
		{
			mainCamera.GetComponent<Camera>().orthographicSize = 4.228f;
			mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, .285f, mainCamera.transform.position.z);
		}
	}

	void ChangeLineSize()
	{
		// Pulls the bar's right edge in by the missing share of 90, plus 6. With a template 900
		// wide and 26 left, the offset is −(10 × 64) − 6 = −646; at 90 it is only −6.
		GameObject.Find("Line").GetComponent<RectTransform>().offsetMax = new Vector2(GameObject.Find("Line Template").GetComponent<RectTransform>().rect.width / 90 * (90 - attemptsOrTime) * -1 - 6, 6);

		// Green above 40, yellow from 21 to 40, red at 20 and below.
		if (attemptsOrTime > 40)
			GameObject.Find("Line").GetComponent<Image>().color = new Color32(16, 231, 28, 255);
		else if (attemptsOrTime > 20)
			GameObject.Find("Line").GetComponent<Image>().color = new Color32(221, 249, 0, 255);
		else
			GameObject.Find("Line").GetComponent<Image>().color = new Color32(251, 8, 0, 255);
	}
	
	void ChangeBubbleColor()
	{
		// Integer Random.Range excludes the upper bound, so 1 to 7 each pick one of the seven
		// colors and the template is always reassigned.
		randNum = Random.Range(1, 8);

		if (randNum == 1)
			frontSide.GetComponent<SpriteRenderer>().sprite = yellow;
		else if (randNum == 2)
			frontSide.GetComponent<SpriteRenderer>().sprite = brown;
		else if (randNum == 3)
			frontSide.GetComponent<SpriteRenderer>().sprite = red;
		else if (randNum == 4)
			frontSide.GetComponent<SpriteRenderer>().sprite = lightgreen;
		else if (randNum == 5)
			frontSide.GetComponent<SpriteRenderer>().sprite = darkgreen;
		else if (randNum == 6)
			frontSide.GetComponent<SpriteRenderer>().sprite = purple;
		else if (randNum == 7)
			frontSide.GetComponent<SpriteRenderer>().sprite = blue;
	}

	/// <summary>
	/// Cycles the three selected bubbles: first moves to second's place, second to third's and
	/// third to first's. It runs from queued Invokes until all three arrive, then updates the board
	/// array and saved keys and calls RowsCheck.
	/// </summary>
	void MoveBubbles()
	{
		if (moveStarting)
		{
			// Clears the sprite on each bubble's root renderer. Matching reads the SelectBubble
			// frontSide, so colors are unaffected.
			firstBubble.GetComponent<SpriteRenderer>().sprite = null;
			secondBubble.GetComponent<SpriteRenderer>().sprite = null;
			thirdBubble.GetComponent<SpriteRenderer>().sprite = null;

			// Targets are the starting positions, stored once so the lerp steps below chase fixed
			// points.
			tempPos1 = firstBubble.transform.position;
			tempPos2 = secondBubble.transform.position;
			tempPos3 = thirdBubble.transform.position;

			firstBubble.transform.position += new Vector3(0, 0, -.1f);	//Difference to avoid dispersal
			secondBubble.transform.position += new Vector3(0, 0, -.2f);
			thirdBubble.transform.position += new Vector3(0, 0, -.3f);

			audio.PlayOneShot(moveBubblesSound);

			moveStarting = false;
		}

		// Each call closes 40% of the remaining gap; for example, a 0.67 gap becomes 0.402 after
		// one call. Arrival therefore relies on Unity's approximate Vector3 equality below.
		firstBubble.transform.position = Vector3.Lerp(firstBubble.transform.position, tempPos2, .4f);
		secondBubble.transform.position = Vector3.Lerp(secondBubble.transform.position, tempPos3, .4f);
		thirdBubble.transform.position = Vector3.Lerp(thirdBubble.transform.position, tempPos1, .4f);

		if (firstBubble.transform.position == tempPos2 && secondBubble.transform.position == tempPos3 && thirdBubble.transform.position == tempPos1)
		{
			// Rounding to three decimals removes the small residue left by the approximate arrival
			// test.
			firstBubble.transform.position = new Vector3(Mathf.Round(firstBubble.transform.position.x * 1000) / 1000, Mathf.Round(firstBubble.transform.position.y * 1000) / 1000, Mathf.Round(firstBubble.transform.position.z * 1000) / 1000);
			secondBubble.transform.position = new Vector3(Mathf.Round(secondBubble.transform.position.x * 1000) / 1000, Mathf.Round(secondBubble.transform.position.y * 1000) / 1000, Mathf.Round(secondBubble.transform.position.z * 1000) / 1000);
			thirdBubble.transform.position = new Vector3(Mathf.Round(thirdBubble.transform.position.x * 1000) / 1000, Mathf.Round(thirdBubble.transform.position.y * 1000) / 1000, Mathf.Round(thirdBubble.transform.position.z * 1000) / 1000);

			// Each cell that held one of the three now holds the bubble that moved into its spot,
			// and its saved sprite name follows; else-if keeps one cell from being reassigned
			// twice in a visit.
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 7; j++)
				{
					if (bubbles[i, j] == firstBubble)
					{
						PlayerPrefs.SetString("bubbles" + i + "_" + j, thirdBubble.GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name);
						bubbles[i, j] = thirdBubble;
					}

					else if (bubbles[i, j] == secondBubble)
					{
						PlayerPrefs.SetString("bubbles" + i + "_" + j, firstBubble.GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name);
						bubbles[i, j] = firstBubble;
					}

					else if (bubbles[i, j] == thirdBubble)
					{
						PlayerPrefs.SetString("bubbles" + i + "_" + j, secondBubble.GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name);
						bubbles[i, j] = secondBubble;
					}
				}
			}
				
			moveStarting = true;
			// Locks input and the timed countdown until RowsCheck finds a settled board.
			selectedBubblesCount = -1;

			// Only skilled mode spends a move; timed mode is paid by the clock.
			if (gameMode == "skilled")
			{
				attemptsOrTime--;
				PlayerPrefs.SetInt("attemptsOrTime", attemptsOrTime);
				ChangeLineSize();
			}

			// Drops the extra MoveBubbles calls FixedUpdate queued during the move.
			CancelInvoke("MoveBubbles");
			RowsCheck();
		}
	}

	/// <summary>
	/// Decides the next phase. Any empty cell starts a fall. Otherwise every line of three is
	/// flagged, and the code either starts the clear animation or ends the turn.
	/// </summary>
	void RowsCheck()
	{
		//Fall check

		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				// Any gap means the board is not ready; Fall runs, and CheckBubblesReady calls
				// back here once all 63 cells are filled.
				if (bubbles[i, j] == null)
				{
					fall = true;
					return;
				}
			}
		}

		//Bonus check
		
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				// Re-applies bonus lines saved by GetBonus, so a game closed during a bonus still
				// clears them after restore.
				if (PlayerPrefs.GetInt("bonus" + i + "_" + j + "_1") == 1)
				{
					bubbles[i, j].GetComponent<SelectBubble>().foundHorizontally = true;
					haveBubblesToDelete = true;
				}

				if (PlayerPrefs.GetInt("bonus" + i + "_" + j + "_2") == 1)
				{
					bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyLR = true;
					haveBubblesToDelete = true;
				}

				if (PlayerPrefs.GetInt("bonus" + i + "_" + j + "_3") == 1)
				{
					bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyRL = true;
					haveBubblesToDelete = true;
				}
			}
		}

		//Rows check

		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				// Even rows 0 to 6 check a down-right diagonal. From an even row the lower-right
				// neighbour keeps j, and from the odd row below it the next one is j + 1, e.g.
				// (0,2), (1,2), (2,3).
				if (i != 1 && i != 3 && i != 5 && i != 7 && i != 8 && j != 6)
				{
					if (bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name == bubbles[i + 1, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name &&
					    bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name == bubbles[i + 2, j + 1].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name)
					{
						bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyLR = true;
						bubbles[i + 1, j].GetComponent<SelectBubble>().foundVerticallyLR = true;
						bubbles[i + 2, j + 1].GetComponent<SelectBubble>().foundVerticallyLR = true;

						haveBubblesToDelete = true;
					}
				}

				// Odd rows 1, 3 and 5 check down-right too, but an odd row's lower-right neighbour
				// is j + 1, giving (1,2), (2,3), (3,3).
				if (i != 0 && i != 2 && i != 4 && i != 6 && i != 7 && i != 8 && j != 6)
				{
					if (bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name == bubbles[i + 1, j + 1].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name &&
					    bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name == bubbles[i + 2, j + 1].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name)
					{
						bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyLR = true;
						bubbles[i + 1, j + 1].GetComponent<SelectBubble>().foundVerticallyLR = true;
						bubbles[i + 2, j + 1].GetComponent<SelectBubble>().foundVerticallyLR = true;

						haveBubblesToDelete = true;
					}
				}

				// Even rows check a down-left diagonal, e.g. (0,2), (1,1), (2,1); j is at least 1
				// so j − 1 stays on the board.
				if (i != 1 && i != 3 && i != 5 && i != 7 && i != 8 && j != 0)
				{
					if (bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name == bubbles[i + 1, j - 1].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name &&
					    bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name == bubbles[i + 2, j - 1].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name)
					{
						bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyRL = true;
						bubbles[i + 1, j - 1].GetComponent<SelectBubble>().foundVerticallyRL = true;
						bubbles[i + 2, j - 1].GetComponent<SelectBubble>().foundVerticallyRL = true;

						haveBubblesToDelete = true;
					}
				}

				// Odd rows check down-left, e.g. (1,2), (2,2), (3,1).
				if (i != 0 && i != 2 && i != 4 && i != 6 && i != 7 && i != 8 && j != 0)
				{
					if (bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name == bubbles[i + 1, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name &&
					    bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name == bubbles[i + 2, j - 1].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name)
					{
						bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyRL = true;
						bubbles[i + 1, j].GetComponent<SelectBubble>().foundVerticallyRL = true;
						bubbles[i + 2, j - 1].GetComponent<SelectBubble>().foundVerticallyRL = true;

						haveBubblesToDelete = true;
					}
				}

				// Horizontal run within one row, starting at j of 4 or less so that j + 2 stays
				// inside 7 columns. A bubble can carry several flags, and each flag scores.
				if (j != 5 && j != 6)
				{
					if (bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name == bubbles[i, j + 1].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name &&
					    bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name == bubbles[i, j + 2].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite.name)
					{
						bubbles[i, j].GetComponent<SelectBubble>().foundHorizontally = true;
						bubbles[i, j + 1].GetComponent<SelectBubble>().foundHorizontally = true;
						bubbles[i, j + 2].GetComponent<SelectBubble>().foundHorizontally = true;

						haveBubblesToDelete = true;
					}
				}
			}
		}
			
		// Matches start the Rotate, FadeAnimation, DeleteAndCount chain through FixedUpdate; the
		// flag is reset for the next check.
		if (haveBubblesToDelete)
		{
			rotate = true;
			haveBubblesToDelete = false;
		}
		else
		{
			// With no match, the game ends once the counter has reached -1. Otherwise the cascade
			// is over, so the combo resets and input unlocks.
			if (attemptsOrTime == -1)
				GameOver();

			else
			{
				comboCount = 0;
				PlayerPrefs.SetInt("comboCount", comboCount);
				selectedBubblesCount = 0;

				// bonusAchieved rises inside the loop, so crossing several thresholds pays each
				// one. With bonusAchieved 0 and score 2500, GetBonus runs for 500 and again for
				// 2000, and input stays locked.
				for (int i = 0; i < 6; i++)
				{
					if (score > bonuses[i] && bonusAchieved < bonuses[i])
					{
						selectedBubblesCount = -1;
						PlayerPrefs.SetInt("bonusAchieved", bonuses[i]);
						bonusAchieved = bonuses[i];

						GetBonus();
					}
				}
			}
		}
	}

	/// <summary>
	/// Called each fixed step while rotate is set. It turns each flagged bubble 10% of the way
	/// toward a half turn, about Y for yellow, brown, red and light green and about X for the other
	/// three.
	/// </summary>
	void Rotate()
	{
		if (!rotateSoundPlayed)
		{
			audio.PlayOneShot(rotateSound);
			rotateSoundPlayed = true;
		}

		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				if (bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyLR || bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyRL || bubbles[i, j].GetComponent<SelectBubble>().foundHorizontally)
				{
					if (bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == yellow || bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == brown)
						bubbles[i, j].transform.rotation = Quaternion.Lerp(bubbles[i, j].transform.rotation, Quaternion.Euler(0, 180, 0), .1f);

					if (bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == red || bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == lightgreen)
						bubbles[i, j].transform.rotation = Quaternion.Lerp(bubbles[i, j].transform.rotation, Quaternion.Euler(0, -180, 0), .1f);

					if (bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == purple || bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == blue)
						bubbles[i, j].transform.rotation = Quaternion.Lerp(bubbles[i, j].transform.rotation, Quaternion.Euler(-180, 0, 0), .1f);

					if (bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == darkgreen)
						bubbles[i, j].transform.rotation = Quaternion.Lerp(bubbles[i, j].transform.rotation, Quaternion.Euler(180, 0, 0), .1f);
				}
			}
		}

		// Setting this again each step is harmless; FadeAnimation clears rotate when it first
		// fires.
		fadeAnimation = true;
	}

	/// <summary>
	/// Runs once for each Invoke FixedUpdate queued while fadeAnimation was set.
	/// </summary>
	void FadeAnimation()
	{
		rotate = false;
		rotateSoundPlayed = false;

		// The first call takes alpha from 255 to 230, the only point where front and emotion are
		// hidden. Later calls just fade the back side and grow it by 0.05.
		alpha -= 25;

		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				if (bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyLR || bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyRL || bubbles[i, j].GetComponent<SelectBubble>().foundHorizontally)
				{
					if (alpha == 230)
					{
						bubbles[i, j].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
						bubbles[i, j].GetComponent<SelectBubble>().emotion.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
					}

					bubbles[i, j].GetComponent<SelectBubble>().backSide.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, alpha);
					bubbles[i, j].GetComponent<SelectBubble>().backSide.GetComponent<Transform>().localScale = new Vector3(bubbles[i, j].GetComponent<SelectBubble>().backSide.GetComponent<Transform>().localScale.x + .05f, bubbles[i, j].GetComponent<SelectBubble>().backSide.GetComponent<Transform>().localScale.y + .05f, 1);
				}
			}
		}

		// DeleteAndCount runs 0.2 s after the first fade step and cancels every further
		// FadeAnimation and DeleteAndCount call.
		Invoke("DeleteAndCount", .2f);
	}

	/// <summary>
	/// Scores and destroys each flagged bubble, shows the combo label, adjusts the counter and
	/// starts the refill.
	/// </summary>
	void DeleteAndCount()
	{
		fadeAnimation = false;

		alpha = 255;

		CancelInvoke("FadeAnimation");

		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				// Each direction flag adds 5, so a bubble in two lines counts twice.
				if (bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyLR)
					scoreTemp += 5;

				if (bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyRL)
					scoreTemp += 5;

				if (bubbles[i, j].GetComponent<SelectBubble>().foundHorizontally)
					scoreTemp += 5;

				if (bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyLR || bubbles[i, j].GetComponent<SelectBubble>().foundVerticallyRL || bubbles[i, j].GetComponent<SelectBubble>().foundHorizontally)
				{
					// The saved cell and bonus keys go with the bubble, so a restore sees the gap.
					// Destroy takes effect at frame end, after which Unity's overloaded == makes
					// the cell compare equal to null for Fall and RowsCheck.
					PlayerPrefs.DeleteKey("bubbles" + i + "_" + j);
					Destroy(bubbles[i, j]);
					PlayerPrefs.DeleteKey("bonus" + i + "_" + j + "_1");
					PlayerPrefs.DeleteKey("bonus" + i + "_" + j + "_2");
					PlayerPrefs.DeleteKey("bonus" + i + "_" + j + "_3");

					destroyedBubblesCount++;

					iPos += i;
					jPos += j;
				}
			}
		}

		// Averages row and column of the cleared bubbles, rounded half away from zero; cells
		// (2,1), (2,2), (2,3) give row 2, column 2.
		iPos = (float)System.Math.Round(iPos / destroyedBubblesCount, System.MidpointRounding.AwayFromZero);
		jPos = (float)System.Math.Round(jPos / destroyedBubblesCount, System.MidpointRounding.AwayFromZero);

		destroyedBubblesCount = 0;

		GameObject.Find("Combo Area").GetComponent<Transform>().position = new Vector2(x + xStep * jPos + .4f, y - yStep * iPos);
		iPos = 0;
		jPos = 0;

		comboCount++;
		PlayerPrefs.SetInt("comboCount", comboCount);

		// The shown gain is (scoreTemp + 5) × comboCount. One line of three gives 20 on a first
		// clear and 40 if the next clear in the same cascade is the same size.
		GameObject.Find("Score Number 2").GetComponent<Text>().text = ((scoreTemp + 5) * comboCount).ToString();

		if (comboCount < 2)
			GameObject.Find("Combo Text").GetComponent<Text>().text = string.Empty;
		else
			GameObject.Find("Combo Text").GetComponent<Text>().text = "COMBO " + comboCount;

		comboAnimation = true;

		// Skilled mode wins a move back for 25 points or more, which takes at least five match
		// flags. Timed mode wins a unit on every clear. Both stop at 90.
		if (gameMode == "skilled" && scoreTemp >= 25 && attemptsOrTime < 90)
		{
			attemptsOrTime++;
			PlayerPrefs.SetInt("attemptsOrTime", attemptsOrTime);
			ChangeLineSize();
		}
		if (gameMode == "timed" && attemptsOrTime < 90)
		{
			attemptsOrTime++;
			PlayerPrefs.SetInt("attemptsOrTime", attemptsOrTime);
			ChangeLineSize();
		}

		score += (scoreTemp + 5) * comboCount;
		scoreTemp = 0;
		PlayerPrefs.SetInt("score", score);

		// Hands off to Fall through FixedUpdate; CheckBubblesReady clears both once the board is
		// full.
		PlayerPrefs.SetInt("fall", 1);
		fall = true;

		CancelInvoke("DeleteAndCount");
	}

	/// <summary>
	/// Moves bubbles one row per arrival. Each step lerps 60% toward the target; on arrival the
	/// bubble snaps into place, the array and saved key shift, and the gap moves one row up.
	/// </summary>
	void Fall()
	{
		for (int i = 0; i < 7; i++)
		{
			// A row 0 gap takes that column's staged bubble, which lands at x + xStep × i, the
			// unshifted even-row position.
			if (bubbles[0, i] == null && newBubbles[i] != null)
			{
				newBubbles[i].transform.position = Vector3.Lerp(newBubbles[i].transform.position, new Vector3(x + xStep * i, y, -.5f), .6f);

				// The sound plays at most once per 0.24 s however many bubbles move;
				// AllowFallSound re-arms it.
				if (!fallSoundPlayed)
				{
					audio.PlayOneShot(fallSound);
					fallSoundPlayed = true;
					Invoke("AllowFallSound", .24f);
				}

				if (newBubbles[i].transform.position == new Vector3(x + xStep * i, y, -.5f))
				{
					newBubbles[i].transform.position = new Vector3(Mathf.Round(newBubbles[i].transform.position.x * 1000) / 1000, Mathf.Round(newBubbles[i].transform.position.y * 1000) / 1000, Mathf.Round(newBubbles[i].transform.position.z * 1000) / 1000);

					// The landed bubble takes the staged bubble's saved name, then a fresh random
					// bubble is staged and saved in its place.
					PlayerPrefs.SetString("bubbles0_" + i, PlayerPrefs.GetString("newBubbles" + i));
					bubbles[0, i] = newBubbles[i];
					ChangeBubbleColor();
					PlayerPrefs.SetString("newBubbles" + i, frontSide.GetComponent<SpriteRenderer>().sprite.name);
					newBubbles[i] = (GameObject)Instantiate(bubble, new Vector3(x + xStep * i + xStep / 2, 3.22f, -.5f), Quaternion.identity);

					if (frontSide.GetComponent<SpriteRenderer>().sprite == darkgreen || frontSide.GetComponent<SpriteRenderer>().sprite == purple || frontSide.GetComponent<SpriteRenderer>().sprite == blue)
						newBubbles[i].GetComponent<SelectBubble>().backSide.transform.rotation = Quaternion.Euler(180, 0, 0);

					// Checked only on row 0 landings. Each gap climbs its column to row 0, so the
					// last fill of a refill is one of these.
					CheckBubblesReady();
				}
			}
		}

		// Top-down scan: a bubble drops into the cell with its own column index in the row below.
		// On the staggered grid that is the lower-right neighbour from an even row and the
		// lower-left one from an odd row.
		for (int i = 1; i < 9; i++)
		{
			if (i % 2 == 0)
				shift = 0;
			else
				shift = xStep / 2;

			for (int j = 0; j < 7; j++)
			{
				if (bubbles[i, j] == null && bubbles[i - 1, j] != null)
				{
					bubbles[i - 1, j].transform.position = Vector3.Lerp(bubbles[i - 1, j].transform.position, new Vector3(x + xStep * j + shift, y - yStep * i, -.5f), .6f);

					if (!fallSoundPlayed)
					{
						audio.PlayOneShot(fallSound);
						fallSoundPlayed = true;
						Invoke("AllowFallSound", .24f);
					}

					if (bubbles[i - 1, j].transform.position == new Vector3(x + xStep * j + shift, y - yStep * i, -.5f))
					{
						bubbles[i - 1, j].transform.position = new Vector3(Mathf.Round(bubbles[i - 1, j].transform.position.x * 1000) / 1000, Mathf.Round(bubbles[i - 1, j].transform.position.y * 1000) / 1000, Mathf.Round(bubbles[i - 1, j].transform.position.z * 1000) / 1000);

						// The saved name moves down and the upper key is deleted, so the keys
						// match the array if the game closes mid-fall.
						PlayerPrefs.SetString("bubbles" + i + "_" + j, PlayerPrefs.GetString("bubbles" + (i - 1) + "_" + j));
						bubbles[i, j] = bubbles[i - 1, j];
						PlayerPrefs.DeleteKey("bubbles" + (i - 1) + "_" + j);
						bubbles[i - 1, j] = null;
					}
				}
			}
		}
	}

	void AllowFallSound()
	{
		fallSoundPlayed = false;
	}

	void CheckBubblesReady()
	{
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				if (bubbles[i, j] != null)
					readyBubblesCount++;
			}
		}

		// 63 is every cell of the 9 by 7 board. Only then does the fall end and matching resume,
		// which can chain into another clear and raise the combo.
		if (readyBubblesCount == 63)
		{
			PlayerPrefs.DeleteKey("fall");
			fall = false;
			RowsCheck();
		}

		readyBubblesCount = 0;
	}

	void EnableEmotions()
	{
		// Picks 1 to 5 random cells, possibly repeating, and for half a second shows each one's
		// emotion sprite matching its color.
		quantity = Random.Range(1, 6);

		for (int i = 0; i < quantity; i++)
		{
			row = Random.Range(0, 9);
			column = Random.Range(0, 7);

			if (bubbles[row, column] != null)
			{
				if (bubbles[row, column].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == yellow)
					bubbles[row, column].GetComponent<SelectBubble>().emotion.GetComponent<SpriteRenderer>().sprite = yellow2;
				if (bubbles[row, column].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == brown)
					bubbles[row, column].GetComponent<SelectBubble>().emotion.GetComponent<SpriteRenderer>().sprite = brown2;
				if (bubbles[row, column].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == red)
					bubbles[row, column].GetComponent<SelectBubble>().emotion.GetComponent<SpriteRenderer>().sprite = red2;
				if (bubbles[row, column].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == lightgreen)
					bubbles[row, column].GetComponent<SelectBubble>().emotion.GetComponent<SpriteRenderer>().sprite = lightgreen2;
				if (bubbles[row, column].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == darkgreen)
					bubbles[row, column].GetComponent<SelectBubble>().emotion.GetComponent<SpriteRenderer>().sprite = darkgreen2;
				if (bubbles[row, column].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == purple)
					bubbles[row, column].GetComponent<SelectBubble>().emotion.GetComponent<SpriteRenderer>().sprite = purple2;
				if (bubbles[row, column].GetComponent<SelectBubble>().frontSide.GetComponent<SpriteRenderer>().sprite == blue)
					bubbles[row, column].GetComponent<SelectBubble>().emotion.GetComponent<SpriteRenderer>().sprite = blue2;
			}
		}

		Invoke("DisableEmotions", .5f);
	}

	void DisableEmotions()
	{
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				if (bubbles[i, j] != null)
					bubbles[i, j].GetComponent<SelectBubble>().emotion.GetComponent<SpriteRenderer>().sprite = null;
			}
		}

		// The next round starts 1 or 2 seconds later, since integer Random.Range excludes 3.
		Invoke("EnableEmotions", Random.Range(1, 3));
	}

	/// <summary>
	/// Per fixed step it lifts the label 0.01 and fades it in by 0.1 to full. It then holds for 50
	/// steps, fades out, and resets fadeIn and the counter for the next combo.
	/// </summary>
	void ComboAnimation()
	{
		//Move up

		GameObject.Find("Combo Area").transform.position = new Vector2(GameObject.Find("Combo Area").transform.position.x, GameObject.Find("Combo Area").transform.position.y + .01f);

		//Fade

		if (GameObject.Find("Combo Area").GetComponent<CanvasGroup>().alpha < 1 && fadeIn)
			GameObject.Find("Combo Area").GetComponent<CanvasGroup>().alpha += .1f;
		else
		{
			if (comboAnimationCounter < 50)
			{
				if (fadeIn)
					fadeIn = false;

				comboAnimationCounter++;
			}

			else
			{
				if (GameObject.Find("Combo Area").GetComponent<CanvasGroup>().alpha > 0 && !fadeIn)
					GameObject.Find("Combo Area").GetComponent<CanvasGroup>().alpha -= .1f;

				else
				{
					if (!fadeIn)
						fadeIn = true;

					comboAnimationCounter = 0;
					comboAnimation = false;
				}
			}
		}
	}

	/// <summary>
	/// Marks random lines of three as if matched and saves each mark as a bonus key for RowsCheck
	/// to restore. It then starts the clear chain directly through rotate.
	/// </summary>
	void GetBonus()
	{
		audio.PlayOneShot(bonusSound);

		// The limit is a fresh Random.Range(1, 21) at every test, so the loop stops at the first k
		// not below a new draw.
		for (int k = 0; k < Random.Range(1, 21); k++)
		{
			lineType = Random.Range(1, 4);

			if (lineType == 1)
			{
				// Horizontal line in any row, starting at column 0 to 4.
				bonusIPos = Random.Range(0, 9);
				bonusJPos = Random.Range(0, 5);

				PlayerPrefs.SetInt("bonus" + bonusIPos + "_" + bonusJPos + "_1", 1);
				PlayerPrefs.SetInt("bonus" + bonusIPos + "_" + (bonusJPos + 1) + "_1", 1);
				PlayerPrefs.SetInt("bonus" + bonusIPos + "_" + (bonusJPos + 2) + "_1", 1);

				bubbles[bonusIPos, bonusJPos].GetComponent<SelectBubble>().foundHorizontally = true;
				bubbles[bonusIPos, bonusJPos + 1].GetComponent<SelectBubble>().foundHorizontally = true;
				bubbles[bonusIPos, bonusJPos + 2].GetComponent<SelectBubble>().foundHorizontally = true;
			}

			if (lineType == 2)
			{
				// Down-right diagonal starting in rows 0 to 6; the middle cell depends on row
				// parity as in RowsCheck, e.g. start (1,2) gives (2,3) then (3,3).
				bonusIPos = Random.Range(0, 7);
				bonusJPos = Random.Range(0, 6);

				PlayerPrefs.SetInt("bonus" + bonusIPos + "_" + bonusJPos + "_2", 1);
				PlayerPrefs.SetInt("bonus" + (bonusIPos + 2) + "_" + (bonusJPos + 1) + "_2", 1);

				bubbles[bonusIPos, bonusJPos].GetComponent<SelectBubble>().foundVerticallyLR = true;
				bubbles[bonusIPos + 2, bonusJPos + 1].GetComponent<SelectBubble>().foundVerticallyLR = true;

				if (bonusIPos % 2 == 0)
				{
					PlayerPrefs.SetInt("bonus" + (bonusIPos + 1) + "_" + bonusJPos + "_2", 1);

					bubbles[bonusIPos + 1, bonusJPos].GetComponent<SelectBubble>().foundVerticallyLR = true;
				}

				else
				{
					PlayerPrefs.SetInt("bonus" + (bonusIPos + 1) + "_" + (bonusJPos + 1) + "_2", 1);

					bubbles[bonusIPos + 1, bonusJPos + 1].GetComponent<SelectBubble>().foundVerticallyLR = true;
				}
			}

			if (lineType == 3)
			{
				// Down-left diagonal; columns 1 to 6 keep the cells at j − 1 on the board.
				bonusIPos = Random.Range(0, 7);
				bonusJPos = Random.Range(1, 7);

				PlayerPrefs.SetInt("bonus" + bonusIPos + "_" + bonusJPos + "_3", 1);
				PlayerPrefs.SetInt("bonus" + (bonusIPos + 2) + "_" + (bonusJPos - 1) + "_3", 1);

				bubbles[bonusIPos, bonusJPos].GetComponent<SelectBubble>().foundVerticallyRL = true;
				bubbles[bonusIPos + 2, bonusJPos - 1].GetComponent<SelectBubble>().foundVerticallyRL = true;

				if (bonusIPos % 2 == 0)
				{
					PlayerPrefs.SetInt("bonus" + (bonusIPos + 1) + "_" + (bonusJPos - 1) + "_3", 1);

					bubbles[bonusIPos + 1, bonusJPos - 1].GetComponent<SelectBubble>().foundVerticallyRL = true;
				}

				else
				{
					PlayerPrefs.SetInt("bonus" + (bonusIPos + 1) + "_" + bonusJPos + "_3", 1);

					bubbles[bonusIPos + 1, bonusJPos].GetComponent<SelectBubble>().foundVerticallyRL = true;
				}
			}
		}

		// Skips RowsCheck, so the flagged lines go straight to Rotate, FadeAnimation and
		// DeleteAndCount; the fall that follows ends in a new RowsCheck.
		rotate = true;
	}

	/// <summary>
	/// Locks input, stops OnDestroy from marking a save, updates the top-three table and starts the
	/// Game Over fade.
	/// </summary>
	void GameOver()
	{
		selectedBubblesCount = -1;
		gameOver = true;

		PlayerPrefs.DeleteKey("gameSaved");

		// highScore3 is the lowest stored place; only a score above it changes the table.
		highScore[3] = PlayerPrefs.GetInt("highScore3");

		if (score > highScore[3])
		{
			highScore[0] = score;
			highScore[1] = PlayerPrefs.GetInt("highScore1");
			highScore[2] = PlayerPrefs.GetInt("highScore2");

			// Bounded so only slots 0 to 2 are sorted descending and the old third place drops
			// out. With stored 900, 700, 400 and score 800, [800, 900, 700] becomes [900, 800,
			// 700].
			for (int i = 0; i < highScore.Length - 2; i++)
			{
				for (int j = 0; j < highScore.Length - 2 - i; j++)
				{
					if (highScore[j] < highScore[j + 1])
					{
						highScoreTemp = highScore[j];
						highScore[j] = highScore[j + 1];
						highScore[j + 1] = highScoreTemp;
					}
				}
			}

			PlayerPrefs.SetInt("highScore1", highScore[0]);
			PlayerPrefs.SetInt("highScore2", highScore[1]);
			PlayerPrefs.SetInt("highScore3", highScore[2]);
		}

		PlayerPrefs.SetInt("gameOver", 1);

		//Game Over Animation

		alpha = 0;
		// alpha was restarted at 0 above; GameOverAnimation then runs each step from FixedUpdate.
		gameOverAnimation = true;
	}

	void GameOverAnimation()
	{
		// Steps of 5 reach exactly 255 after 51 steps. From then on each step queues another Exit
		// 3 s out, so after the delay Exit runs once per step.
		if (alpha != 255)
		{
			alpha += 5;

			GameObject.Find("Game Over").GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, alpha);
		}

		else
			Invoke("Exit", 3);
	}

	void Exit()
	{
		// The first pass raises Back Arrow's sorting order. Each pass adds 0.1 to Background 2,
		// and the High Score scene loads once alpha reads 1.
		if (GameObject.Find("Background 2").GetComponent<CanvasGroup>().alpha == 0)
			GameObject.Find("Back Arrow").GetComponent<SpriteRenderer>().sortingOrder = 3;

		GameObject.Find("Background 2").GetComponent<CanvasGroup>().alpha += .1f;

		if (GameObject.Find("Background 2").GetComponent<CanvasGroup>().alpha == 1)
			Application.LoadLevel("High Score");
	}
}
