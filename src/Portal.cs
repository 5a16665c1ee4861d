/*
 * A portal of a given colour. While unfilled, it spawns an explosion of type 3 every 8 physics
 * steps. DestroyChain marks it filled and checks the four cells beside it for TempTiles of the
 * same colour, starting a chain that removes them. LateUpdate then switches to the filled sprite.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
	public GameObject explosion;
	public Sprite filledPicture;
	public int color;
	int timer;
	bool filled;

	public LayerMask blockLayer;

	void Start()
	{
		filled = false;
	}

	void LateUpdate()
	{
		if (filled && GetComponent<SpriteRenderer>().sprite != filledPicture)
		{
			GetComponent<SpriteRenderer>().sprite = filledPicture;
		}
	}

	void FixedUpdate()
	{
		timer++;
		if (!filled)
		{
			// timer counts FixedUpdate steps, so an explosion appears every eighth step until the
			// portal is filled.
			if(timer >= 8)
			{
				GameObject explo;
				explo = Instantiate(explosion, transform.position, Quaternion.identity) as GameObject;
				explo.GetComponent<Explosion>().explosionType = 3;
				timer = 0;
			}
		}
	}

	public bool GetFilled()
	{
		return filled;
	}

	public int GetColor()
	{
		return color;
	}

	public void DestroyChain()
	{
		filled = true;

		// Each box spans from 0.4 to 1.4 units out on one side and 0.4 units either side across,
		// which covers the adjacent cell only. The four calls test left, right, above and below,
		// with no diagonals.
		TestCollision(transform.position.x - 1.4f, transform.position.y  - 0.4f, transform.position.x  - 0.4f, transform.position.y + 0.4f);
		TestCollision(transform.position.x + 1.4f, transform.position.y  - 0.4f, transform.position.x  + 0.4f, transform.position.y + 0.4f);
		TestCollision(transform.position.x - 0.4f, transform.position.y  + 0.4f, transform.position.x  + 0.4f, transform.position.y + 1.4f);
		TestCollision(transform.position.x - 0.4f, transform.position.y  - 0.4f, transform.position.x  + 0.4f, transform.position.y - 1.4f);
	}

	void TestCollision(float x1, float y1, float x2, float y2)
	{
		Vector2 corner1, corner2;
		corner1 = new Vector2(x1, y1);
		corner2 = new Vector2(x2, y2);
		Collider2D[] objs = Physics2D.OverlapAreaAll(corner1, corner2, blockLayer);
		if (objs.Length > 0)
		{
			foreach(Collider2D obj in objs)
			{
				if (obj.gameObject.tag == "TempTile" && obj.gameObject != gameObject)
				{
					if (obj.gameObject.GetComponent<TempTile>().color == color)
					{
						// Marking a tile destroyed before recursing stops two tiles from clearing
						// each other over and over; a neighbour reached first through the chain
						// is taken again at step 0.
						if (!obj.gameObject.GetComponent<TempTile>().destroyed || obj.gameObject.GetComponent<TempTile>().pieceNumber > 0)
						{
							// Tiles touching the portal get step 0, so they disappear first.
							obj.gameObject.GetComponent<TempTile>().pieceNumber = 0;
							obj.gameObject.GetComponent<TempTile>().destroyed = true;
							obj.gameObject.GetComponent<TempTile>().DestroyChain();
						}
					}
				}
			}
		}
	}


}
