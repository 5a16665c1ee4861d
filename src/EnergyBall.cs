/*
 * Makes a ball that stays idle until StartWorking caches the scene's portals and sets gameStarted.
 * Each physics step, FixedUpdate finds laser blocks overlapping the ball, unfreezes it on first
 * contact, adds push to hForce or vForce and eases it onto the beam's line, then damps both
 * forces. Update clamps those forces, moves the ball, destroys it outside the play bounds and
 * draws it toward a nearby matching portal. Triggers end the ball: tagged tiles destroy it with
 * defeat effects, while a matching unfilled portal captures it.
 */
using UnityEngine;

public class EnergyBall : MonoBehaviour {
	public Sprite unfrozen;
	bool isFrozen;
	public GameObject explosionShards;
	public int color;
	bool gameStarted = false;
	public LayerMask laserLayer;
	float hForce;
	float vForce;
	GameObject[] portals;


	// Use this for initialization
	void Start () {
		isFrozen = true;
		// Collider is set to a 0.70 square, smaller than the 0.8 laser-probe box used in
		// FixedUpdate.
		GetComponent<BoxCollider2D> ().size = new Vector2 (0.70f, 0.70f);
	}
	
	// Update is called once per frame
	void Update () {
		if(gameStarted) {
			Vector2 pos = transform.position;
			// Leaving x in (-13, 12) or y in (-8, 8) counts as a loss.
			if(pos.x > 12.0f || pos.x < -13.0f || pos.y < -8.0f || pos.y > 8.0f) {
				DestroySelf();
			}

			// Speed is capped at 6 units per second on each axis.
			if(hForce < -6.0f) {
				hForce = -6.0f;
			}
			if(hForce > 6.0f) {
				hForce = 6.0f;
			}
			if(vForce < -6.0f) {
				vForce = -6.0f;
			}
			if(vForce > 6.0f) {
				vForce = 6.0f;
			}

			transform.position = new Vector3(pos.x + hForce *Time.deltaTime,pos.y + vForce*Time.deltaTime);

            // portals is only assigned in StartWorking, which the gameStarted guard guarantees has
            // run.
            if(portals.Length > 0) {
                foreach(GameObject portal in portals) {
                    float dist = Vector2.Distance(transform.position,portal.transform.position);
                    if(!isFrozen && dist < 1.5f && portal.GetComponent<Portal>().color == color && !portal.GetComponent<Portal>().GetFilled()) {
                        // Within 1.5 units of an unfilled portal of the same colour, the ball is
                        // moved from its pre-move position toward it at 5 units per second. This
                        // replaces the force-based move made earlier in the frame.
                        transform.position = Vector2.MoveTowards(pos,new Vector2(portal.transform.position.x,portal.transform.position.y),5.0f*Time.deltaTime);
                    }
                }
            }
		}
	}

