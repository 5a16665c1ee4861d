/*
 * Keeps a textured quad or a sprite aligned to the pixel grid, building on PixelPerfectBase. When
 * the texture or sprite changes, LateUpdate sets a half-pixel offset for each odd dimension and
 * then lets the base class run. The quad also resizes itself so one texel spans pixelScale screen
 * pixels. The image size overrides report pixel dimensions to the base.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PixelPerfectQuad : PixelPerfectBase {
    UnityEngine.Texture checkTexture;

    public void LateUpdate() {
        if(checkTexture != GetComponent<Renderer>().sharedMaterial.mainTexture) {
            // A 33-pixel width gives an x offset of unitsPerPixel × 0.5. A 32-pixel width gives 0.
            offset = new Vector3(
                GetComponent<Renderer>().sharedMaterial.mainTexture.width % 2 == 0 ? 0f : PixelPerfect.unitsPerPixel * 0.5f,
                GetComponent<Renderer>().sharedMaterial.mainTexture.height % 2 == 0 ? 0f : PixelPerfect.unitsPerPixel * 0.5f,
                0f
            );
            // Called before checkTexture is updated, so UpdateScale's texture-change test is true
            // and the rescale runs.
            UpdateScale();
            checkTexture = GetComponent<Renderer>().sharedMaterial.mainTexture;
        }

        base.LateUpdate();
    }

	public override void UpdateScale() {
        if(checkPixelScale != pixelScale || checkTexture != GetComponent<Renderer>().sharedMaterial.mainTexture) {
            Transform parent = transform.parent;
            // Unparenting makes the new scale absolute, and reparenting keeps that world size.
            transform.parent = null;
            // Sign keeps any flip. For example, pixelScale 2 and a 16-wide texture give a width of
            // 32 × unitsPerPixel.
            transform.localScale = new Vector3(
                Mathf.Sign(transform.localScale.x) * pixelScale * PixelPerfect.unitsPerPixel * GetComponent<Renderer>().sharedMaterial.mainTexture.width,
                Mathf.Sign(transform.localScale.y) * pixelScale * PixelPerfect.unitsPerPixel * GetComponent<Renderer>().sharedMaterial.mainTexture.height,
                transform.localScale.z
            );
            transform.parent = parent;
            checkPixelScale = pixelScale;
        }
	}

    protected override float GetImageWidth() {
        return GetComponent<Renderer>().sharedMaterial.mainTexture.width;
    }
    protected override float GetImageHeight() {
        return GetComponent<Renderer>().sharedMaterial.mainTexture.height;
    }
}

public class PixelPerfectSprite : PixelPerfectBase {
    SpriteRenderer spriteRenderer_;
    SpriteRenderer spriteRenderer {
        get {
            // Looks up the SpriteRenderer once, then reuses it.
            return spriteRenderer_ != null ? spriteRenderer_ : spriteRenderer_ = GetComponent<SpriteRenderer>();
        }
    }
    Sprite checkSprite;

    public void LateUpdate() {
        if(checkSprite != spriteRenderer.sprite) {
            // The half-pixel offset applies only when the sprite's bounds are centred on the
            // transform. Otherwise the offset is cleared.
            if((spriteRenderer.bounds.center - transform.position).magnitude == 0f) {
                offset = new Vector3(
                    (int)spriteRenderer.sprite.rect.width % 2 == 0 ? 0f : PixelPerfect.unitsPerPixel * 0.5f,
                    (int)spriteRenderer.sprite.rect.height % 2 == 0 ? 0f : PixelPerfect.unitsPerPixel * 0.5f,
                    0f
                );
            }
            else {
                offset = Vector3.zero;
            }
            checkSprite = spriteRenderer.sprite;
        }

        base.LateUpdate();
    }

    protected override float GetImageWidth() {
        return spriteRenderer.sprite.rect.width;
    }
    protected override float GetImageHeight() {
        return spriteRenderer.sprite.rect.height;
    }
}
