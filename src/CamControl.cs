/*
 * Drives one run of a side-scrolling walking game and its menus. Awake rebuilds the scene from
 * PlayerPrefs: the chosen pet, best score, strawberry count, sound setting and the first stretch
 * of platforms. Update makes the camera follow the character's x, turns distance into score,
 * unlocks pets when enough strawberries are held and spawns track ahead of the camera. When the
 * character reports a fall, the results are saved, an interstitial is shown and the menu appears.
 * Replay saves and reloads scene 0, so every run starts again from Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Text;

public class CamControl : MonoBehaviour 
{
	/// <summary>
	/// Static, so it survives scene reloads; the service connect in ShowMenu is then tried once per
	/// app session.
	/// </summary>
	public static bool isAuthenticated;
	/// <summary>
	/// Static count of collected strawberries; Awake reloads it from the "Strwb" key on each scene
	/// load.
	/// </summary>
	public static int strawberrys;
	public Text strawbText;
	public GameObject line;
	public GameObject lineBest;
	public GameObject obstacle;
	public GameObject ground;
	public GameObject strawberry;
	public Sprite soundOn;
	public Sprite soundOff;
	public Image soundIcon;
	public Image petUnlockIcon;
	public GameObject tutorialButton;
	public Color recordColor;
	public Animation newBest;
	public Animation newCharacter;
	public Animation menuButton;
	public ScoreDown scoreScr;
	private Transform character;
	public GameObject tutorialPlayButton;
	public Text score;
	public Text bestScoreText1;
	public Text bestScoreText2;
	public GameObject gameTitle;
	private GameObject bestResultLine;
	private int bestScore;
	private int curScore;
	private bool newRecord;
	public GameObject[] petPrefabs;
	public Color selectedContentColor;
	public Color unlockedContentColor;
	public Image[] allContentButtons;
	public Sprite[] allIconSprites;
	public GameObject[] gameOverObjs;
	private int sortingOrder;
	private bool lastObstSpawned;
	public bool charIsFall;
	private bool newCharSelected;
	private bool newCharUnlocked;
	private bool allPetsUnlocked;
	private int pointsToUnlock;
	private Monetization mnt;
	public GameObject[] disableButtonsForShare;
	private GameObject rVB;
	public bool showRB;
	public GameObject petButton;

	/// <summary>
	/// World units between platform lines; score is camera x divided by this value.
	/// </summary>
	private const int distPerPlatform = 3;
	/// <summary>
	/// X of the furthest spawned line. PreSpawn fills 3 to 30, and each Spawn call moves it 3
	/// further.
	/// </summary>
	private int spawnEnd = 30;
	/// <summary>
	/// Camera x that triggers the next Spawn; it moves in step with spawnEnd, so new lines appear
	/// 27 units ahead.
	/// </summary>
	private int spawnDist = 3;
	private int spawnDistGround = 20;
	private List<GameObject> spawnedLines = new List<GameObject>();
	private List<GameObject> spawnedObstacles = new List<GameObject>();
	private List<GameObject> groundColliders = new List<GameObject>();

	/// <summary>
	/// Rebuilds the scene from saved state before Start runs. If the saved character name matches
	/// no prefab, character stays unassigned; Update checks for null before following it.
	/// </summary>
	void Awake()
	{
		if(!PlayerPrefs.HasKey("CharacterName"))
			{
				GameObject tempChar = (GameObject)Instantiate(petPrefabs[0]);
				character = tempChar.transform;
			}
		else
			{
				string charName = PlayerPrefs.GetString("CharacterName");

				for (int i = 0; i < petPrefabs.Length; i++) 
					{
						if(petPrefabs[i].name == charName)
							{
								GameObject tempChar = (GameObject)Instantiate(petPrefabs[i]);
								character = tempChar.transform;
								break;
	            			}
					}
			}

        bestScore = PlayerPrefs.GetInt("BestResult");
        bestScoreText1.text = bestScore.ToString();
        rVB = GameObject.FindGameObjectWithTag("RewardedButton");
		strawberrys = PlayerPrefs.GetInt("Strwb");

	    PreSpawn();

	    if(!PlayerPrefs.HasKey("Sound"))
	    	{
	    		PlayerPrefs.SetInt("Sound", 1);
	    	}
		SoundTrigger(true);

		// Unlocked counts pets beyond slot 0, so with N icon sprites every pet is unlocked at N-1.
		// This also hides the "/goal" suffix on the strawberry counter.
		if(PlayerPrefs.GetInt("Unlocked") >= allIconSprites.Length-1)
			allPetsUnlocked = true;
	}

	/// <summary>
	/// Start and ShowMenu both branch on Monetization.cleanRun. When it is false, play starts at
	/// once with control active and no title. mnt is looked up here and later used by FallPause and
	/// the ad buttons.
	/// </summary>
	void Start()
	{
		if(Monetization.cleanRun)
			StartCoroutine(ShowMenu());
		else
			{
				gameTitle.SetActive(false);
				score.enabled = true;
				character.GetComponent<CharacterControl>().ActivateControl();
			}
		
		ActivateUnlockedSlots();
		ColoringLastSlot();

		mnt = GameObject.FindGameObjectWithTag("ActiveGO").GetComponent<Monetization>();
	}

	void ActivateUnlockedSlots()
	{
		// Strawberries needed for the next pet are 15 plus the number already unlocked, capped at
		// 20. For example, 3 unlocked needs 18, and 7 unlocked needs 20.
		pointsToUnlock = PlayerPrefs.GetInt("Unlocked") + 15;
		if(pointsToUnlock > 20)
			pointsToUnlock = 20;

		int unlWas = PlayerPrefs.GetInt("Unlocked");

		// Slot 0 is skipped because the first pet needs no unlocking. Slots 1 through Unlocked get
		// their icon, the unlocked color and an enabled button.
		for (int i = 0; i < unlWas + 1; i++) 
			{
				if(i != 0)
					{
						allContentButtons[i].transform.GetChild(0).GetComponent<Image>().sprite = allIconSprites[i];
						allContentButtons[i].color = unlockedContentColor;
						allContentButtons[i].GetComponent<Button>().enabled = true;
					}
			}
	}

	private void ProcessAuthentication(bool success) 
    {
        if (success) 
            CreateLeaderboard();
    }

    void CreateLeaderboard() 
    {
        UnityEngine.SocialPlatforms.ILeaderboard leaderboard = Social.CreateLeaderboard();
        leaderboard.id = "com.walking.pet.scoreboard";
    }

    public void LoadLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

	public void SendScore(int score)
    {
        Social.ReportScore(score, "com.walking.pet.scoreboard", (bool success) => {
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
        });
    }

	/// <summary>
	/// Unlocks the next pet in order and makes it the saved choice. Awake on the next scene load
	/// then instantiates it, and ColoringLastSlot highlights its slot.
	/// </summary>
	void UnlockNewCharacter()
	{
		audio.Play();

		int numForUnl = PlayerPrefs.GetInt("Unlocked");
		numForUnl++;
		
		pointsToUnlock = numForUnl + 15;
		if(pointsToUnlock > 20)
			pointsToUnlock = 20;

		PlayerPrefs.SetInt("Unlocked", numForUnl);
		petUnlockIcon.sprite = allIconSprites[numForUnl];

		allContentButtons[numForUnl].transform.GetChild(0).GetComponent<Image>().sprite = allIconSprites[numForUnl];
		allContentButtons[numForUnl].color = unlockedContentColor;
		allContentButtons[numForUnl].GetComponent<Button>().enabled = true;

		PlayerPrefs.SetString("CharacterName", petPrefabs[numForUnl].name);
		PlayerPrefs.SetString("SelectedSlot", allContentButtons[numForUnl].name);
	}

	/// <summary>
	/// Colors the saved slot as selected and turns any other selected-colored slot back to the
	/// unlocked color.
	/// </summary>
	void ColoringLastSlot()
	{
		if(PlayerPrefs.HasKey("SelectedSlot"))
		{
			string lastSelectedSlot = PlayerPrefs.GetString("SelectedSlot");

			foreach (Image sel in allContentButtons)
			{
				if(sel.name == lastSelectedSlot)
					sel.color = selectedContentColor;
				else if(sel.color == selectedContentColor)
					sel.color = unlockedContentColor;
			}
		}
	}

	/// <summary>
	/// Instantiate names the copy after the prefab with "(Clone)" appended. Removing the last 7
	/// characters leaves the prefab name, which Awake matches against petPrefabs.
	/// </summary>
	public void NewCharacter(GameObject newChar)
	{
		Destroy(character.gameObject);
		GameObject tempChar = (GameObject)Instantiate(newChar);
		character = tempChar.transform;
		
		string nameObj = character.name.Remove(character.name.Length-7);
		PlayerPrefs.SetString("CharacterName", nameObj);
	}

	public void Reselect(Image selectSlot)
	{
		// Only a slot in the unlocked color is selected, so locked slots and the current selection
		// are left alone. newCharSelected is set either way, and CloseUnlocks reads it.
		if(selectSlot.color == unlockedContentColor)
			{
				foreach (Image sel in allContentButtons)
					{
						if(sel.color == selectedContentColor)
							sel.color = unlockedContentColor;
					}
				selectSlot.color = selectedContentColor;
				PlayerPrefs.SetString("SelectedSlot", selectSlot.name);
	 		}
	 	newCharSelected = true;
	}

	void Update()
	{
		if(character != null)
			transform.position = new Vector3(character.position.x, transform.position.y, transform.position.z);

		strawbText.text = strawberrys.ToString();

		if(!allPetsUnlocked)
			strawbText.text += "/" + pointsToUnlock.ToString();

		// Checked every frame. Resetting strawberrys to 0 before unlocking keeps the same pet from
		// unlocking twice. When every pet is already unlocked, the flag is set and the count keeps
		// growing.
		if(strawberrys >= pointsToUnlock)
		{
			int numForUnl = PlayerPrefs.GetInt("Unlocked");

			if(numForUnl < allIconSprites.Length-1)
			{
				strawberrys = 0;
				UnlockNewCharacter();
				newCharacter.Play();
				newCharUnlocked = true;
				petButton.animation.playAutomatically = true;
			}
			else
				allPetsUnlocked = true;
		}

		// After a fall the score stops updating, so the shown and submitted score is the one at
		// the moment of falling.
		if(!charIsFall)
		{
			// Score is whole platforms passed. For example, camera x 14.5 gives floor(14.5 / 3) =
			// 4, and negative x clamps to 0.
			curScore = Mathf.Clamp(Mathf.FloorToInt(transform.position.x / distPerPlatform), 0, 10000000);
			score.text = curScore.ToString();
		}

		 if(curScore > bestScore && curScore > 0)
			{
				bestScore = curScore;
                bestScoreText1.text = bestScoreText2.text = bestScore.ToString();
				// newRecord is an instance field, so the record color, sound and animation happen
				// once per run, while the best texts keep rising with the score.
				if(!newRecord)
					{
						score.color = recordColor;
						BreakRecord();
						newRecord = true;
						newBest.Play();
					}
			}

		if(transform.position.x >= spawnDist)
			Spawn();

		if(Input.GetKeyDown(KeyCode.Escape))
			GameQuit();
	}

	void GameQuit()
	{
		Application.Quit();
	}

	void Spawn()
	{
		spawnEnd += distPerPlatform;
		spawnDist += distPerPlatform;

		Vector2 spawnPos = Vector2.right * spawnEnd;
		GameObject tempLine = (GameObject) Instantiate(line, spawnPos, Quaternion.identity);
		spawnedLines.Add(tempLine);

		// An obstacle has a 40% chance, but never on two calls in a row: a call that follows a
		// spawn only clears the flag and skips the roll.
		if(!lastObstSpawned)
		{
			if(UnityEngine.Random.Range(0,100) < 40)
			{
				lastObstSpawned = true;
				// Placed 15 units ahead of the trigger distance. Each obstacle takes a higher
				// sorting order, so newer obstacles draw over older ones.
				GameObject tempObst = (GameObject) Instantiate(obstacle, (Vector2.right * (distPerPlatform*5 + spawnDist)), Quaternion.identity);
				tempObst.transform.localScale = new Vector2(distPerPlatform, 0.8f);
				sortingOrder++;
				tempObst.renderer.sortingOrder = sortingOrder;
				spawnedObstacles.Add(tempObst);
			}
		}
		else
			lastObstSpawned = false;

		if(UnityEngine.Random.Range(0,100) < 13)
			Instantiate(strawberry, (spawnPos + (Vector2.up * 2f)), Quaternion.identity);
		
		// A new ground collider is added once the trigger passes the threshold. For example, at
		// spawnDist 21 the threshold becomes 70 and the collider sits at 75. At most two colliders
		// are kept.
		if(spawnDist > spawnDistGround)
		{
			spawnDistGround += 50;
			GameObject tempGroundCollider = (GameObject) Instantiate(ground, (Vector2.right * (spawnDistGround+5)), Quaternion.identity);
			groundColliders.Add(tempGroundCollider);
		}

		if(spawnedLines.Count > 25)
			{
				Destroy(spawnedLines[0]);
				spawnedLines.RemoveAt(0);
			}

		if(spawnedObstacles.Count > 5)
			{
				Destroy(spawnedObstacles[0]);
				spawnedObstacles.RemoveAt(0);
			}

		if(groundColliders.Count > 2)
			{
				Destroy(groundColliders[0]);
				groundColliders.RemoveAt(0);
			}
	}

	void PreSpawn()
    {
    	// Places lines at 3, 6, ... 30. Strawberries can appear only past x 15.
    	for(int i = distPerPlatform; i <= spawnEnd; i+=distPerPlatform)
	    	{
        		Vector2 spawnPos = Vector2.right * i;
        		GameObject tempLine = (GameObject) Instantiate(line, spawnPos, Quaternion.identity);
				spawnedLines.Add(tempLine);

				if(UnityEngine.Random.Range(0,100) < 13 && i>15)
    				Instantiate(strawberry, spawnPos + Vector2.up*2f, Quaternion.identity);
	    	}

	    // The best-score marker sits where that score is reached: x = 3 × bestScore. BreakRecord
	    // destroys it.
	    if(bestScore != 0)
		    bestResultLine = (GameObject) Instantiate(lineBest, Vector2.right * distPerPlatform * bestScore, Quaternion.identity);
    }

	public void CharacterFall()
	{        
		StartCoroutine(FallPause());
		charIsFall = true;
	}

	/// <summary>
	/// Saves the best score if it grew, along with the strawberries and then PlayerPrefs. It
	/// submits this run's score when connected. The interstitial comes after 0.3 s, and the menu is
	/// started 0.5 s later.
	/// </summary>
	IEnumerator FallPause()
	{
		if(!newRecord)
			bestScoreText2.text = Localizer.GetText("BestScoreText") + " " + bestScore.ToString();
		else
			bestScoreText2.text = Localizer.GetText("NewBestText");


		if(bestScore > PlayerPrefs.GetInt("BestResult"))
			PlayerPrefs.SetInt("BestResult", bestScore);

		if(UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
			UM_GameServiceManager.instance.SubmitScore("Score", curScore);

		PlayerPrefs.SetInt("Strwb", strawberrys);

		if(newCharUnlocked)
			newCharacter.Play("ShowUnlocked");
		PlayerPrefs.Save();

		yield return new WaitForSeconds(0.3f);

		mnt.ShowInterstitial();

		yield return new WaitForSeconds(0.5f);

		StartCoroutine(ShowMenu());
	}

	/// <summary>
	/// When cleanRun is true, the game-over objects are moved 1000 units down, out of view, and
	/// only the menu button is shown.
	/// </summary>
	IEnumerator ShowMenu()
	{
		yield return new WaitForSeconds(0.2f);

		menuButton.Play("MenuShow");

		if(!Monetization.cleanRun)
		{
			scoreScr.StartMoveDown();
			bestScoreText2.enabled = true;
			if(showRB)
				{
					rVB.animation.Play();
					rVB.animation.PlayQueued("VideoRewardButtonIdle");
				}
		}
		else
			for (int i = 0; i < gameOverObjs.Length; i++) 
		{
			gameOverObjs[i].transform.position -= (Vector3.up*1000f);
		}
		
		yield return new WaitForSeconds(0.45f);

		// The game service is connected only when the "NoAds" key exists, and only once, because
		// isAuthenticated is static.
		if(PlayerPrefs.HasKey("NoAds") && !isAuthenticated)
		{
			UM_GameServiceManager.instance.Connect();
			isAuthenticated = true;
		}
	}

	/// <summary>
	/// Saves strawberries and hides the menu. On the first run it turns on the tutorial and marks
	/// it seen, then reloads scene 0 so Awake rebuilds the run.
	/// </summary>
	IEnumerator Replay()
	{
		PlayerPrefs.SetInt("Strwb", strawberrys);

		menuButton.Play("MenuHide");
		if(showRB)
			rVB.animation.Play("VideoRewardButtonHide");

		yield return new WaitForSeconds(0.2f);

		if(!PlayerPrefs.HasKey("FirstRunTutorial"))
		{
			tutorialButton.SetActive(true);
			TutorialInfo();
			tutorialPlayButton.SetActive(true);
			PlayerPrefs.SetInt("FirstRunTutorial", 1);
		}

		yield return new WaitForSeconds(0.01f);
		PlayerPrefs.Save();
		Application.LoadLevel(0);
	}

	public void Play()
	{
		StartCoroutine(Replay());
	}

	public void CloseUnlocks()
	{
		// A pet chosen after falling starts a new run at once, so the new pet appears through
		// Awake.
		if(newCharSelected && charIsFall)
			Play();

		petButton.animation.Stop();
	}

	public void Share()
	{
		StartCoroutine(ShareWithImage());
	}

	/// <summary>
	/// Buttons are hidden and the frame is allowed to finish, so the captured image leaves them
	/// out. For a 1080 × 1920 screen with aspect 0.5625, SSW is 213 and SSH is 867. The square is
	/// read from (106, 601.7), 867 pixels wide.
	/// </summary>
	IEnumerator ShareWithImage()
	{
		for (int i = 0; i < disableButtonsForShare.Length; i++) 
		{
			disableButtonsForShare[i].SetActive(false);
		}

		yield return new WaitForEndOfFrame();

		int SSW = Mathf.RoundToInt(Screen.width*0.35f*Camera.main.aspect);
		int SSH = Screen.width - SSW;
		int SSY = Screen.height - SSH;
		Texture2D tex = new Texture2D(SSH, SSH);
		tex.ReadPixels(new Rect((SSW/2), (SSY/1.75f), SSH, SSH), 0, 0);
		tex.Apply();
		TextureScale.Bilinear(tex, 512, 512);
		yield return new WaitForEndOfFrame();

		for (int i = 0; i < disableButtonsForShare.Length; i++) 
		{
			disableButtonsForShare[i].SetActive(true);
		}

		UM_ShareUtility.ShareMedia("My best score", " Cat Walking " + curScore + " " + " ^^ ^^ ", tex);
	}

	public void GoToFacebook()
	{

	}

	public void Leaders()
	{
		if(UM_GameServiceManager.instance.ConnectionSate == UM_ConnectionState.CONNECTED)
			UM_GameServiceManager.instance.ShowLeaderBoardUI("Score");
		else
			UM_GameServiceManager.instance.Connect();
	}

	public void Rate()
	{
	}

	public void Sound()
	{
		SoundTrigger(false);
	}

	/// <summary>
	/// With start true, the stored setting is applied without being changed. With start false, it
	/// is toggled and saved. Awake stores 1 first if no setting exists.
	/// </summary>
	void SoundTrigger(bool start)
	{
		int statusSound = PlayerPrefs.GetInt("Sound");

		if(!start)
		{
			if(statusSound == 0)
			{
				AudioListener.volume = 1;
				PlayerPrefs.SetInt("Sound", 1);
				soundIcon.sprite = soundOn;
			}
			else
			{
				AudioListener.volume = 0;
				PlayerPrefs.SetInt("Sound", 0);
				soundIcon.sprite = soundOff;
			}
		}
		else
		{
			if(statusSound == 0)
			{
				AudioListener.volume = 0;
				soundIcon.sprite = soundOff;
			}
			else
			{
				AudioListener.volume = 1;
				soundIcon.sprite = soundOn;
			}
		}
	}

	void BreakRecord()
	{
		Destroy(bestResultLine);
		audio.Play();
	}

	public void TutorialInfo()
	{
		// Toggles a pause. Time scale 0 with the character hidden, or 1 with it shown again.
		if(Time.timeScale == 1f)
		{
			Time.timeScale = 0;
			character.gameObject.SetActive(false);
		}
		else
		{
			Time.timeScale = 1f;
			character.gameObject.SetActive(true);
		}

		PlayerPrefs.SetInt("FirstRunTutorial", 1);
	}

	public void HideScore()
	{
		score.enabled = false;
	}

	public void ShowScore()
	{
		score.enabled = true;
	}

	public void InAppButton()
	{
		mnt.NoAdsPayment();
	}

	public void RewardedButton()
	{
		mnt.ShowRewardedVideoAd();
	}

	/// <summary>
	/// Adds rewarded strawberries and applies the same unlock rule as Update, saving at once.
	/// Because the count is reset to 0 here, Update does not unlock again.
	/// </summary>
	public void GiveReward(int rewardCount)
	{
		strawberrys += rewardCount;
		PlayerPrefs.SetInt("Strwb", strawberrys);

		if(strawberrys >= pointsToUnlock)
		{
			int numForUnl = PlayerPrefs.GetInt("Unlocked");

			if(numForUnl < allIconSprites.Length-1)
			{
				strawberrys = 0;
				PlayerPrefs.SetInt("Strwb", strawberrys);
				UnlockNewCharacter();
				newCharacter.Play("ShowUnlocked");
				petButton.animation.Play();
			}
			else
				allPetsUnlocked = true;
		}

		PlayerPrefs.Save();
	}

}
