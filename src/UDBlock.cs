/*
 * Moves a block vertically at a fixed speed once StartMotion runs, and reverses it when it meets a
 * blocking object. Only the leading block of a vertical stack (downmost or upmost) reacts to
 * contacts; when it turns, it walks the stack behind it and turns each UDBlock there. Every turn
 * through GoUp or GoDown also spreads sideways through ComplexBlockHandler to UDBlocks in the
 * adjacent columns. All neighbour tests are physics area probes about one unit away on blockLayer.
 */
using UnityEngine;

public class UDBlock : MonoBehaviour
{
	/// <summary>
	/// Layer mask used by every probe; neighbours outside it are invisible to both stacking and
	/// spreading.
	/// </summary>
	public LayerMask blockLayer;
	/// <summary>
	/// Speed in world units per second, set to 2 in Start.
	/// </summary>
	float speed;
	int direction;
	/// <summary>
	/// True while moving down with no UDBlock directly below, which marks this block as the leader
	/// that handles contacts.
	/// </summary>
	bool downmost;
	/// <summary>
	/// True while moving up with no UDBlock directly above; this is the upward counterpart of
	/// downmost.
	/// </summary>
	bool upmost;
	bool goingDown;
	/// <summary>
	/// Update moves nothing until StartMotion sets this.
	/// </summary>
	bool motionStarted;
	
	void Start ()
	{
		GetComponent<SpriteRenderer>().color = Color.white;
		speed = 2.0f;
	}
		
	void Update ()
	{
		if (motionStarted)
		{
			if (goingDown)
			{
				// The two-argument Vector3 constructor sets z to 0.
				transform.position = new Vector3 (transform.position.x, transform.position.y - speed*Time.deltaTime);
			}
			
			else
			{
				transform.position = new Vector3 (transform.position.x, transform.position.y + speed*Time.deltaTime);
			}
		}
	}
	
	public void StartMotion()
	{
		// Sets the direction and the downmost flag without spreading sideways, unlike GoDown.
		InitGoDown();
		motionStarted = true;
	}
	
