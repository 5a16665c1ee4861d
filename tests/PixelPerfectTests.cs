/*
 * Builds a one-scene world with an orthographic view 10 high and 16 wide, a textured quad and an
 * anchored sprite. It checks that PixelPerfectQuad sizes the quad and snaps it to the pixel grid.
 * It also checks that PixelPerfectSprite pins the sprite to the view's upper-left corner.
 */
using UnityEngine;
using Xunit;

public class PixelPerfectTests
{
	/// <summary>
	/// Assigned inside the scene builder when the scene loads, then read by the tests.
	/// </summary>
	static GameObject quad, sprite;

	static void Build()
	{
		Engine.Reset();
		Engine.AddScene("Pixels", () =>
		{
			GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
			Camera view = camera.AddComponent<Camera>();
			view.orthographicSize = 5;
			view.aspect = 1.6f;

			quad = new GameObject("Quad");
			quad.transform.position = new Vector3(0.1234f, 0.5678f, 0);
			quad.AddComponent<Renderer>().sharedMaterial = new Material { mainTexture = new Texture(33, 16) };
			quad.AddComponent<PixelPerfectQuad>().pixelScale = 2;

			sprite = new GameObject("Sprite");
			sprite.AddComponent<SpriteRenderer>().sprite = new Sprite("icon", 16, 15);
			sprite.AddComponent<PixelPerfectSprite>().anchor = AnchorType.CameraUpperLeft;
		});
		Engine.Load(0);
	}

	[Fact]
	public void AQuadScalesByWholePixelsAndSnapsHalfAPixelOffOnItsOddAxis()
	{
		Build();
		Engine.Frame();
		// A 33 × 16 texture at pixelScale 2 gives texels × 2 / 100 = 0.66 by 0.32. x = 0.1234
		// lands on 0.125, a 0.01 step plus 0.005 on the odd 33 axis; y = 0.5678 lands on 0.57.
		Play.Near(0.66f, quad.transform.localScale.x);
		Play.Near(0.32f, quad.transform.localScale.y);
		Play.Near(0.125f, quad.transform.position.x);
		Play.Near(0.57f, quad.transform.position.y);
	}

	[Fact]
	public void ASpriteAnchoredUpperLeftPutsItsCornerOnTheViewsCornerAndStaysThere()
	{
		Build();
		Engine.Frame();
		Vector3 placed = sprite.transform.position;
		// Half-width is 5 × 1.6 = 8 and half-height is 5. The sprite's centre sits half its 16 ×
		// 15 pixels (0.08 and 0.075) in from the corner (-8, 5).
		Play.Near(-8f, placed.x - 0.08f);
		Play.Near(5f, placed.y + 0.075f);
		// A second LateUpdate leaves the position unchanged.
		sprite.GetComponent<PixelPerfectSprite>().LateUpdate();
		Assert.Equal(placed, sprite.transform.position);
	}
}
