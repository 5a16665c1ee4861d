/*
 * Checks the portal. An unfilled portal gives off sparkle effects on a fixed beat. A ball of its
 * own colour, once thawed and sent on, fills it: the ball is removed, the camera shakes and temp
 * tiles are cleared in steps. A ball of another colour leaves the portal unfilled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PortalTests
{
	/// <summary>
	/// Matches by exact position using Vector3.Equals, returning null when no object with that tag
	/// sits there.
	/// </summary>
	static GameObject TileAt(string tag, float x, float y)
	{
		return GameObject.FindGameObjectsWithTag(tag).FirstOrDefault(g => g.transform.position.Equals(new Vector3(x, y, 0)));
	}

	[Fact]
	public void AnUnfilledPortalSparklesEveryEightSteps()
	{
		Play.Level("#G#");
		// A set, so a sparkle that lives over several frames is counted once; 10 over 80 frames is
		// one every eight.
		HashSet<Explosion> sparkles = new HashSet<Explosion>();
		for (int frame = 0; frame < 80; frame++)
		{
			Engine.Frame();
			sparkles.UnionWith(Play.Untagged<Explosion>().Where(e => e.explosionType == 3));
		}
		Assert.Equal(10, sparkles.Count);
	}

	[Fact]
	public void AThawedBallIsDrawnIntoAPortalOfItsColourAndClearsTheTempTileChainOfThatColour()
	{
		Control control = Play.Level("#>....gG#", "#......xx", "#......y.");
		Portal portal = Play.Find<Portal>("Portal");
		EnergyBall ball = Play.Find<EnergyBall>("Ball");
		Transform camera = GameObject.FindGameObjectWithTag("MainCamera").transform;
		Vector3 rest = camera.position;
		Engine.Frame(20);
		Assert.Equal(new Vector3(-4, 6, 0), ball.transform.position);

		Input.Press("right");
		// Firing starts the ball moving; the loop waits, at most 20 steps, for its unfrozen sprite
		// before space sends it on.
		for (int i = 0; i < 20 && ball.GetComponent<SpriteRenderer>().sprite != ball.unfrozen; i++) Engine.Frame();
		Input.Press("space");
		for (int i = 0; i < 20 && !portal.GetFilled(); i++) Engine.Frame();
		Assert.True(portal.GetFilled());
		Assert.Contains(Scenes.Sound("fillHole"), control.GetComponent<AudioSource>().played);
		Engine.Frame();
		Assert.Null(GameObject.FindGameObjectWithTag("Ball"));
		Assert.Same(portal.filledPicture, portal.GetComponent<SpriteRenderer>().sprite);
		Assert.NotEqual(rest, camera.position);
		// One frame after filling, (-3, 5) is gone but (-2, 5) remains. Five frames later that one
		// is gone too, while (-3, 4) stays.
		Assert.Null(TileAt("TempTile", -3, 5));
		Assert.NotNull(TileAt("TempTile", -2, 5));
		Engine.Frame(5);
		Assert.Null(TileAt("TempTile", -2, 5));
		Assert.NotNull(TileAt("TempTile", -3, 4));
	}

	[Fact]
	public void ABallOfAnotherColourFillsNothing()
	{
		Play.Level("#>.b.G#");
		Portal portal = Play.Find<Portal>("Portal");
		Input.Press("right");
		Engine.Frame(100);
		Assert.False(portal.GetFilled());
	}
}