	public void OnTriggerStay2D (Collider2D other)
	{
		if (goingDown && downmost)
		{
			// Only these tags stop a falling stack; any other tag falls through to the upward
			// check, which does nothing while goingDown is set.
			if (other.tag == "Flat" || other.tag == "TempTile" || other.tag == "LRBlock" || other.tag == "UDBlock" || other.tag == "Portal")
			{
				// A gap of less than 0.9 puts the other object in this column rather than in a
				// side column one unit away.
				if (Mathf.Abs(other.transform.position.x - transform.position.x) < 0.9f)
				{
					if (other.transform.position.y < transform.position.y)
					{
						// The probe box covers the cell one unit up, inset 0.4 on each side and
						// spanning 0.6 to 1.4, so it misses both this block and the cell two up.
						Vector2 point1 = new Vector2(transform.position.x - 0.4f, transform.position.y + 0.6f);
						Vector2 point2 = new Vector2(transform.position.x + 0.4f, transform.position.y + 1.4f);
						
						// Walks up the stack one cell at a time and turns each UDBlock it finds.
						// For example, with blocks at y 0, 1 and 2 and the bottom one landing on a
						// Flat, the probes at 1 and 2 turn those two blocks, and the probe at 3
						// finds nothing. The y < 10 limit bounds the walk.
						while (point1.y < 10 && Physics2D.OverlapArea(point1, point2, blockLayer))
						{
							bool breakout = true;
							Collider2D[] blocks = Physics2D.OverlapAreaAll(point1, point2, blockLayer);
							for (int i = 0; i < blocks.Length; i++)
							{
								if (blocks[i].tag == "UDBlock")
								{
									breakout = false;
								}
							}
							// Stops at the first cell with no UDBlock, so the stack ends at a gap
							// or at another kind of block.
							if (breakout)
							{
								break;
							}
							
							for (int i = 0; i < blocks.Length; i++)
							{
								if (blocks[i].tag == "UDBlock")
								{
									blocks[i].GetComponent<UDBlock>().GoUp();
								}
							}
							point1.y++;
							point2.y++;
						}
						// The leader turns last, after every block behind it.
						GoUp();
					}
				}
				// Returning after any matching tag keeps the upward check from reacting to this
				// same contact once GoUp has cleared goingDown.
				return;
			}
		}
			
		// Mirrors the downward case: a rising leader that meets a blocker above walks the stack
		// below it and turns each UDBlock down, bounded by y > -10.
		if (!goingDown && upmost)
		{
			if (other.tag == "Flat" || other.tag == "TempTile" || other.tag == "LRBlock" || other.tag == "UDBlock" || other.tag == "Portal")
			{
				if (Mathf.Abs(other.transform.position.x - transform.position.x) < 0.9f)
				{
					if (other.transform.position.y > transform.position.y)
					{
						Vector2 point1 = new Vector2(transform.position.x - 0.4f, transform.position.y - 0.6f);
						Vector2 point2 = new Vector2(transform.position.x + 0.4f, transform.position.y - 1.4f);
	
						while (point1.y > -10 && Physics2D.OverlapArea(point1, point2, blockLayer))
						{
							bool breakout = true;
							Collider2D[] blocks = Physics2D.OverlapAreaAll(point1, point2, blockLayer);
							for (int i = 0; i < blocks.Length; i++)
							{
								if (blocks[i].tag == "UDBlock")
								{
									breakout = false;
								}
							}
							if (breakout)
							{
								break;
							}
							for (int i = 0; i < blocks.Length; i++)
							{
								if (blocks[i].tag == "UDBlock")
								{
									blocks[i].GetComponent<UDBlock>().GoDown();
								}
							}
							point1.y--;
							point2.y--;
						}
						GoDown();
					}
				}
			}
		}
	}
	
	public void InitGoDown()
	{
		goingDown = true;
		downmost = true;
		upmost = false;
		
			Vector2 point1 = new Vector2(transform.position.x - 0.4f, transform.position.y - 0.6f);
			Vector2 point2 = new Vector2(transform.position.x + 0.4f, transform.position.y - 1.4f);
	
			// OverlapArea returns a single collider, so the lead flag is cleared only when that
			// collider is a UDBlock.
			if (Physics2D.OverlapArea(point1, point2, blockLayer) != null && Physics2D.OverlapArea(point1, point2, blockLayer).tag == "UDBlock")
			{
				downmost = false;
			}
	}
	
	
	public void GoDown()
	{
		goingDown = true;
		downmost = true;
		upmost = false;
		
			Vector2 point1 = new Vector2(transform.position.x - 0.4f, transform.position.y - 0.6f);
			Vector2 point2 = new Vector2(transform.position.x + 0.4f, transform.position.y - 1.4f);
	
			if (Physics2D.OverlapArea(point1, point2, blockLayer) != null && Physics2D.OverlapArea(point1, point2, blockLayer).tag == "UDBlock")
			{
				downmost = false;
			}
		
		// With both flags true, the new direction spreads to the left and to the right.
		ComplexBlockHandler(true, true, true);
	}
	
	public void GoUp()
	{
		goingDown = false;
		downmost = false;
		upmost = true;
		
			Vector2 point1 = new Vector2(transform.position.x - 0.4f, transform.position.y + 0.6f);
			Vector2 point2 = new Vector2(transform.position.x + 0.4f, transform.position.y + 1.4f);
	
			if (Physics2D.OverlapArea(point1, point2, blockLayer) != null && Physics2D.OverlapArea(point1, point2, blockLayer).tag == "UDBlock")
			{
				upmost = false;
			}
		
		ComplexBlockHandler(false, true, true);
	}
	
