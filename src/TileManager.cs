/*
 * Staggers level start-up. Awake deactivates every AutoTileSetSprite child and queues it, and
 * FixedUpdate re-enables five per step. On the first step with the queue empty, it runs once: it
 * starts the motion blocks, laser pointers and energy balls by tag, then calls Control.StartGame.
 * With 23 tiles, five steps enable them and the sixth starts the game.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileManager : MonoBehaviour
{
	AutoTileSetSprite[] allObjects;
	public bool allEnabled;

	List<AutoTileSetSprite> disabledList = new List<AutoTileSetSprite>();

	void Awake()
	{
		allObjects = GetComponentsInChildren<AutoTileSetSprite>();

		foreach(AutoTileSetSprite t in allObjects)
		{
			disabledList.Add(t);
			t.gameObject.SetActive(false);
		}

	}

	void Start()
	{
	
	}

	void FixedUpdate()
	{
		if (disabledList.Count > 0)
		{
			for (int i = 0; i < 5; i++)
			{
				// The last batch may hold fewer than five.
				if (disabledList.Count > 0)
				{
					disabledList[0].gameObject.SetActive(true);

					disabledList.Remove(disabledList[0]);
				}
			}
			return;
		}

		// allEnabled makes the start-up calls run only once.
		if (!allEnabled)
		{
			allEnabled = true;
			if (allObjects.Length > 0)
			{
				foreach(AutoTileSetSprite t in allObjects)
				{
					if (t.gameObject.tag == "LRBlock")
					{
						t.gameObject.GetComponent<LRBlock>().StartMotion();
					}
					else if (t.gameObject.tag == "UDBlock")
					{
						t.gameObject.GetComponent<UDBlock>().StartMotion();
					}
					else if (t.gameObject.tag == "Laser")
					{
						t.gameObject.GetComponent<LaserPointer>().StartFind();
					}
					else if (t.gameObject.tag == "Ball")
					{
						t.gameObject.GetComponent<EnergyBall>().StartWorking();
					}

				}
			}
			GameObject.FindGameObjectWithTag("Control").GetComponent<Control>().StartGame();
		}
	}
}
