/*
 * Checks touch firing on a phone. A quick touch fires along its larger axis, a tiny one fires -1,
 * a slow one fires -1, and keys are ignored.
 */
using UnityEngine;
using Xunit;

public class SwipeTests
{
	/// <summary>
	/// Loads a level, sets the platform to Android and begins a touch at (200, 200). The touch ends
	/// dx, dy away after the given number of frames, with one more frame to handle the end.
	/// </summary>
	static LaserPointer Swipe(float dx, float dy, int frames)
	{
		Play.Level("#>...");
		Application.platform = RuntimePlatform.Android;
		Input.SetTouches(new Touch(TouchPhase.Began, new Vector2(200, 200)));
		Engine.Frame(frames);
		Input.SetTouches(new Touch(TouchPhase.Ended, new Vector2(200 + dx, 200 + dy)));
		Engine.Frame();
		return Play.Find<LaserPointer>("Laser");
	}

	/// <summary>
	/// A larger |dx| gives 1 for positive and 3 for negative. A larger |dy| gives 2 for negative
	/// and 4 for positive. (3, 2) moves too little and gives -1.
	/// </summary>
	[Theory]
	[InlineData(60, -40, 1)]
	[InlineData(-60, 40, 3)]
	[InlineData(40, -60, 2)]
	[InlineData(-40, 60, 4)]
	[InlineData(3, 2, -1)]
	public void AQuickTouchFiresByItsMainAxisAndATapFiresMinusOne(float dx, float dy, int direction)
	{
		Assert.Equal(direction, Swipe(dx, dy, 1).directionFiring);
	}

	[Fact]
	public void ASlowSwipeFiresMinusOneAndKeysDoNothingOnAPhone()
	{
		LaserPointer laser = Swipe(200, 0, 1);
		Assert.Equal(1, laser.directionFiring);
		Input.Press("space");
		Engine.Frame();
		Assert.Equal(1, laser.directionFiring);
		// The same 200-pixel swipe held over 30 frames fires -1.
		Assert.Equal(-1, Swipe(200, 0, 30).directionFiring);
	}
}