	/// <summary>
	/// Turns this block, and spreads the direction to horizontally adjacent UDBlocks. Each recursive
	/// call keeps only the side it moves away from, so the spread runs outward and never returns to
	/// its source.
	/// </summary>
	public void ComplexBlockHandler (bool goDown, bool onlyRight, bool onlyLeft)
	{
		Vector2 point1;
		Vector2 point2;
		if (!goDown)
		{
			goingDown = false;
			// A block turned by the spread leads unless a UDBlock sits ahead of it.
			point1 = new Vector2(transform.position.x - 0.4f, transform.position.y + 0.6f);
			point2 = new Vector2(transform.position.x + 0.4f, transform.position.y + 1.4f);
			downmost = false;
			upmost = Physics2D.OverlapArea(point1, point2, blockLayer) == null || Physics2D.OverlapArea(point1, point2, blockLayer).tag != "UDBlock";
			// The left probe is a 0.8-by-0.8 box centred one unit to the left, level with this
			// block.
			if (onlyLeft)
			{
				point1 = new Vector2(transform.position.x - 1.4f, transform.position.y + 0.4f);
				point2 = new Vector2(transform.position.x - 0.6f, transform.position.y - 0.4f);
				
				if (Physics2D.OverlapArea(point1, point2, blockLayer)!= null && Physics2D.OverlapArea(point1, point2, blockLayer).tag == "UDBlock")
				{
					// Passing only onlyLeft keeps the neighbour spreading further left and never
					// back toward this block.
					Physics2D.OverlapArea(point1, point2, blockLayer).GetComponent<UDBlock>().ComplexBlockHandler(false, false, true);
				}
			}
			
			if (onlyRight)
			{
				point1 = new Vector2(transform.position.x + 1.4f, transform.position.y + 0.4f);
				point2 = new Vector2(transform.position.x + 0.6f, transform.position.y - 0.4f);
				
				if (Physics2D.OverlapArea(point1, point2, blockLayer)!= null && Physics2D.OverlapArea(point1, point2, blockLayer).tag == "UDBlock")
				{
					Physics2D.OverlapArea(point1, point2, blockLayer).GetComponent<UDBlock>().ComplexBlockHandler(false, true, false);
				}
			}
		}
		
		else
		{
			goingDown = true;
			point1 = new Vector2(transform.position.x - 0.4f, transform.position.y - 0.6f);
			point2 = new Vector2(transform.position.x + 0.4f, transform.position.y - 1.4f);
			// The block leads downward when the cell below is empty or holds something other than
			// a UDBlock.
			downmost = Physics2D.OverlapArea(point1, point2, blockLayer) == null || Physics2D.OverlapArea(point1, point2, blockLayer).tag != "UDBlock";
			upmost = false;
			if (onlyLeft)
			{
				point1 = new Vector2(transform.position.x - 1.4f, transform.position.y + 0.4f);
				point2 = new Vector2(transform.position.x - 0.6f, transform.position.y - 0.4f);
				
				if (Physics2D.OverlapArea(point1, point2, blockLayer)!= null && Physics2D.OverlapArea(point1, point2, blockLayer).tag == "UDBlock")
				{
					Physics2D.OverlapArea(point1, point2, blockLayer).GetComponent<UDBlock>().ComplexBlockHandler(true, false, true);
				}
			}
			
			if (onlyRight)
			{
				point1 = new Vector2(transform.position.x + 1.4f, transform.position.y + 0.4f);
				point2 = new Vector2(transform.position.x + 0.6f, transform.position.y - 0.4f);
				
				if (Physics2D.OverlapArea(point1, point2, blockLayer)!= null && Physics2D.OverlapArea(point1, point2, blockLayer).tag == "UDBlock")
				{
					// Passing only onlyRight keeps the spread moving outward to the right.
					Physics2D.OverlapArea(point1, point2, blockLayer).GetComponent<UDBlock>().ComplexBlockHandler(true, true, false);
				}
			}
		}
	}
}
