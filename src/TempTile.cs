/*
 * A coloured tile that disappears as part of a chain reaching out from a portal. Each tile stores
 * its fewest steps from the portal in pieceNumber and passes step + 1 to same-coloured neighbours
 * in the four adjacent cells. Update destroys a marked tile pieceNumber / 10 seconds after its
 * last DestroyChain call and asks Control to play sound 5.
 */
using UnityEngine;

public class TempTile : MonoBehaviour
{	
	public int color;

	public LayerMask blockLayer;
	public bool destroyed;

	public float pieceNumber;
	float startTime;

	void Start()
	{
		startTime = 0.0f;
	}

	void Update()
	{
		// A tile reached at step 3 disappears 0.3 s after the chain reached it, so the removal
		// spreads outward from the portal.
		if (destroyed && Time.time > startTime + pieceNumber / 10.0f)
		{
			GameObject game = GameObject.FindGameObjectWithTag("Control");
			game.GetComponent<Control>().PlaySound(5);
			startTime += pieceNumber;
			Destroy(gameObject);
		}
	}

	public void DestroyChain()
	{
		// The delay counts from here, so a tile reached again through a shorter path restarts its
		// timer with the smaller step.
		startTime = Time.time;
		TestCollision(transform.position.x - 1.4f, transform.position.y  - 0.4f, transform.position.x  - 0.4f, transform.position.y + 0.4f);
		TestCollision(transform.position.x + 1.4f, transform.position.y  - 0.4f, transform.position.x  + 0.4f, transform.position.y + 0.4f);
		TestCollision(transform.position.x - 0.4f, transform.position.y  + 0.4f, transform.position.x  + 0.4f, transform.position.y + 1.4f);
		TestCollision(transform.position.x - 0.4f, transform.position.y  - 0.4f, transform.position.x  + 0.4f, transform.position.y - 1.4f);
	}
	
	/// <summary>
	/// Uses the same neighbour boxes as Portal.TestCollision.
	/// </summary>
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
				if (obj.gameObject.tag == "TempTile")
				{
					if (obj.gameObject.GetComponent<TempTile>().color == color)
					{
						// A tile already reached by a longer path is taken again, so each tile
						// keeps its fewest steps from the portal.
						if (!obj.gameObject.GetComponent<TempTile>().destroyed || pieceNumber + 1 < obj.gameObject.GetComponent<TempTile>().pieceNumber)
						{
							obj.gameObject.GetComponent<TempTile>().pieceNumber = pieceNumber + 1;
							obj.gameObject.GetComponent<TempTile>().destroyed = true;
							obj.gameObject.GetComponent<TempTile>().DestroyChain();
						}
					}
				}
			}
		}
	}
}
