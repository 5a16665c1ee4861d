/*
 * Fades a splash sprite and its text in and out, then loads the MainMenu scene; a click jumps
 * straight to the load.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroHandler : MonoBehaviour {
	public GameObject companyText;
	private int timer;
	private Color alphaColor;
	public GameObject Chartboost;
	
	// Use this for initialization
	void Start () {
		
		DontDestroyOnLoad(Chartboost);
		Application.targetFrameRate = 60;
		
		alphaColor = GetComponent<SpriteRenderer>().color;
		alphaColor.a = 0.0f;
		GetComponent<SpriteRenderer>().color = alphaColor;
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			timer = 3000;
		}
	}
	
	void FixedUpdate () {
		timer += 2;
		// timer rises by 2 per fixed step: it fades in up to 50, holds until 130, fades out by 180
		// and loads once past 181.
		if (timer < 50){
			alphaColor.a = timer / 50f;
			GetComponent<SpriteRenderer>().color = alphaColor;
			// The text takes the sprite's full colour, not just its alpha.
			companyText.GetComponent<Text>().color = alphaColor;
		}
		
		else if (timer > 130 && timer < 181){
			alphaColor.a = 1f - ((timer - 130) / 50f);
			GetComponent<SpriteRenderer>().color = alphaColor;
			companyText.GetComponent<Text>().color = alphaColor;
		}
		
		else if (timer > 181){
			Application.LoadLevel("MainMenu");
		}
	}
}
