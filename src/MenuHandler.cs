/*
 * Runs the menus and keeps one menu object alive across scene loads. In Start, a later copy hands
 * the level-select view and the new Control object to the existing copy, then destroys itself. The
 * first copy restores the music and sound toggles from PlayerPrefs, applies them and marks itself
 * DontDestroyOnLoad. A slider on the level-select page picks a group of four level buttons, each
 * shown as won, current or locked. The Escape key returns to the menu, steps back through panels,
 * or quits from the main panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHandler : MonoBehaviour 
{
	public GameObject control, musicBox;
	public GameObject mainMenu, levelSelect;
	public Toggle musicCheckbox;
	public Toggle sfxCheckbox;

	public GameObject mainSub, settings, credits, adsMenu, help, settings_button;
	Vector2 settingsButtonPosition;
	public GameObject adsMenu_button;

	public AudioClip buttonPress;

	public GameObject slider;
	public GameObject level1Object, level2Object, level3Object, level4Object;
	public Image level1Image, level2Image, level3Image, level4Image;
	public Sprite won, current, locked;

	private Text[] temp1, temp2, temp3, temp4;

	int lastLoadedLevel;

	public bool showingAd;

	void Awake()
	{
	}

	void Start ()
	{
		lastLoadedLevel = -1;


		GameObject[] handlers = GameObject.FindGameObjectsWithTag("MenuHandler");
		if (handlers.Length > 1)
		{
			foreach(GameObject g in handlers)
			{
				if (g != gameObject)
				{
					// Scene index 1 holds the menu. When that scene loads, LevelSelect runs on the
					// surviving copy a second time.
					g.GetComponent<MenuHandler>().LevelSelect();
					g.GetComponent<MenuHandler>().control = GameObject.FindGameObjectWithTag("Control");
					if (Application.loadedLevel == 1)
					{
						g.GetComponent<MenuHandler>().LevelSelect();
					}

				}
			}
			Destroy(gameObject);
		}
		else
		{
			int musicOn;
			int sfxOn;
			musicOn = PlayerPrefs.GetInt("MusicOn");
			sfxOn = PlayerPrefs.GetInt("SfxOn");
			
			// Saved values are 10 for on and 1 for off. A value of 0 means the key was never
			// saved, so it defaults to on.
			if (musicOn == 10 || musicOn == 0)
				{
				musicCheckbox.isOn = true;
				}
			else
			{
				musicCheckbox.isOn = false;
				
			}
			
			if (sfxOn == 10 || sfxOn== 0)
			{
				sfxCheckbox.isOn = true;
			}
			else
			{
				sfxCheckbox.isOn = false;
				
			}
		// Applies the restored toggles and writes them back to PlayerPrefs.
		MusicChange();
		SFXChange();


			DontDestroyOnLoad(gameObject);
		}

	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{	
			// Outside scene 1 Escape goes back to the menu through Control. Inside it, Escape
			// closes the open panel or quits from the main one.
			if (Application.loadedLevel != 1)
			{
				control = GameObject.FindGameObjectWithTag("Control");
				control.GetComponent<Control>().BackToMenu();
			}
			else if (mainSub.activeInHierarchy)
			{
				Application.Quit();
			}
			else if (levelSelect.activeSelf)
			{
				Back();
			}
			else
			{
				BackFromSub();
			}
		}
	}

	/// <summary>
	/// Slider page n shows levels 4(n - 1) + 1 to 4n, with the value capped at 10. Value 3 labels
	/// the buttons 9, 10, 11 and 12. A level below the saved CurrentLevel is shown green with the
	/// won sprite, the saved level itself white with the current sprite, and later levels black
	/// with the locked sprite. temp1 to temp4 are filled by LevelSelect, which must run first.
	/// </summary>
	public void ValueChanged(float value)
	{
		if (value > 10)
		{
			value = 10;
		}
		
		int easy;
		easy = ((int)value - 1) * 4;
		int currentLevel;
		currentLevel = PlayerPrefs.GetInt("CurrentLevel");
		// With no saved progress, level 1 counts as current.
		if (currentLevel < 1)
		{
			currentLevel = 1;
		}

		easy += 1;
		if (temp1.Length > 0)
		{
			foreach(Text t in temp1)
			{
				t.text = "Level " + easy;
			}
		}

		if (currentLevel > easy)
		{
			level1Object.GetComponent<Image>().color = Color.green;
			level1Image.sprite = won;
		}
		else if (currentLevel == easy)
		{
			level1Object.GetComponent<Image>().color = Color.white;
			level1Image.sprite = current;

		}
		else
		{
			level1Object.GetComponent<Image>().color = Color.black;
			level1Image.sprite = locked;
		}


		easy += 1;
		if (temp2.Length > 0)
		{
			foreach(Text t in temp2)
			{
				t.text = "Level " + easy;
			}
		}
		
		if (currentLevel > easy)
		{
			level2Object.GetComponent<Image>().color = Color.green;
			level2Image.sprite = won;
		}
		else if (currentLevel == easy)
		{
			level2Object.GetComponent<Image>().color = Color.white;
			level2Image.sprite = current;
		}
		else
		{
			level2Object.GetComponent<Image>().color = Color.black;
			level2Image.sprite = locked;
		}


		easy += 1;
		if (temp3.Length > 0)
		{
			foreach(Text t in temp3)
			{
				t.text = "Level " + easy;
			}
		}
		
		if (currentLevel > easy)
		{
			level3Object.GetComponent<Image>().color = Color.green;
			level3Image.sprite = won;
		}
		else if (currentLevel == easy)
		{
			level3Object.GetComponent<Image>().color = Color.white;
			level3Image.sprite = current;
		}
		else
		{
			level3Object.GetComponent<Image>().color = Color.black;
			level3Image.sprite = locked;
		}


		easy += 1;
		if (temp4.Length > 0)
		{
			foreach(Text t in temp4)
			{
				t.text = "Level " + easy;
			}
		}
		
		if (currentLevel > easy)
		{
			level4Object.GetComponent<Image>().color = Color.green;
			level4Image.sprite = won;
		}
		else if (currentLevel == easy)
		{
			level4Object.GetComponent<Image>().color = Color.white;
			level4Image.sprite = current;
		}
		else
		{
			level4Object.GetComponent<Image>().color = Color.black;
			level4Image.sprite = locked;
		}
	}

	public void ButtonSound()
	{
		if (GetComponent<AudioSource>().isActiveAndEnabled)
		{
			GetComponent<AudioSource>().PlayOneShot(buttonPress);
		}
	}

	/// <summary>
	/// Uses the same formula as ValueChanged, so slider 2 with increment 3 loads level 7. The level
	/// loads only if Control's currentLevel has reached it.
	/// </summary>
	public void LoadLevel(int increment)
	{
		lastLoadedLevel = (int)(slider.GetComponent<Slider>().value - 1) * 4 + increment;
		if (control.GetComponent<Control>().currentLevel >= lastLoadedLevel)
		{
			ButtonSound();
			levelSelect.SetActive(false);
			control.GetComponent<Control>().LoadLevel(lastLoadedLevel);
		}
	}

	/// <summary>
	/// Opens the page holding the last loaded level, or the saved CurrentLevel if none has been
	/// loaded. CurrentLevel 6 gives page (6 - 1) / 4 + 1 = 2.
	/// </summary>
	public void LevelSelect()
	{
		mainMenu.SetActive(false);
		levelSelect.SetActive(true);
		int sliderNum;
		if (lastLoadedLevel == -1)
		{
			sliderNum = (PlayerPrefs.GetInt("CurrentLevel") - 1) / 4 + 1;
		}
		else
		{
			sliderNum = (lastLoadedLevel - 1) / 4 + 1;
		}
		temp1 = level1Object.GetComponentsInChildren<Text>();
		temp2 = level2Object.GetComponentsInChildren<Text>();
		temp3 = level3Object.GetComponentsInChildren<Text>();
		temp4 = level4Object.GetComponentsInChildren<Text>();

		// Setting 10 first means the next assignment differs from the old value unless sliderNum
		// is also 10.
		slider.GetComponent<Slider>().value = 10;
		slider.GetComponent<Slider>().value = sliderNum;
		ValueChanged(sliderNum);
	}

	public void Back()
	{
		mainMenu.SetActive(true);
		levelSelect.SetActive(false);
	}

	public void BackFromSub()
	{
		settings.SetActive(false);
		credits.SetActive(false);
		levelSelect.SetActive(false);
		adsMenu.SetActive(false);
		help.SetActive(false);
		mainSub.SetActive(true);
	}

	public void ShowCredits()
	{
		mainSub.SetActive(false);
		credits.SetActive(true);
	}

	public void ShowHelp()
	{
		mainSub.SetActive(false);
		help.SetActive(true);
	}

	public void ShowSettings()
	{
		mainSub.SetActive(false);
		settings.SetActive(true);
	}

	public void ShowAdsMenu()
	{
		mainSub.SetActive(false);
		adsMenu.SetActive(true);
	}

	public void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Stores 10 for on and 1 for off, the codes Start reads back.
	/// </summary>
	public void MusicChange()
	{
		if (musicCheckbox.isOn)
		{
			musicBox.GetComponent<AudioSource>().enabled = true;
			musicBox.GetComponent<AudioSource>().Play();
			PlayerPrefs.SetInt("MusicOn", 10);
		}
		else
		{
			musicBox.GetComponent<AudioSource>().enabled = false;
			PlayerPrefs.SetInt("MusicOn", 1);
		}
	}

	/// <summary>
	/// Switches both Control's audio source and this object's audio source. The click is played
	/// only after the sound is turned on.
	/// </summary>
	public void SFXChange()
	{
		if (sfxCheckbox.isOn)
		{
			control.GetComponent<AudioSource>().enabled = true;
			GetComponent<AudioSource>().enabled = true;
			ButtonSound();
			PlayerPrefs.SetInt("SfxOn", 10);
		}
		else
		{
			control.GetComponent<AudioSource>().enabled = false;
			GetComponent<AudioSource>().enabled = false;
			PlayerPrefs.SetInt("SfxOn", 1);
		}
	}

	/// <summary>
	/// Labels show the scene index minus 1, so scene 2 reads "Level 1".
	/// </summary>
	void OnLevelWasLoaded()
	{
		GameObject[] levelNums = GameObject.FindGameObjectsWithTag("LevelNum");
		if (levelNums.Length > 0)
		{
			foreach(GameObject g in levelNums)
			{
				g.GetComponent<Text>().text = "Level " + (Application.loadedLevel - 1);
			}
		}
		System.GC.Collect();
	}

	/// <summary>
	/// Sets timeScale back to 1 and goes on to the next level.
	/// </summary>
	public void CloseAd()
	{
		Time.timeScale = 1f;
		GameObject control = GameObject.FindGameObjectWithTag("Control");
		control.GetComponent<Control>().NextLevel();

	}

	/// <summary>
	/// When unlockedAds is 1, the ads button is hidden and the settings button is moved to the
	/// centre.
	/// </summary>
	public void RefreshAds()
	{
		if (PlayerPrefs.GetInt("unlockedAds") == 1)
		{
			settings_button.transform.localPosition = new Vector3(0.0f, -94.0f, 0);
			adsMenu_button.SetActive(false);
		}
		else
		{
			settings_button.transform.localPosition = new Vector3(-200.0f, -94.0f, 0);
			adsMenu_button.SetActive(true);
		}
	}
}
