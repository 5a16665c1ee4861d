/*
 * Checks moving blocks: LR blocks slide sideways and UD blocks vertically at 0.04 units a frame,
 * turn at walls, move as one when side by side, keep to their own walls when a neighbour turns
 * them, and carry an emitter along. Column c lies at x = c - 10 and row r at y = 6 - r.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BlockTests
{
	[Fact]
	public void AnLRBlockSlidesLeftTurnsAtTheWallAndComesBack()
	{
		Play.Level("#...L...#");
		Transform block = GameObject.FindGameObjectWithTag("LRBlock").transform;
		float x = block.position.x;
		Engine.Frame(10);
		Play.Near(x - 0.4f, block.position.x, 0.001f);
		Engine.Frame(80);
		float turned = block.position.x;
		Engine.Frame(10);
		Play.Near(turned + 0.4f, block.position.x, 0.001f);
		Assert.Equal(6f, block.position.y);
	}

	[Fact]
	public void TwoLRBlocksSideBySideMoveAndTurnAsOne()
	{
		Play.Level("#..LL..#");
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("LRBlock");
		for (int frame = 0; frame < 200; frame++)
		{
			Engine.Frame();
			Play.Near(1f, blocks[1].transform.position.x - blocks[0].transform.position.x, 0.001f);
		}
	}

	[Fact]
	public void AnLRBlockTurnedByTheOneBelowItStillTurnsAtItsOwnWall()
	{
		Play.Level("#....L.#..", "#.#..L...#");
		// This is row 0's block, and its own wall two cells to the right sits at x = -3, so x must
		// stay below -3.5 through all 300 frames.
		Transform upper = Play.All<Transform>("LRBlock").First(block => block.position.y == 6);
		for (int frame = 0; frame < 300; frame++)
		{
			Engine.Frame();
			Assert.True(upper.position.x < -3.5f);
		}
	}

	[Fact]
	public void AUDBlockMovesDownTurnsAndComesBack()
	{
		Play.Level("#", ".", "U", ".", "#");
		Transform block = GameObject.FindGameObjectWithTag("UDBlock").transform;
		float y = block.position.y;
		Engine.Frame(10);
		Play.Near(y - 0.4f, block.position.y, 0.001f);
		Engine.Frame(30);
		float turned = block.position.y;
		Engine.Frame(10);
		Play.Near(turned + 0.4f, block.position.y, 0.001f);
	}

	[Fact]
	public void AUDBlockTurnedByTheOneBesideItStillTurnsAtItsOwnWall()
	{
		Play.Level(".#.", "...", "..#", ".UU", "...", ".#.", "...", "...", "..#");
		// This is the right block of the U pair, in column 2, and the wall above it in row 2 sits
		// at y = 4, so y must stay below 3.5.
		Transform right = Play.All<Transform>("UDBlock").First(block => block.position.x == -8);
		for (int frame = 0; frame < 300; frame++)
		{
			Engine.Frame();
			Assert.True(right.position.y < 3.5f);
		}
	}

	[Fact]
	public void AnEmitterGoesWithItsMovingBlock()
	{
		Play.Level("#..L>...#");
		Transform block = GameObject.FindGameObjectWithTag("LRBlock").transform;
		Transform emitter = GameObject.FindGameObjectWithTag("Laser").transform;
		Engine.Frame(20);
		Assert.True(block.position.x < -7f);
		Play.Near(block.position.x + 1, emitter.position.x, 0.001f);
	}
}
