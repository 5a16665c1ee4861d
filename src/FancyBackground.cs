/*
 * Animates a background sprite: it pops open from zero scale, then swings a quarter turn back and
 * forth every 2 s, flashes and pulses when a laser pass reaches it, and on defeat or victory stops
 * turning and flickers. FixedUpdate drives scale through growthStage. Rotation and flicker run as
 * self-rescheduling Invoke chains that share the timeKeeper deadline.
 */
using UnityEngine;

public class FancyBackground : MonoBehaviour {

	public Sprite normalImage;
	public Sprite victoryImage;
	private float xTrans;
	private float yTrans;
	float originalAlpha;
	float zTrans;
	float timeKeeper;
	int growthStage;
	// Use this for initialization
	void Start () {
		timeKeeper = Time.time;
		originalAlpha = GetComponent<SpriteRenderer>().color.a;
		zTrans = transform.localScale.z;
		
		transform.localScale = new Vector3(xTrans, yTrans, zTrans);
		
		Invoke("Turn", 0.05f);
		
		// Turn polls from 0.05 s on but does not rotate until this 2 s deadline passes.
		timeKeeper += 2f;
	}
	
	void FixedUpdate () {
		
		transform.localScale = new Vector3(xTrans, yTrans, zTrans);
		
		// Each step adds 0.4 to both axes until x passes 2. Then x is clamped to 2 while y keeps
		// its grown value, e.g. 2.4.
		if (growthStage == 0){
			xTrans += 0.4f;
			yTrans += 0.4f;
			
			if (xTrans > 2f){
				xTrans = 2f;
				growthStage = 1;
			}
		}
		
		else if (growthStage == 1){
			// From x = 2, the first step gives 1.6, below 2.4, so both axes snap to 2.4 and stage
			// -1 freezes the scale. From a pulse near 3, it goes 2.6 and then snaps.
			xTrans -= 0.4f;
			yTrans += 0.4f;
			
			if (xTrans < 2.4f){
				xTrans = 2.4f;
				yTrans = 2.4f;
				growthStage = -1;
			}
		}
		
		if (growthStage == 3){
		if (xTrans < 3f){
			xTrans += 0.2f;
			yTrans += 0.2f;}
		else{
			growthStage = 1;
		}}
	}
	
	/// <summary>
	/// Adds 10 degrees every 0.05 s until z reaches 90, then snaps back to identity, moves the
	/// deadline 2 s on and hands off to Turn2.
	/// </summary>
	void Turn(){
		
		if (timeKeeper < Time.time){
			
		if (transform.localRotation.eulerAngles.z < 90){
		
		transform.Rotate(new Vector3(0f,0f,10f));
		Invoke("Turn", 0.05f);
		}
		else{
			transform.localRotation = Quaternion.identity;
			timeKeeper += 2f;
			Invoke("Turn2", 0.05f);
			}}
		else{
		Invoke("Turn", 0.05f);}
		
	}
	
	void Turn2(){
			
		if (timeKeeper < Time.time){
			
		if (transform.localRotation.eulerAngles.z > 270 || transform.localRotation.eulerAngles.z == 0){
		
		transform.Rotate(new Vector3(0f,0f,-10f));
		Invoke("Turn2", 0.05f);
		}
		else{
			transform.localRotation = Quaternion.identity;
			timeKeeper += 2f;
			Invoke("Turn", 0.05f);
			}}
		else{
		Invoke("Turn2", 0.05f);}
		
	}
	
	/// <summary>
	/// The flash delay grows with distance from the side the pass starts on: for direction 1, x = 0
	/// waits (0 + 13) / 100 = 0.13 s.
	/// </summary>
	public void LaserOn(int direction){
		if (direction == 1){
			float i = (transform.position.x + 13) / 100;
			Invoke ("On", i); 
		}
		
		else if (direction == 2){
			float i = Mathf.Abs((transform.position.y - 6) / 50);
			Invoke ("On", i); 
		}
		
		else if (direction == 3){
			float i =  Mathf.Abs((transform.position.x - 13) / 100); 
			Invoke ("On", i); 
		}
		
		else if (direction == 4){
			float i = (transform.position.y + 6) / 50; 
			Invoke ("On", i); 
		}
	}
	
	void On(){
		Color imageColor = GetComponent<SpriteRenderer>().color;
		imageColor.a = 1f;
		GetComponent<SpriteRenderer>().color = imageColor;
		
		Invoke ("Off", 0.1f);
		
		growthStage = 3;
	}
	
	void Off(){
		Color imageColor = GetComponent<SpriteRenderer>().color;
		imageColor.a = originalAlpha;
		GetComponent<SpriteRenderer>().color = imageColor;
		
		growthStage = 1;
	}
	
	/// <summary>
	/// Polls every 0.05 s without end. Each time the shared deadline has passed, it moves it 0.33 s
	/// on and picks full alpha with 40% chance, otherwise the stored alpha.
	/// </summary>
	public void Blink(){
		if (timeKeeper < Time.time){timeKeeper += 0.33f;
			if (Random.value < 0.4f){
				Color imageColor = GetComponent<SpriteRenderer>().color;
				imageColor.a = 1f;
				GetComponent<SpriteRenderer>().color = imageColor;
				Invoke("Blink", 0.05f);
			}
			else{
				Color imageColor = GetComponent<SpriteRenderer>().color;
				imageColor.a = originalAlpha;
				GetComponent<SpriteRenderer>().color = imageColor;
				Invoke("Blink", 0.05f);
			}
		}
		else{
			Invoke("Blink", 0.05f);
		}
	}
	
	public void DefeatGlow(){
		transform.Rotate(new Vector3(0f,0f,90f - transform.localRotation.eulerAngles.z));
		GetComponent<SpriteRenderer>().color = Color.red;
		Blink();
		
		CancelInvoke("Turn");
		CancelInvoke("Turn2");
	}
	
	public void VictoryGlow(){
		transform.Rotate(new Vector3(0f,0f,90f - transform.localRotation.eulerAngles.z));
		
		GetComponent<SpriteRenderer>().sprite = victoryImage;
		Blink();
		
		CancelInvoke("Turn");
		CancelInvoke("Turn2");
	}
}
