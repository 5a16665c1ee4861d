/*
 * Checks how a level scene comes up. Tiles appear in batches over the first frames. Only on the
 * frame after the last batch do Control, the laser and the ball report the game as started, and at
 * that point the left-right and up-down blocks begin to move. A second test checks the background
 * grid the level ends with.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelStartTests
{
	[Fact]
	public void TilesComeOnFiveAStepThenTheMovingPartsAndTheGameStart()
	{
		Play.Scene(1);
		// Set after Play.Scene, whose Scenes.Register has then already run; scene 2 plays this
		// layout as level 1.
		Scenes.layouts[1] = new[] { "#>.g.G#", "#L...U#", "###" };
		Engine.Load(2);
		Control control = Play.Find<Control>("Control");
		Assert.Equal(0, Play.ActiveTiles());
		Engine.Frame();
		// The counts go 0, 5, 10, then 12, with the last step adding only the two tiles left over.
		Assert.Equal(5, Play.ActiveTiles());
		Engine.Frame();
		Assert.Equal(10, Play.ActiveTiles());
		Engine.Frame();
		Assert.Equal(12, Play.ActiveTiles());
		Assert.False(control.gameStarted);
		Vector3 lr = GameObject.FindGameObjectWithTag("LRBlock").transform.position;
		Vector3 ud = GameObject.FindGameObjectWithTag("UDBlock").transform.position;

		Engine.Frame();

		Assert.True(control.gameStarted);
		Assert.True(Play.Find<LaserPointer>("Laser").gameStarted);
		// gameStarted is a private instance field on EnergyBall, so it is read by reflection.
		Assert.True((bool)typeof(EnergyBall).GetField("gameStarted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.GetValue(Play.Find<EnergyBall>("Ball")));
		// After the start, the left-right block has moved to a lower x and the up-down block to a
		// lower y.
		Assert.True(GameObject.FindGameObjectWithTag("LRBlock").transform.position.x < lr.x);
		Assert.True(GameObject.FindGameObjectWithTag("UDBlock").transform.position.y < ud.y);
	}

	[Fact]
	public void TheBackgroundGridEndsWithThirtyTwoTiles()
	{
		Play.Level("#>.g.G#");
		Engine.Frame(60);
		GameObject[] backgrounds = GameObject.FindGameObjectsWithTag("Background");
		Assert.Equal(32, backgrounds.Length);
		var cells = backgrounds.Select(b => (b.transform.position.x, b.transform.position.y)).OrderBy(c => c).ToArray();
		// Eight columns at x = -16, -12, …, 12 times four rows at y = 6, 2, -2, -6 give the 32
		// cells; both sides are sorted, so creation order does not matter.
		var expected = Enumerable.Range(0, 8).SelectMany(i => new[] { 6f, 2f, -2f, -6f }.Select(y => (-16f + 4 * i, y))).OrderBy(c => c).ToArray();
		Assert.Equal(expected, cells);
	}
}
