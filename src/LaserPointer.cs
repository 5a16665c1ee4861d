/*
 * Draws a laser as a chain of pooled segment objects, one per grid cell, starting half a cell in
 * front of the pointer. It steps in the firing direction until a blocking tile, the play-area
 * bounds or the end of an angled-tile bounce stops it. Directions are coded 1 right, 2 down, 3
 * left, 4 up. StartFind must succeed before Update does anything: it ties the pointer to the block
 * behind it and sets gameStarted. From then on, Update keeps the pointer on that block and calls
 * FireLaser each frame. FireLaser grows the beam at its tail, rechecks existing segments and cuts
 * the beam back from the first segment that no longer matches the board.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaserPointer : MonoBehaviour
{
	public GameObject laserBeamTemplate;
	/// <summary>
	/// Active segments in beam order, so laserBeam[k - 1] holds piece k.
	/// </summary>
	List<GameObject> laserBeam = new List<GameObject>();
	/// <summary>
	/// Inactive segments waiting for reuse.
	/// </summary>
	List<GameObject> laserBeamPool = new List<GameObject>();

	/// <summary>
	/// Runs parallel to laserBeam: entry k - 1 holds the direction the beam leaves piece k in. It
	/// is -1 when piece k does not bounce.
	/// </summary>
	List<int> blockBounceDirection = new List<int>();
	GameObject personalBlock;
	/// <summary>
	/// spawnCounter is the piece number the next new segment will get, so it is laserBeam.Count + 1
	/// while the beam is growing. pieceCounter is the piece being visited in FireLaser.
	/// </summary>
	int spawnCounter = 1, pieceCounter = 1;

	/// <summary>
	/// The beam is drawn only while this equals direction. DestroyBeam(true) sets it to -1.
	/// </summary>
	public int directionFiring;
	public Sprite rightIdle, downIdle, leftIdle, upIdle;
	public Sprite rightFire, downFire, leftFire, upFire;

	Vector2 pos;

	public LayerMask blockLayer;

	/// <summary>
	/// Set from the idle sprite in LocateBlock.
	/// </summary>
	public int direction;

	bool isActive;

	float xDifference, yDifference;
	float durationFiring;
	float nextPieceTimer;
	/// <summary>
	/// Cycles 1 to 10 while firing and is 0 otherwise. FireLaser visits only the pieces whose
	/// number matches it modulo 10.
	/// </summary>
	int frameCounter;

	public bool gameStarted;

	Vector2 corner1, corner2;
	/// <summary>
	/// World position of the piece being visited.
	/// </summary>
	Vector2 spawnPointer;

	void Awake()
	{
		Vector3 offScreen = new Vector3(0, 0, 0);
		// The pool starts with 75 segments; CreateFromPool always takes laserBeamPool[0], and
		// makes one more when the pool is empty.
		for (int i = 0; i < 75; i++) 
		{
			GameObject g = (GameObject) Instantiate(laserBeamTemplate, offScreen, Quaternion.identity);
			
			g.SetActive(false);
			laserBeamPool.Add(g);
		}
	}

	void Start ()
	{
		frameCounter = 0;
		directionFiring = -1;
		durationFiring = 0;
	}

	/// <summary>
	/// Runs only after StartFind has found a block.
	/// </summary>
	void Update ()
	{
		if (gameStarted)
		{
			if (direction != directionFiring)
			{
				// A change of direction restarts the piece cycle.
				frameCounter = 0;
			}
			// Keeps the offset measured in StartFind, so the pointer moves with its block.
			transform.position = new Vector3(personalBlock.transform.position.x - xDifference, personalBlock.transform.position.y - yDifference);

			if (Time.time >= nextPieceTimer && direction == directionFiring)
			{
				durationFiring++;
				frameCounter++;
				if (frameCounter > 10)
				{
					frameCounter = 1;
				}
				// The timer steps by 1/200 s and is tested once per frame, so frameCounter
				// advances at most once per frame.
				nextPieceTimer += (1/200f);
			}
			else if (direction != directionFiring)
			{
				// When not firing, the timer follows the clock, so the first firing frame advances
				// frameCounter at once.
				nextPieceTimer = Time.time;
				durationFiring = 0;
			}
			FireLaser();
		}
	}

	/// <summary>
	/// Called once all tiles are enabled. It looks for a block one cell behind the pointer and
	/// retries every 0.1 s through Invoke until it finds one. It then stores the pointer's offset
	/// from that block and starts Update.
	/// </summary>
	public void StartFind()
	{
		LocateBlock();
		if (Physics2D.OverlapPoint(pos, blockLayer) != null)
		{
			personalBlock = Physics2D.OverlapPoint(pos, blockLayer).gameObject;
			xDifference = personalBlock.transform.position.x - transform.position.x;
			yDifference = personalBlock.transform.position.y - transform.position.y;
			gameStarted = true;
		}
		else
		{
			Invoke("StartFind", 0.1f);
		}
	}

	/// <summary>
	/// Reads the facing from the current sprite. If none of the idle sprites match, direction keeps
	/// its old value. pos is then set one cell opposite the facing; any value other than 1 to 3 is
	/// treated as up.
	/// </summary>
	void LocateBlock()
	{
		if (GetComponent<SpriteRenderer>().sprite == rightIdle)
		{
			direction = 1;
		}
		else if (GetComponent<SpriteRenderer>().sprite == downIdle)
		{
			direction = 2;
		}
		else if (GetComponent<SpriteRenderer>().sprite == leftIdle)
		{
			direction = 3;
		}
		else if (GetComponent<SpriteRenderer>().sprite == upIdle)
		{
			direction = 4;
		}

		if (direction == 1)
		{
			pos = new Vector2(transform.position.x - 1, transform.position.y);
		}
		else if (direction == 2)
		{
			pos = new Vector2(transform.position.x, transform.position.y + 1);
		}
		else if (direction == 3)
		{
			pos = new Vector2(transform.position.x + 1, transform.position.y);
		}
		else
		{
			pos = new Vector2(transform.position.x, transform.position.y - 1);
		}
	}

	/// <summary>
	/// Each call visits pieces frameCounter, frameCounter + 10, frameCounter + 20, and so on up to
	/// spawnCounter. Over ten cycles every piece is rechecked, and a new tail piece is added when
	/// the visit reaches spawnCounter.
	/// </summary>
	public void FireLaser()
	{
		if (direction != directionFiring)
		{
			DestroyBeam(false);
			return;
		}
		// Shows the firing sprite for the current direction.
		if (direction == 1)
		{
			GetComponent<SpriteRenderer>().sprite = rightFire;
		}
		else if (direction == 2)
		{
			GetComponent<SpriteRenderer>().sprite = downFire;
		}
		else if (direction == 3)
		{
			GetComponent<SpriteRenderer>().sprite = leftFire;
		}
		else
		{
			GetComponent<SpriteRenderer>().sprite = upFire;
		}

		bool angled = false;
		bool stop = false;
		int pieceDirection = -1, newPieceDirection = -1;
		// Number of visits this call. With spawnCounter 13 and frameCounter 3, ceil(11 / 10) is 2,
		// so pieces 3 and 13 are visited and piece 13 is created.
		int endCount = Mathf.CeilToInt((spawnCounter - frameCounter + 1) / 10f);
		int get = 0;

		pieceCounter = frameCounter;
		while (get < endCount && !stop)
		{
			angled = false;
			newPieceDirection = -1;
			pieceDirection = -1;
			stop = false;
			get++;

			bool flipped = false;

			int prevDirection;
			// Piece 1 starts from the pointer itself. Later pieces start from the piece before
			// them.
			if (pieceCounter == 1)
			{
				spawnPointer = transform.position;
				prevDirection = direction;
			}
			else
			{
				LaserBeamBlock prevScript = laserBeam[pieceCounter - 2].GetComponent<LaserBeamBlock>();
				spawnPointer = prevScript.transform.position;
				if (!prevScript.GetAngled())
				{
					prevDirection = prevScript.GetDirection();
				}
				else
				{
					// After a bounce the next piece follows the stored outgoing direction, not the
					// direction of the angled piece. The start point is shifted half a cell along
					// that direction and half a cell sideways, with the side chosen by the flipped
					// flag.
					prevDirection = blockBounceDirection[pieceCounter - 2];
					if (prevDirection == 1)
					{
						spawnPointer.x += 0.5f;
						if(!prevScript.GetFlipped())
						{
							spawnPointer.y -= 0.5f;
						}
						else
						{
							spawnPointer.y += 0.5f;
						}
					}
					else if (prevDirection == 2)
					{
						spawnPointer.y -= 0.5f;
						if(!prevScript.GetFlipped())
						{
							spawnPointer.x -= 0.5f;
						}
						else
						{
							spawnPointer.x += 0.5f;
						}
					}
					else if (prevDirection == 3)
					{
						if(!prevScript.GetFlipped())
						{
							spawnPointer.x -= 0.5f;
							spawnPointer.y += 0.5f;
						}
						else
						{
							spawnPointer.x -= 0.5f;
							spawnPointer.y -= 0.5f;
						}
					}
					else if (prevDirection == 4)
					{
						spawnPointer.y += 0.5f;
						if(!prevScript.GetFlipped())
						{
							spawnPointer.x += 0.5f;
						}
						else
						{
							spawnPointer.x -= 0.5f;
						}
					}
				}

			}

			float adder;
			// The first piece sits half a cell in front of the pointer and later pieces sit one
			// cell apart. A pointer at (2, 3) facing right puts piece 1 at (2.5, 3) and piece 2 at
			// (3.5, 3).
			if (pieceCounter == 1)
			{
				adder = 0.5f;
			}
			else
			{
				adder = 1.0f;
			}


			if (prevDirection == 1)
			{
				spawnPointer.x += adder;
			}
			else if (prevDirection == 2)
			{
				spawnPointer.y -= adder;
	
			}
			else if (prevDirection == 3)
			{
				spawnPointer.x -= adder;

			}
			else
			{
				spawnPointer.y += adder;
			
			}

			angled = false;
			stop = false;
			// Outside x from -13 to 13 or y from -10 to 10, the piece becomes the final piece.
			if (spawnPointer.x >= 13 || spawnPointer.x <= -13 || spawnPointer.y >= 10 || spawnPointer.y <= -10)
			{
				stop = true;
			}
			// A 0.8-unit box, smaller than a cell, so only the cell at spawnPointer is tested.
			corner1 = new Vector2(spawnPointer.x - 0.4f, spawnPointer.y - 0.4f);
			corner2 = new Vector2(spawnPointer.x + 0.4f, spawnPointer.y + 0.4f);

			Collider2D[] objs = Physics2D.OverlapAreaAll(corner1, corner2, blockLayer);
			int ballAngle = -1;
			if (objs.Length > 0)
			{
				foreach (Collider2D obj in objs)
				{
					// Any of these tags ends the beam at this piece.
					if (obj.gameObject.tag == "Flat" || obj.gameObject.tag == "TempTile" || obj.gameObject.tag == "LRBlock" || obj.gameObject.tag == "UDBlock" || obj.gameObject.tag == "Portal")
					{
						stop = true;
					}
					else if (obj.gameObject.tag == "Angled")
					{
						// The first Angled collider found clears stop, including a stop set by the
						// bounds test or by an earlier collider, and ends the scan.
						stop = false;
						angled = true;
						ballAngle = obj.gameObject.GetComponent<AngledTile>().GetAngle();
						break;
					}
				}

			}

			// The piece keeps its incoming direction; the bounce direction only affects the next
			// piece.
			pieceDirection = prevDirection;

			// Maps incoming direction and tile angle to the outgoing direction. For example,
			// moving right into angle 3 turns the beam down with flipped set. Pairs not listed
			// leave newPieceDirection at -1.
			if (angled)
			{
				if (pieceDirection == 1)
				{
					//This means moving right
					if (ballAngle == 3)
					{
						newPieceDirection = 2;
						flipped = true;
					}
					else if (ballAngle == 4)
					{
						newPieceDirection = 4;
						flipped = false;
					}
				}
				
				else if (pieceDirection == 2)
				{
					//This means moving downward
					if (ballAngle == 1)
					{
						newPieceDirection = 1;
						flipped = false;
					}
					else if (ballAngle == 4)
					{
						newPieceDirection = 3;
						flipped = true;
					}
				}
				
				else if (pieceDirection == 3)
				{
					//This means moving left
					if (ballAngle == 1)
					{
						newPieceDirection = 4;
						flipped = true;
					}
					else if (ballAngle == 2)
					{
						newPieceDirection = 2;
						flipped = false;
					}
				}
				
				else
				{
					//This means moving up						
					if (ballAngle == 2)
					{
						newPieceDirection = 1;
						flipped = true;
					}
					else if (ballAngle == 3)
					{
						newPieceDirection = 3;
						flipped = false;
					}
				}
			}
			int blockDirection = pieceDirection;
		
			// New tail piece. Nothing is added after a piece marked final, so the beam stops
			// growing there.
			if (pieceCounter == spawnCounter && laserBeam.Count < spawnCounter)
			{
				if (pieceCounter > 1)
				{
					if (laserBeam[pieceCounter - 2].GetComponent<LaserBeamBlock>().GetFinalPiece())
					{
						return;
					}
				}

				CreateFromPool(spawnPointer.x, spawnPointer.y, transform.position.z, pieceCounter, blockDirection, stop, angled, flipped);
				blockBounceDirection.Add(newPieceDirection);
				spawnCounter += 1;
			}
			else
			{
				// An existing piece is compared with what the board gives now. On any difference,
				// the piece and everything after it are returned to the pool, and spawnCounter
				// falls back to this piece so it is rebuilt on later calls.
				LaserBeamBlock tempScript = laserBeam[pieceCounter - 1].GetComponent<LaserBeamBlock>();
				if (angled != tempScript.GetAngled() || stop != tempScript.GetFinalPiece() || blockDirection != tempScript.GetDirection())
				{
					// Each pass removes the last element until the list is pieceCounter - 1 long.
					while (blockBounceDirection.Count > pieceCounter - 1)
					{
						blockBounceDirection.RemoveAt(blockBounceDirection.Count - 1);
					}
					while (laserBeam.Count > pieceCounter - 1)
					{
						BackToPool(laserBeam[laserBeam.Count - 1]);
					}
					spawnCounter = pieceCounter;
					return;
				}
			}

			// Moves the piece to where it should be now, which makes the beam follow a moving
			// pointer.
			laserBeam[pieceCounter - 1].transform.position = spawnPointer;
			// Jumps to the next piece in the same modulo-10 group.
			pieceCounter += 10;
		}
	}

	/// <summary>
	/// Returns every segment to the pool, shows the idle sprite and restarts growth at piece 1.
	/// With permanent false, directionFiring is kept, so the beam regrows once direction matches it
	/// again.
	/// </summary>
	public void DestroyBeam(bool permanent)
	{
		if (direction == 1)
		{
			GetComponent<SpriteRenderer>().sprite = rightIdle;
		}
		else if (direction == 2)
		{
			GetComponent<SpriteRenderer>().sprite = downIdle;
		}
		else if (direction == 3)
		{
			GetComponent<SpriteRenderer>().sprite = leftIdle;
		}
		else
		{
			GetComponent<SpriteRenderer>().sprite = upIdle;
		}
	
		spawnCounter = 1;
		if (laserBeam.Count > 0)
		{
			// Always returns index 0 until every segment is back in the pool.
			while (laserBeam.Count > 0)
			{
				BackToPool(laserBeam[0]);
			}
		}

		if (blockBounceDirection.Count > 0)
		{
			blockBounceDirection.Clear();
		}

		if (permanent)
		{
			directionFiring = -1;
		}
	}

	/// <summary>
	/// Takes the first pooled segment, creating one from the template if the pool is empty. It
	/// places the segment, configures its LaserBeamBlock and appends it to laserBeam.
	/// </summary>
	public GameObject CreateFromPool(float x, float y, float z, int pieceNumber, int blockDirection, bool finalPiece, bool angled, bool isFlipped)
	{
		if (laserBeamPool.Count == 0)
		{
			laserBeamPool.Add((GameObject) Instantiate(laserBeamTemplate, new Vector3(0, 0, 0), Quaternion.identity));
		}
		GameObject g = laserBeamPool[0];
		LaserBeamBlock tempScript = g.GetComponent<LaserBeamBlock>();
		
		g.SetActive(true);
		g.transform.position = new Vector3(x, y, z);
		tempScript.SetDirection(blockDirection);
		tempScript.SetPieceNumber(pieceNumber);
		tempScript.Reset();
		tempScript.SetAngled(angled, isFlipped);
		tempScript.SetFinalPiece(finalPiece);
		
		laserBeam.Add(g);
		laserBeamPool.Remove(g);
		
		return g;
	}

	/// <summary>
	/// Reconfigures an existing segment with the same calls and order used in CreateFromPool.
	/// </summary>
	public void UpdateBlock(GameObject g, int pieceNumber, int blockDirection, bool finalPiece, bool angled, bool isFlipped)
	{
		LaserBeamBlock tempScript = g.GetComponent<LaserBeamBlock>();

		tempScript.SetDirection(blockDirection);
		tempScript.SetPieceNumber(pieceNumber);
		tempScript.Reset();
		tempScript.SetAngled(angled, isFlipped);
		tempScript.SetFinalPiece(finalPiece);
	}

	/// <summary>
	/// Deactivates the segment and moves it from laserBeam back into the pool.
	/// </summary>
	public void BackToPool(GameObject g)
	{
		g.SetActive(false);
		laserBeamPool.Add(g);
		laserBeam.Remove(g);
	}
}