	void FixedUpdate() {
		if(gameStarted) {
			// The ball probes a 0.8 by 0.8 box around itself for beams in laserLayer.
			Vector2 min = new Vector2(transform.position.x - 0.4f,transform.position.y - 0.4f);
			Vector2 max = new Vector2(transform.position.x + 0.4f,transform.position.y + 0.4f);
			int hInput = 0;
			int vInput = 0;
			Collider2D[] hit = Physics2D.OverlapAreaAll(min,max,laserLayer);
			if(hit.Length > 0) {
				// laserPosV holds the position of a horizontal beam (directions 1 and 3), used to
				// align y. laserPosH holds a vertical beam (directions 2 and 4), used to align x.
				// With several overlapping beams, the last one seen wins.
				Vector2 laserPosV = new Vector2();
				Vector2 laserPosH = new Vector2();
				foreach(Collider2D col in hit) {
					int dir = col.GetComponent<LaserBeamBlock>().GetDirection();
					if(dir == 1) {
						hInput = 1;
						laserPosV = col.gameObject.transform.position;
					}
					else if(dir == 2) {
						vInput = -1;
						laserPosH = col.gameObject.transform.position;
					}
					else if(dir == 3) {
						hInput = -1;
						laserPosV = col.gameObject.transform.position;
					}
					else if(dir == 4) {
						vInput = 1;
						laserPosH = col.gameObject.transform.position;
					}
				}
				if(isFrozen) {
					Unfreeze();
				}
				// Each active direction adds 50 units per second of push and slides the ball 1
				// unit per second toward the beam's centre line.
				if(hInput == 1) {
					hForce += 50.0f*Time.deltaTime;
					transform.position = Vector2.MoveTowards(transform.position,new Vector2(transform.position.x,laserPosV.y),1.0f*Time.deltaTime);
				}
				if(vInput == -1) {
					vForce -= 50.0f*Time.deltaTime;
					transform.position = Vector2.MoveTowards(transform.position,new Vector2(laserPosH.x,transform.position.y),1.0f*Time.deltaTime);
				}
				if(hInput == -1) {
					hForce -= 50.0f*Time.deltaTime;
					transform.position = Vector2.MoveTowards(transform.position,new Vector2(transform.position.x,laserPosV.y),1.0f*Time.deltaTime);
				}
				if(vInput == 1) {
					vForce += 50.0f*Time.deltaTime;
					transform.position = Vector2.MoveTowards(transform.position,new Vector2(laserPosH.x,transform.position.y),1.0f*Time.deltaTime);
				}
			}
			// With a 0.02 s step, a constant push adds 1 per step, so h settles where h = (h + 1)
			// × 0.75, giving h = 3.
			hForce *= 0.75f;
			vForce *= 0.75f;
		}
	}

	/// <summary>
	/// Must be called before the ball reacts to anything. Portals are looked up once, so portals
	/// created later are ignored.
	/// </summary>
	public void StartWorking() {
		portals = GameObject.FindGameObjectsWithTag("Portal");
		gameStarted = true;
	}

	public void OnTriggerEnter2D(Collider2D other) {
		if(other.tag == "Flat" 
			|| other.tag == "Angled" 
			|| other.tag == "LRBlock" 
			|| other.tag == "UDBlock"
			|| other.tag == "LRBlock"
			|| other.tag == "TempTile") {
				DestroySelf();
		}
		// Capture happens only for an unfilled portal of the ball's colour. Any other portal
		// contact is not handled here.
		if(other.tag == "Portal" && !other.GetComponent<Portal>().GetFilled() && other.GetComponent<Portal>().GetColor() == color) {
			other.GetComponent<Portal>().DestroyChain();
			GameObject control = GameObject.FindGameObjectWithTag("Control");
			control.GetComponent<Control>().StartShake(0.1f);
			control.GetComponent<Control>().PlaySound(1);
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Guarded by isFrozen, so the sprite swap and the 9 type-1 shards happen once per ball.
	/// </summary>
	void Unfreeze() {
		GetComponent<SpriteRenderer>().sprite = unfrozen;
		isFrozen = false;
		for (int i = 0; i < 9; i++) {
			GameObject newObj = (GameObject)Instantiate(explosionShards,transform.position,Quaternion.identity);
			newObj.GetComponent<Explosion>().explosionType = 1;
		}

	}

	void DestroySelf() {
		GameObject control = GameObject.FindGameObjectWithTag("Control");
        // Shake and sound are skipped while the game is locked, but the defeat flash and shards
        // always happen.
        if(!control.GetComponent<Control>().gameLocked) {
            control.GetComponent<Control>().StartShake(0.5f);
            control.GetComponent<Control>().PlaySound(4);
        }
		control.GetComponent<Control>().DefeatFlash();
		for (int i = 0; i < 9; i++) {
			GameObject newObj = (GameObject)Instantiate(explosionShards,transform.position,Quaternion.identity);
			newObj.GetComponent<Explosion>().explosionType = 2;
			newObj.GetComponent<Explosion>().explosionColor = color;
		}
		Destroy(this.gameObject);

	}


}
