/*
 * Checks laser beams that grow a segment a frame, end at walls, bend at angled tiles, stop on
 * space, sound and flash on a new direction, and regrow after a moving block cuts them. Beam sorts
 * the untagged LaserBeamBlock pieces by distance from the first Laser-tagged emitter, and Xs keeps
 * their x, so most checks compare whole beams as lists of positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LaserTests
{
	/// <summary>The beam's active segments, nearest the emitter first.</summary>
	static LaserBeamBlock[] Beam()
	{
		Vector3 emitter = GameObject.FindGameObjectWithTag("Laser").transform.position;
		// Distance is taken from the first emitter found only, so with two emitters the order
		// mixes both beams and only a count means anything.
		return Play.Untagged<LaserBeamBlock>().OrderBy(b => Vector2.Distance(b.transform.position, emitter)).ToArray();
	}

	static float[] Xs() { return Beam().Select(b => b.transform.position.x).ToArray(); }

	[Fact]
	public void TheBeamGrowsASegmentAFrameAndEndsAtTheWallsFace()
	{
		Play.Level("#>....#");
		LaserPointer laser = Play.Find<LaserPointer>("Laser");
		Input.Press("right");
		Engine.Frame();
		Assert.Same(laser.rightFire, laser.GetComponent<SpriteRenderer>().sprite);
		// The emitter in column 1 sits at x = -9, so its first segment lies half a cell to the
		// right, at -8.5, and twelve frames reach -4.5, the face of the wall at x = -4.
		Assert.Equal(new[] { -8.5f }, Xs());
		Engine.Frame();
		Assert.Equal(new[] { -8.5f, -7.5f }, Xs());
		Engine.Frame(10);
		Assert.Equal(new[] { -8.5f, -7.5f, -6.5f, -5.5f, -4.5f }, Xs());
		LaserBeamBlock last = Beam().Last();
		Assert.True(last.GetFinalPiece());
		Assert.Same(last.spriteCollide, last.GetComponent<SpriteRenderer>().sprite);
		Assert.False(Beam().First().GetFinalPiece());
	}

	[Theory]
	[InlineData('3', 3.5f, 2)]
	[InlineData('4', 6.5f, 4)]
	public void AnAngledTileTurnsTheBeamIntoItsColumn(char angle, float firstY, int direction)
	{
		// The tile sits in column 5, at x = -5, in row 1 at y = 5. The fourth segment bends, and
		// the fifth leaves it 1.5 below the row for '3' or 1.5 above it for '4'.
		Play.Level("..........", "#>..." + angle + "....", "..........");
		Input.Press("right");
		Engine.Frame(5);
		LaserBeamBlock[] beam = Beam();
		Assert.True(beam[3].GetAngled());
		Assert.Equal(direction, beam[4].GetDirection());
		Assert.Equal(new Vector3(-5, firstY, 0), beam[4].transform.position);
	}

	[Fact]
	public void SpaceStopsEveryBeamAndBringsBackTheIdleSprite()
	{
		Play.Level("#>.......", "#>.......");
		Input.Press("right");
		Engine.Frame(8);
		// Two emitters growing one segment a frame for eight frames give 16.
		Assert.Equal(16, Beam().Length);
		Input.Press("space");
		Engine.Frame();
		Assert.Empty(Beam());
		foreach (LaserPointer laser in Play.All<LaserPointer>("Laser")) Assert.Same(laser.rightIdle, laser.GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void ANewDirectionThatAnEmitterFacesPlaysTheFireSoundAndFlashesTheBackgrounds()
	{
		Control control = Play.Level("#>...");
		Engine.Frame(40);
		AudioSource source = control.GetComponent<AudioSource>();
		Input.Press("left");
		Engine.Frame();
		Assert.Empty(source.played);
		Input.Press("right");
		GameObject[] backgrounds = GameObject.FindGameObjectsWithTag("Background");
		float[] brightest = new float[backgrounds.Length];
		for (int frame = 0; frame < 20; frame++)
		{
			Engine.Frame();
			for (int i = 0; i < backgrounds.Length; i++) brightest[i] = System.Math.Max(brightest[i], backgrounds[i].GetComponent<SpriteRenderer>().color.a);
		}
		Assert.Equal(new[] { Scenes.Sound("laserFire") }, source.played);
		Assert.All(brightest, a => Assert.Equal(1f, a));
		Input.Press("right");
		Engine.Frame();
		Assert.Single(source.played);
	}

	[Fact]
	public void AMovingBlockCutsTheBeamAndItGrowsBackWhenTheBlockHasPassed()
	{
		Play.Level("#######", "#..U..#", "#.....#", "#>....#", "#.....#", "#.....#", "#######");
		Transform block = GameObject.FindGameObjectWithTag("UDBlock").transform;
		float[] full = { -8.5f, -7.5f, -6.5f, -5.5f, -4.5f };
		Input.Press("right");
		Engine.Frame(12);
		Assert.Equal(full, Xs());
		bool cut = false;
		for (int frame = 12; frame < 72; frame++)
		{
			Engine.Frame();
			cut |= Xs().Length < full.Length;
			// While the block, in column 3 at x = -7, is within 0.9 of the beam's row at y = 3,
			// every remaining segment must lie at or left of -7.5, short of the block.
			if (cut && Mathf.Abs(block.position.y - 3) < 0.9f) Assert.All(Xs(), x => Assert.True(x <= -7.5f));
		}
		Assert.True(cut);
		Engine.Frame(40);
		Assert.Equal(full, Xs());
	}

	[Fact]
	public void ABeamCutBeforeABendBendsTheSameWayWhenItGrowsBack()
	{
		Play.Level("########", "#..U...#", "#......#", "#>...3.#", "#......#", "#......#", "########");
		Input.Press("right");
		Engine.Frame(12);
		Vector3[] full = Beam().Select(b => b.transform.position).ToArray();
		Assert.Equal(new Vector3(-5, 0.5f, 0), full.Last());
		Engine.Frame(60);
		Assert.True(Beam().Length < full.Length);
		Engine.Frame(40);
		Assert.Equal(full, Beam().Select(b => b.transform.position));
	}
}
