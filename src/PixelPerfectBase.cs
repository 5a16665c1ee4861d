using UnityEngine;

/// <summary>
/// World units per image pixel at scale 1: 100 pixels to a unit.
/// </summary>
public static class PixelPerfect {
    public static float unitsPerPixel = 0.01f;
}

/// <summary>
/// Scales an image by whole pixels, places it by its anchor and snaps it to the pixel grid,
/// shifted by offset.
/// </summary>
public abstract class PixelPerfectBase : MonoBehaviour {
    public int pixelScale = 1;
    public AnchorType anchor;
    protected int checkPixelScale;
    protected Vector3 offset;

    /// <summary>
    /// A sprite's size comes from the sprite, so only the whole-pixel scale is set here; signs keep
    /// a flipped axis flipped.
    /// </summary>
    public virtual void UpdateScale() {
        if(checkPixelScale != pixelScale) {
            transform.localScale = new Vector3(
                Mathf.Sign(transform.localScale.x) * pixelScale,
                Mathf.Sign(transform.localScale.y) * pixelScale,
                transform.localScale.z
            );
            checkPixelScale = pixelScale;
        }
    }

    public void LateUpdate() {
        UpdateScale();

        Vector3 position = transform.position;
        if(anchor != AnchorType.Parent) {
            // Anchors run upper-left to lower-right, three to a row: column -1, 0 or 1 from left
            // to right, row 1, 0 or -1 from top to bottom. The image's own matching corner or edge
            // midpoint goes on that point of the camera's view.
            int index = (int)anchor - 1;
            int column = index % 3 - 1;
            int row = 1 - index / 3;
            Camera camera = Camera.main;
            float halfHeight = camera.orthographicSize;
            float halfWidth = halfHeight * camera.aspect;
            float width = GetImageWidth() * pixelScale * PixelPerfect.unitsPerPixel;
            float height = GetImageHeight() * pixelScale * PixelPerfect.unitsPerPixel;
            position.x = camera.transform.position.x + column * (halfWidth - width / 2f);
            position.y = camera.transform.position.y + row * (halfHeight - height / 2f);
        }

        position.x = Mathf.Round((position.x - offset.x) / PixelPerfect.unitsPerPixel) * PixelPerfect.unitsPerPixel + offset.x;
        position.y = Mathf.Round((position.y - offset.y) / PixelPerfect.unitsPerPixel) * PixelPerfect.unitsPerPixel + offset.y;
        transform.position = position;
    }

    protected abstract float GetImageWidth();
    protected abstract float GetImageHeight();
}
