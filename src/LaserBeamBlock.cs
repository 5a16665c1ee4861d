/*
 * Holds the state and look of one laser beam segment. Setters record heading, end and angled flags
 * and change sprite, rotation, scale and sort order, and getters read the flags back. Reset reads
 * direction, so SetDirection must run before it.
 */
using UnityEngine;

public class LaserBeamBlock : MonoBehaviour {

	public Sprite spriteCollide;
	public Sprite sprite;
	public Sprite spriteAngled;
	public Sprite[] widened;
	
	private int direction; //1 is right, 2 is down, 3 is left, 4 is up 
	private bool finalPiece;
	private bool angled;
	private bool flipped;

	public void Reset () {
		GetComponent<SpriteRenderer>().sortingOrder = 0;
		
		GetComponent<SpriteRenderer>().sprite = sprite;
		// Direction 2 faces 270 degrees and 3 faces 180. Direction 4 and any other value,
		// including an unset 0, face 90.
		if (direction == 1){
		transform.localEulerAngles = new Vector3(0f,0f,0f);}
		
		else if (direction == 2){
		transform.localEulerAngles = new Vector3(0f,0f,270f);}
		
		else if (direction == 3){
		transform.localEulerAngles = new Vector3(0f,0f,180f);}
		
		else{
		transform.localEulerAngles = new Vector3(0f,0f,90f);}
	}
	
	public void SetDirection(int direction){
		this.direction = direction;
	}
	
	public void SetPieceNumber(int piece){
	}
	
	public void SetFinalPiece(bool final){
		finalPiece = final;
		if (finalPiece){
			GetComponent<SpriteRenderer>().sprite = spriteCollide;
			// Each flag adds one to sortingOrder, so an angled final piece draws at 2; only Reset
			// brings it back to 0, and Reset leaves the flags and scale as they were.
			GetComponent<SpriteRenderer>().sortingOrder++;
		}
	}
	
	public void SetAngled(bool isAngled, bool isFlipped){
		angled = isAngled;
		flipped = isFlipped;
		if (isAngled){
			
			if (isFlipped){
				transform.localScale = new Vector2(1f,-1f);
			}
			
			else{
				transform.localScale = new Vector2(1f,1f);
			}
			
			GetComponent<SpriteRenderer>().sprite = spriteAngled;
			GetComponent<SpriteRenderer>().sortingOrder++;
			
			// An object tagged Control must exist when an angled piece is set.
			GameObject controlObject = GameObject.FindGameObjectWithTag("Control");
			
			controlObject.GetComponent<Control>().PlaySound(6);
		}
	}
	
	public int GetDirection(){
		return direction;
	}
	
	public bool GetAngled(){
		return angled;
	}
	
	public bool GetFinalPiece(){
		return finalPiece;
	}
	
	public bool GetFlipped(){
		return flipped;
	}
}
