/*
 * Follows an energy ball along a single row: thawed and carried by a beam, bursting on a wall, a
 * block, a temp tile or the board's end, then the locked pause and reload after a burst. Shards
 * picks the untagged Explosion pieces of one explosionType, and each burst counted here leaves
 * nine.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BallTests
{
	static Explosion[] Shards(int type)
	{
		return Play.Untagged<Explosion>().Where(e => e.explosionType == type).ToArray();
	}

	[Fact]
	public void ABallInABeamThawsAndIsPushedAlongItsLine()
	{
		Play.Level("#>.o..................");
		EnergyBall ball = Play.Find<EnergyBall>("Ball");
		// Set 0.2 above the row's y of 6, so the last checks show the beam pulls it back onto its
		// line while moving it 1.5 in 25 frames, which is 0.06 a frame.
		ball.transform.position = new Vector3(-7, 6.2f, 0);
		Input.Press("right");
		Engine.Frame(3);
		Assert.Same(ball.unfrozen, ball.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(9, Shards(1).Length);
		Engine.Frame(30);
		float x = ball.transform.position.x;
		Engine.Frame(25);
		Play.Near(1.5f, ball.transform.position.x - x, 0.05f);
		Play.Near(6f, ball.transform.position.y);
	}

	[Fact]
	public void ABallThatMeetsAWallBurstsAndTheLevelLoadsAgain()
	{
		Control control = Play.Level("#>.o.#");
		Transform camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
		Vector3 rest = camera.position;
		Input.Press("right");
		for (int i = 0; i < 60 && GameObject.FindGameObjectWithTag("Ball") != null; i++) Engine.Frame();

		Assert.Null(GameObject.FindGameObjectWithTag("Ball"));
		Engine.Frame();
		Assert.Equal(9, Shards(2).Count(s => s.explosionColor == 3));
		Assert.NotEqual(rest, camera.position);
		Assert.Contains(Scenes.Sound("loss"), control.GetComponent<AudioSource>().played);
		Assert.All(GameObject.FindGameObjectsWithTag("Background"), b => Assert.Equal(Color.red, b.GetComponent<SpriteRenderer>().color));
		Assert.True(control.gameLocked);
		LaserPointer laser = Play.Find<LaserPointer>("Laser");
		Assert.Equal(-1, laser.directionFiring);
		Input.Press("right");
		Engine.Frame(10);
		Assert.Equal(-1, laser.directionFiring);

		// After these 53 frames the old Control remains, and the next frame loads scene 2 with a
		// fresh Control.
		Engine.Frame(53);
		Assert.Same(control, Play.Find<Control>("Control"));
		Engine.Frame();
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotSame(control, Play.Find<Control>("Control"));
	}

	[Theory]
	[InlineData("#>.o.L")]
	[InlineData("#>.o.x")]
	[InlineData("#>.o..........................")]
	public void ABallBurstsOnABlockOrATempTileOrPastTheBoard(string row)
	{
		Control control = Play.Level(row);
		Input.Press("right");
		for (int i = 0; i < 500 && !control.gameLocked; i++) Engine.Frame();
		Assert.True(control.gameLocked);
		Engine.Frame();
		Assert.Null(GameObject.FindGameObjectWithTag("Ball"));
	}
}
