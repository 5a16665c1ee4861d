/*
 * Runs one level: it restores the saved level number, builds a grid of background tiles on a
 * repeating timer, turns arrow keys or swipes into a direction code (1 right, 2 down, 3 left, 4
 * up, −1 released) sent to every LaserPointer, and watches for victory. Victory or defeat sets
 * gameLocked, which stops input and further checks, makes the backgrounds glow, destroys the beams
 * and schedules the next step through the camera or the ad screen. Scene loading assumes level N
 * sits at build index N + 1, with index 1 as the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Control : MonoBehaviour 
{
    private Vector2 fingerStartPos = Vector2.zero;
    private float x = -16;
    private float y = 6;
    public GameObject Background;
    public GameObject RestartButton;
    private GameObject[] balls;
    private GameObject[] portals;
    public GameObject MenuHandler;
    public AudioClip fillHole;
    public AudioClip victory;
    public AudioClip laserFire;
    public AudioClip loss;
    public AudioClip wallBurst;
    public AudioClip glassBurst;
    private GameObject[] laserBeams;
    private GameObject[] backgrounds;
    private GameObject Camera;
    private float timer;
    private int lastPressed;
    private int loadedLevel;
    public bool gameLocked = false;
    public int currentLevel;
    private bool upwards = false;
    private float minSwipeDist = 50.0f;
    private float maxSwipeTime = 0.5f;
    private float fingerStartTime;
    private bool isSwipe;
    public bool gameStarted = false;

    void Awake()
    {
        currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        // Build index minus one gives the level number, matching the level + 1 used by LoadLevel;
        // NextLevel compares it with currentLevel, so progress advances only from the furthest
        // saved level.
        loadedLevel = Application.loadedLevel - 1;
        if(currentLevel <= 0) currentLevel = 1;

        Reset();
    }

    void Start()
    {
        if(MenuHandler != null) MenuHandler.SetActive(true);

        // Only SfxOn == 1 disables the source; an unset preference reads as 0 and leaves sound on,
        // and PlaySound checks this state before playing.
        if(PlayerPrefs.GetInt("SfxOn") != 1) GetComponent<AudioSource>().enabled = true;
        else GetComponent<AudioSource>().enabled = false;
    }

    public void StartGame()
    {
        gameStarted = true;
        // Beams are found once here, and FireLaser, DefeatFlash and VictoryFlash read this array,
        // so StartGame must run before them.
        laserBeams = GameObject.FindGameObjectsWithTag("Laser");
    }

    private void Reset()
    {
        Camera = GameObject.FindGameObjectWithTag("MainCamera");
        // Every 0.02 s NextBackground places one tile, filling the grid column by column.
        InvokeRepeating("NextBackground", .020f, .020f);
        timer = Time.time;
        x = -16;
        y = 6;
        gameLocked = false;
        upwards = false;
        balls = GameObject.FindGameObjectsWithTag("Ball");
        portals = GameObject.FindGameObjectsWithTag("Portal");
        lastPressed = -1;

        // The restart button is hidden only when the scene has neither portals nor a
        // GameWon-tagged object.
        if(portals.Length == 0 && GameObject.FindGameObjectWithTag("GameWon") == null) RestartButton.SetActive(false);
        else RestartButton.SetActive(true);
    }

    void Update()
    {
        if(gameStarted)
        {
            balls = GameObject.FindGameObjectsWithTag("Ball");
            portals = GameObject.FindGameObjectsWithTag("Portal");

            // A level is won when no Ball-tagged object remains while portals still exist;
            // gameLocked makes this fire once.
            if (balls.Length == 0 && portals.Length != 0 && !gameLocked)
            {
                StartShake(.3f);
                VictoryFlash();
            }
        }

        if(!gameLocked && gameStarted)
        {
            // Keyboard input applies on every platform except Android and iPhone, which use
            // swipes.
            if (RuntimePlatform.Android != Application.platform && RuntimePlatform.IPhonePlayer != Application.platform)
            {
                if (Input.GetKeyDown("right"))
                {
                    FireLaser(1);
                }
                if (Input.GetKeyDown("down"))
                {
                    FireLaser(2);
                }
                if (Input.GetKeyDown("left"))
                {
                    FireLaser(3);
                }
                if (Input.GetKeyDown("up"))
                {
                    FireLaser(4);
                }
                if (Input.GetKeyDown("space"))
                {
                    FireLaser(-1);
                }
                if (Input.GetKeyDown("r"))
                {
                    RestartLevel();
                }
            }
            else
            {
                CheckSwipes();
            }
        }
    }

    private void CheckSwipes()
    {
        if (Input.touchCount > 0) 
        {
			foreach (Touch touch in Input.touches)
			{
				switch (touch.phase)
				{
					case TouchPhase.Began:
						/* this is a new touch */
						isSwipe = true;
						fingerStartTime = Time.time;
						fingerStartPos = touch.position;
						break;
						
					case TouchPhase.Canceled:
						/* The touch is being canceled */
						isSwipe = false;
						break;
						
					case TouchPhase.Ended:
						
						float gestureTime = Time.time - fingerStartTime;
						float gestureDist = (touch.position - fingerStartPos).magnitude;
						
						// A touch counts as a swipe only if it began in this gesture, lasted under
						// 0.5 s and travelled over 50 pixels; any other ending touch, such as a
						// tap, fires −1.
						if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
						{
							Vector2 direction = touch.position - fingerStartPos;
							Vector2 swipeType = Vector2.zero;
							
							// The larger axis decides, so a movement of (120, −40) is horizontal
							// with a positive sign and fires 1 (right).
							if(Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
							{
								// the swipe is horizontal:
								swipeType = Vector2.right * Mathf.Sign(direction.x);
							}
							else
							{
								// the swipe is vertical:
								swipeType = Vector2.up * Mathf.Sign(direction.y);
							}
							
							if(swipeType.x != 0.0f)
							{
								if(swipeType.x > 0.0f) // Right swipe
								{
									FireLaser(1);
								}
								else // Left swipe
								{
                                    FireLaser(3);
								}
							}
							
							if(swipeType.y != 0.0f)
							{
								if(swipeType.y > 0.0f) // Up swipe
								{
                                    FireLaser(4);
								}
								else // Down swipe
								{
									FireLaser(2);
								}
							}
						} 
						else FireLaser(-1);

						break;
				}
			}
        }
    }

    private void FireLaser(int direction)
    {
        // Every laser is told the requested direction, whether or not it points that way.
        if(laserBeams.Length > 0) 
        { 
            foreach(GameObject laser in laserBeams) 
            {
                laser.GetComponent<LaserPointer>().directionFiring = direction;
            }
        }

		bool firedButton = false;

		if(laserBeams.Length > 0) 
		{ 
			foreach(GameObject laser in laserBeams) 
			{
				if(laser.GetComponent<LaserPointer>().direction == direction)
				{
					firedButton = true;
				}
			}
		}

        // The sound and background effect play only if some laser faces this direction and the
        // code differs from the last one. Repeating a key does nothing, while a −1 from space or a
        // release resets lastPressed so the same direction can fire again.
        if(firedButton && lastPressed != direction) 
        {
            PlaySound(3);
            backgrounds = GameObject.FindGameObjectsWithTag("Background");

            if (backgrounds.Length > 0)
            {
                foreach (GameObject background in backgrounds)
                {
                    background.GetComponent<FancyBackground>().LaserOn(direction);
                }
            }
        }

        lastPressed = direction;
    }

    private void NextBackground()
    {
        // A call is skipped if less than a millisecond has passed since the last tile.
        if(timer + .001f < Time.time)
        {
            timer = Time.time;

            // Column x = −16 is filled at y = 6, 2, −2, −6; stepping to −10 passes −8, so y
            // returns to −6, x moves to −12 and the next column runs upward to 6. The zigzag
            // continues until x passes 14, giving eight columns of four tiles.
            if(!upwards)
            {
                Instantiate(Background, new Vector3(x, y, 0), Quaternion.identity);
                y -= 4;
                if (y < -8)
                {
                    y += 4;
                    upwards = true;
                    x += 4;
                }
            }
            else
            {
                Instantiate(Background, new Vector3(x, y, 0), Quaternion.identity);
                y += 4;
                if (y > 8)
                {
                    y -= 4;
                    upwards = false;
                    x += 4;
                }
            }

            if(x > 14) CancelInvoke("NextBackground");
        }
    }

    public void DefeatFlash()
    {
        if (!gameLocked)
        {
            // Stopping the tile timer first means the glow below reaches every tile that will
            // exist.
            CancelInvoke("NextBackground");
            backgrounds = GameObject.FindGameObjectsWithTag("Background");

            if (backgrounds.Length > 0)
            {
                foreach (GameObject background in backgrounds)
                {
                    background.GetComponent<FancyBackground>().DefeatGlow();
                }
            }

            if(laserBeams.Length > 0) 
            { 
                foreach(GameObject laser in laserBeams) 
                {
                    laser.GetComponent<LaserPointer>().DestroyBeam(true);
                }
            }

            // After 1.3 s the camera's RestartLevel calls back into RestartLevel here, and because
            // gameLocked is true by then, no button sound plays.
            Camera.GetComponent<CameraBehavior>().Invoke("RestartLevel", 1.3f);
            gameLocked = true;
        }
    }

    public void VictoryFlash()
    {
        if(!gameLocked)
        {
            CancelInvoke("NextBackground");
            PlaySound(2);
            backgrounds = GameObject.FindGameObjectsWithTag("Background");

            if(backgrounds.Length > 0) 
            { 
                foreach(GameObject background in backgrounds) 
                {
                    background.GetComponent<FancyBackground>().VictoryGlow();
                }
            }

            if(laserBeams.Length > 0) 
            { 
                foreach(GameObject laser in laserBeams) 
                {
                    laser.GetComponent<LaserPointer>().DestroyBeam(true);
                }
            }

            // ShowAd runs after 1.3 s, and setting gameWon makes the camera's MoveToBlank choose
            // NextLevel rather than RestartLevel.
            Invoke("ShowAd", 1.3f);
            Camera.GetComponent<CameraBehavior>().gameWon = true;
            gameLocked = true;
       }
    }

    public void StartShake(float amount)
    {
        Camera.GetComponent<CameraBehavior>().StartShake(amount);
    }

	public void PlaySound(int soundNumber)
	{
        // Codes 1 to 6 map to the clips below, and any other code plays nothing.
        if(!GetComponent<AudioSource>().isActiveAndEnabled) return;

		if(soundNumber == 1) GetComponent<AudioSource>().PlayOneShot(fillHole);
        if(soundNumber == 2) GetComponent<AudioSource>().PlayOneShot(victory);
        if(soundNumber == 3) GetComponent<AudioSource>().PlayOneShot(laserFire);
        if(soundNumber == 4) GetComponent<AudioSource>().PlayOneShot(loss);
        if(soundNumber == 5) GetComponent<AudioSource>().PlayOneShot(wallBurst);
        if(soundNumber == 6) GetComponent<AudioSource>().PlayOneShot(glassBurst);
	}

    public void ShowAd()
    {
        GameObject fade = GameObject.FindGameObjectWithTag("Fade");

        Image[] allImages = fade.GetComponentsInChildren<Image>();

        foreach (Image image in allImages)
        {
            image.enabled = true;
        }

        Text[] allTexts = fade.GetComponentsInChildren<Text>();

        foreach (Text text in allTexts)
        {
            text.enabled = true;
        }

        // The interstitial is shown only on Android or iPhone, when unlockedAds is not 1 and
        // currentLevel is above 5, and a timeScale of 0 pauses the game meanwhile. Otherwise the
        // ad step is closed at once through MenuHandler.
        if((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) && PlayerPrefs.GetInt("unlockedAds") != 1 && currentLevel > 5)
        {
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
            Time.timeScale = 0f;
        }
        else
        {
            GameObject main = GameObject.FindGameObjectWithTag("MenuHandler");
            main.GetComponent<MenuHandler>().CloseAd();
        }
    }

    public void NextLevel()
    {
        GameObject fade = GameObject.FindGameObjectWithTag("Fade");

        Image[] allImages = fade.GetComponentsInChildren<Image>();

        foreach(Image image in allImages)
        {
            image.enabled = false;
        }

        Text[] allTexts = fade.GetComponentsInChildren<Text>();
        
        foreach(Text text in allTexts)
        {
            text.enabled = false;
        }

        // When the loaded level differs from the saved one, as on replaying an earlier level, the
        // game goes to the menu without changing progress.
        if(loadedLevel == currentLevel) 
        {
            if(currentLevel < 40) //if there are actually levels left in the game
            {
                // For example, finishing level 7 saves 8 and loads the scene "Level8".
                currentLevel++;
                PlayerPrefs.SetInt("CurrentLevel", currentLevel);
                Application.LoadLevel("Level" + (currentLevel));
            }
            else //if the current level is the last one in the game (done)
            {
                // After level 40 the saved level becomes 42; the first finish sets GameBeaten to 1
                // and loads LevelDONE, while later finishes go straight to the menu.
                currentLevel = 42;
                PlayerPrefs.SetInt("CurrentLevel", 42);

                if(PlayerPrefs.GetInt("GameBeaten") != 1) 
                {
                    PlayerPrefs.SetInt("GameBeaten", 1);
                    Application.LoadLevel("LevelDONE");
                }
                else Application.LoadLevel(1); //the main menu
            }
        }
        else Application.LoadLevel(1); //the main menu
    }

    public void LoadLevel(int level)
    {
        loadedLevel = level;

        // A load failure is logged instead of being thrown.
        try
        {
            Application.LoadLevel(level + 1);
        }
        catch(System.Exception e) 
        {
            Debug.Log(e.ToString());
        }
    }

    public void RestartLevel()
    {
        GameObject main = GameObject.FindGameObjectWithTag("MenuHandler");
        // The button sound plays only while unlocked, so the automatic restart after a defeat is
        // silent.
        if(!gameLocked) main.GetComponent<MenuHandler>().ButtonSound();

        Application.LoadLevel(Application.loadedLevel);
    }

    public void BackToMenu()
    {
        GameObject main = GameObject.FindGameObjectWithTag("MenuHandler");
        // The same sound rule applies as in RestartLevel, but this loads the menu by scene name.
        if(!gameLocked) main.GetComponent<MenuHandler>().ButtonSound();

        Application.LoadLevel("MainMenu");
    }
}
