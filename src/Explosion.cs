using UnityEngine;

/// <summary>
/// Short-lived particle: shard or sparkle picked by explosionType in Start, drifts at a fixed
/// velocity and destroys itself once its random life has passed.
/// </summary>
public class Explosion : MonoBehaviour
{

	public int explosionType; //1 is wall explosion, 2 is ball explosion, 3 is flag sparkle effect
	public int explosionColor; //1 is green, 2 is blue, 3 is orange
	private float destroyTime;
	private float xSpeed;
	private float ySpeed;
	private float xOrigin;
	private float yOrigin;
	private float rotateSpeed;
	private float life;
	public Sprite[] glassShards;
	public Sprite[] ballShardsGreen;
	public Sprite[] ballShardsOrange;
	public Sprite[] ballShardsBlue;
	public Sprite sparkle;

	
	// Use this for initialization
	void Start () {
		int i;
		if (explosionType == 1) //wall shard
		{
			// Range with ints excludes the max, so i is 0..2 and each shard array needs at least
			// three sprites.
			i = Random.Range(0,3);
			
			//Picks x-axis speed, from -4f to 4f
			xSpeed = -4f + Random.Range(0.0f,8.0f);
			
			//Picks y-axis speed, from -4f to 4f
			ySpeed = -4f + Random.Range(0.0f,8.0f);
			
			//Assign a texture from an array of textures in inspector
			GetComponent<SpriteRenderer>().sprite = glassShards[i];
			
			//Shards are tiny. Very tiny.
			transform.localScale = new Vector3(1.5f,1.5f,1f);
			
			//Allows random prefab orientation
			transform.Rotate(new Vector3(0f,0f,Random.Range(0,360)));
			
			//Picks amount of time shard will stay alive
			life = Random.Range (0.1f,0.3f);
		}
		
		if (explosionType == 2) //ball shard
		{
			i = Random.Range(0,3);
			
			//Picks x-axis speed, from -4f to 4f
			xSpeed = -4f + Random.Range(0.0f,8.0f);
			
			//Picks y-axis speed, from -4f to 4f
			ySpeed = -4f + Random.Range(0.0f,8.0f);
			
			//Assign a texture from an array of textures in inspector
			if (explosionColor == 1){
				// Only colors 1 to 3 set a sprite; any other value keeps the prefab's own sprite.
				GetComponent<SpriteRenderer>().sprite = ballShardsGreen[i];
			}
			if (explosionColor == 2){
				GetComponent<SpriteRenderer>().sprite = ballShardsBlue[i];
			}
			if (explosionColor == 3){
				GetComponent<SpriteRenderer>().sprite = ballShardsOrange[i];
			}
			
			//Shards are tiny. Very tiny.
			transform.localScale = new Vector3(1.5f,1.5f,1f);
			
			//Allows random prefab orientation
			transform.Rotate(new Vector3(0f,0f,Random.Range(0,360)));
			
			//Picks amount of time shard will stay alive
			life = Random.Range (0.1f,0.3f);
		}
		
	if (explosionType == 3) //flag sparkle effect
	{
		//Plays the Sparkle sprite
		GetComponent<SpriteRenderer>().sprite = sparkle;
			
		// Shrinks by 0.1 per physics step, so this 2 reaches zero after 20 steps and goes negative
		// after that if still alive.
		transform.localScale = new Vector3(2f,2f,1f);

		// Fades in for the first 0.1 s of its 0.4 s, then fades out.
		life = 0.4f;
		
		//Alpha set to 0
		Color imageColor = GetComponent<SpriteRenderer>().color;
		imageColor.a = 0.0f;
		GetComponent<SpriteRenderer>().color = imageColor;
	}
	
	// Lifetime is measured against Time.time rather than counted down, so life itself stays
	// unchanged.
	destroyTime = Time.time + life;
	}

	
	void FixedUpdate () {
		// The sparkle never sets a speed, so its xSpeed and ySpeed stay 0 and it holds its place.
		transform.position = new Vector3 (
			transform.position.x + xSpeed * Time.deltaTime,
			transform.position.y + ySpeed * Time.deltaTime,
			transform.position.z);
		
		if (explosionType == 3)
		{
			Color imageColor = GetComponent<SpriteRenderer>().color;
			
			//Fades in and out the sparkle effect
			if (destroyTime - Time.time > 0.3f){
				imageColor.a += 0.1f;}
			else
				imageColor.a -= 0.01f;
				
			GetComponent<SpriteRenderer>().color = imageColor;
		
			transform.localScale = new Vector3(transform.localScale.x - 0.1f,transform.localScale.y - 0.1f,transform.localScale.z - 0.1f);
		}
		
		if (Time.time > destroyTime)
		{
			Destroy(gameObject);
		}
	
	}
}
