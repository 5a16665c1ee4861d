/*
 * Moves a block sideways at 2 units per second once StartMotion runs, and reverses it when its
 * front meets a tagged obstacle in its row. Blocks touching side by side travel as a chain. Only
 * the front one for the current heading reacts to contact, and it also flips the LRBlocks trailing
 * behind it. Turns made through GoLeft or GoRight spread through ComplexBlockHandler to LRBlocks
 * stacked directly above and below. Neighbours are found with tile-sized overlap boxes on
 * blockLayer.
 */
using UnityEngine;

public class LRBlock : MonoBehaviour {

	public LayerMask blockLayer;
	private float speed;
	private int direction;
	
	/// <summary>
	/// leftmost holds only when no LRBlock sits in the tile ahead on the left, and rightmost is the
	/// same on the right; only such a front block reacts to contact.
	/// </summary>
	private bool leftmost;
	private bool rightmost;
	
	private bool goingLeft;
	private bool motionStarted;

	// Use this for initialization
	void Start () {
		GetComponent<SpriteRenderer>().color = Color.white;
		speed = 2f;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (motionStarted){
		
			if (goingLeft){
				transform.position = new Vector2(transform.position.x - speed * Time.deltaTime, transform.position.y);
			}
			
			else{
				transform.position = new Vector2(transform.position.x + speed * Time.deltaTime, transform.position.y);
			}
		}
	}
	
	/// <summary>
	/// InitGoLeft sets heading and front flag without spreading to stacked blocks, unlike GoLeft.
	/// </summary>
	public void StartMotion() {
		InitGoLeft();
		motionStarted = true;
	}
	
	public void OnTriggerStay2D(Collider2D other){
			
		if (goingLeft && leftmost){
			if (other.tag == "Flat" || other.tag == "TempTile" || other.tag == "LRBlock" || other.tag == "UDBlock" || other.tag == "Portal"){
				
				// The contact must lie ahead of centre and within 0.9 vertically, so obstacles
				// behind or in the next row do not reverse the block.
				if (other.transform.position.x < transform.position.x){
					
					if (Mathf.Abs(other.transform.position.y - transform.position.y) < 0.9f){
						//pushes
					
					Vector2 pos1 = new Vector2(
						transform.position.x + 0.6f, 
						transform.position.y - 0.4f);
	
					Vector2 pos2 = new Vector2(
						transform.position.x + 1.4f, 
						transform.position.y + 0.4f);
						
						// Walks right one tile at a time and turns each LRBlock found there. It
						// stops at an empty tile, at a tile holding no LRBlock, or at x 13.
						// Example: chain A B C moving left hits a wall at A; B and then C turn,
						// the tile past C is empty, and A turns last.
						while (pos1.x < 13 && Physics2D.OverlapArea(pos1, pos2, blockLayer)){
							bool shouldContinue = true;
							Collider2D[] colliders = Physics2D.OverlapAreaAll(pos1, pos2, blockLayer);
							for (int i = 0; i < colliders.Length; i++){
								if (colliders[i].tag == "LRBlock"){
									shouldContinue = false;
								}
							}
							if (shouldContinue){
								break;
							}
							
							for (int i = 0; i < colliders.Length; i++){
								if (colliders[i].tag == "LRBlock"){
									colliders[i].GetComponent<LRBlock>().GoRight();
								}
						}
							
							pos1.x ++;
							pos2.x ++;
						}
						
					// GoRight recomputes rightmost, so in the example A sees B on its right and
					// stops leading, while C leads.
					GoRight();}
				}
				// Returning stops the right-hand branch from running in the same call, where the
				// fresh rightward heading could turn the block straight back.
				return;
			}
		}
		
		
		if (!goingLeft && rightmost){
			if (other.tag == "Flat" || other.tag == "TempTile" || other.tag == "LRBlock" || other.tag == "UDBlock" || other.tag == "Portal"){
				
				if (other.transform.position.x > transform.position.x){
					if (Mathf.Abs(other.transform.position.y - transform.position.y) < 0.9f){
					//pushes
					
					Vector2 pos1 = new Vector2(
						transform.position.x - 0.6f, 
						transform.position.y - 0.4f);
	
					Vector2 pos2 = new Vector2(
						transform.position.x - 1.4f, 
						transform.position.y + 0.4f);
						
						// The mirror scan walks left down to x -13.
						while (pos1.x > -13 && Physics2D.OverlapArea(pos1, pos2, blockLayer)){
							bool shouldContinue = true;
							Collider2D[] colliders = Physics2D.OverlapAreaAll(pos1, pos2, blockLayer);
							for (int i = 0; i < colliders.Length; i++){
								if (colliders[i].tag == "LRBlock"){
									shouldContinue = false;
								}
							}
							if (shouldContinue){
								break;
							}
							
							for (int i = 0; i < colliders.Length; i++){
								if (colliders[i].tag == "LRBlock"){
									colliders[i].GetComponent<LRBlock>().GoLeft();
								}
						}
							
							pos1.x --;
							pos2.x --;
						}
						
						GoLeft();
					}
				}
			}
		}
	}
	
	public void InitGoLeft() {
		goingLeft = true;
		leftmost = true;
		rightmost = false;
		
		Vector2 pos1 = new Vector2(
			transform.position.x - 0.6f, 
			transform.position.y - 0.4f);

		Vector2 pos2 = new Vector2(
			transform.position.x - 1.4f, 
			transform.position.y + 0.4f);
			
		// The box spans x - 1.4 to x - 0.6 and y ± 0.4, the tile to the left. A non-LRBlock there
		// still leaves this block in front.
		if (Physics2D.OverlapArea(pos1, pos2, blockLayer) != null){
			if (Physics2D.OverlapArea(pos1, pos2, blockLayer).tag == "LRBlock"){
				leftmost = false;
			}
		}
	}
	
	public void GoLeft() {
		goingLeft = true;
		leftmost = true;
		rightmost = false;
		
		Vector2 pos1 = new Vector2(
			transform.position.x - 0.6f, 
			transform.position.y - 0.4f);

		Vector2 pos2 = new Vector2(
			transform.position.x - 1.4f, 
			transform.position.y + 0.4f);
			
		if (Physics2D.OverlapArea(pos1, pos2, blockLayer) != null){
			if (Physics2D.OverlapArea(pos1, pos2, blockLayer).tag == "LRBlock"){
				leftmost = false;
			}
		}
		// Sets the same flags again and spreads the heading up and down the column.
		ComplexBlockHandler(true,true,true);
	}
	
	public void GoRight() {
		goingLeft = false;
		leftmost = false;
		rightmost = true;
		
		Vector2 pos1 = new Vector2(
			transform.position.x + 0.6f, 
			transform.position.y - 0.4f);

		Vector2 pos2 = new Vector2(
			transform.position.x + 1.4f, 
			transform.position.y + 0.4f);
			
		if (Physics2D.OverlapArea(pos1, pos2, blockLayer) != null){
			if (Physics2D.OverlapArea(pos1, pos2, blockLayer).tag == "LRBlock"){
				rightmost = false;
			}
		}
		ComplexBlockHandler(false,true,true);
	}
	
	/// <summary>
	/// Turns this block, and spreads the new direction to LRBlocks directly above and below; each
	/// callee is told to look only further the same way, so the spread never comes back and loops.
	/// </summary>
	public void ComplexBlockHandler(bool goLeft, bool onlyUp, bool onlyDown){
		Vector2 pos1;
		Vector2 pos2;
		if (!goLeft){
			goingLeft = false;
			// A block turned by the spread leads unless an LRBlock sits ahead of it.
			pos1 = new Vector2(transform.position.x + 0.6f, transform.position.y - 0.4f);
			pos2 = new Vector2(transform.position.x + 1.4f, transform.position.y + 0.4f);
			leftmost = false;
			rightmost = Physics2D.OverlapArea(pos1, pos2, blockLayer) == null || Physics2D.OverlapArea(pos1, pos2, blockLayer).tag != "LRBlock";
			// The box x ± 0.4, y - 1.4 to - 0.6 covers the tile below. Example: for A over B over
			// C, a call on B with (false, true, true) reaches C as (false, false, true) and A as
			// (false, true, false).
			if (onlyDown){
				pos1 = new Vector2(
				transform.position.x + 0.4f, 
				transform.position.y - 1.4f);
	
				pos2 = new Vector2(
					transform.position.x - 0.4f, 
					transform.position.y - 0.6f);
			
				if (Physics2D.OverlapArea(pos1, pos2, blockLayer) != null){
					if (Physics2D.OverlapArea(pos1, pos2, blockLayer).tag == "LRBlock"){
						Physics2D.OverlapArea(pos1, pos2, blockLayer).GetComponent<LRBlock>().ComplexBlockHandler(false,false,true);
					}
				}
			}
			
			if (onlyUp){
				pos1 = new Vector2(
				transform.position.x + 0.4f, 
				transform.position.y + 1.4f);
	
				pos2 = new Vector2(
					transform.position.x - 0.4f, 
					transform.position.y + 0.6f);
			
				if (Physics2D.OverlapArea(pos1, pos2, blockLayer) != null){
					if (Physics2D.OverlapArea(pos1, pos2, blockLayer).tag == "LRBlock"){
						Physics2D.OverlapArea(pos1, pos2, blockLayer).GetComponent<LRBlock>().ComplexBlockHandler(false,true,false);
					}
				}
			}
		}
		
		else{
			goingLeft = true;
			pos1 = new Vector2(transform.position.x - 0.6f, transform.position.y - 0.4f);
			pos2 = new Vector2(transform.position.x - 1.4f, transform.position.y + 0.4f);
			leftmost = Physics2D.OverlapArea(pos1, pos2, blockLayer) == null || Physics2D.OverlapArea(pos1, pos2, blockLayer).tag != "LRBlock";
			rightmost = false;
			
			if (onlyDown){
				pos1 = new Vector2(
					transform.position.x + 0.4f, 
					transform.position.y - 1.4f);
	
				pos2 = new Vector2(
					transform.position.x - 0.4f, 
					transform.position.y - 0.6f);
			
				if (Physics2D.OverlapArea(pos1, pos2, blockLayer) != null){
					if (Physics2D.OverlapArea(pos1, pos2, blockLayer).tag == "LRBlock"){
						Physics2D.OverlapArea(pos1, pos2, blockLayer).GetComponent<LRBlock>().ComplexBlockHandler(true,false,true);
					}
				}
			}
			
			if (onlyUp){
				pos1 = new Vector2(
					transform.position.x + 0.4f, 
					transform.position.y + 1.4f);
	
				pos2 = new Vector2(
					transform.position.x - 0.4f, 
					transform.position.y + 0.6f);
			
				if (Physics2D.OverlapArea(pos1, pos2, blockLayer) != null){
					if (Physics2D.OverlapArea(pos1, pos2, blockLayer).tag == "LRBlock"){
						Physics2D.OverlapArea(pos1, pos2, blockLayer).GetComponent<LRBlock>().ComplexBlockHandler(true,true,false);
					}
				}
			}
		}
	}
}
