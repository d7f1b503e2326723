/*
 * Builds a copy of source whose alpha is capped, pixel by pixel, at mask's alpha at the same
 * coordinates, and shows it as the sprite using the current sprite's rect and a centred pivot.
 * Pixels outside the mask's size keep their alpha; with no mask, the source is used as is.
 */
using UnityEngine;

public class TextureMask : MonoBehaviour
{
		public Texture2D source;

		public Texture2D mask;

		private void Start ()
		{
		}

		private void GetTexture ()
		{
				SpriteRenderer spriteRenderer = base.GetComponent<SpriteRenderer> ();
				if (this.mask == null) {
						spriteRenderer.sprite = Sprite.Create (this.source, new Rect (spriteRenderer.sprite.rect.position, spriteRenderer.sprite.rect.size), new Vector2 (0.5f, 0.5f));
			return;
				}
				Texture2D masked = new Texture2D (this.source.width, this.source.height);
				int i = 0;
				while (i < masked.width) {
						for (int j = 0; j < masked.height; j++) {
								Color pixel = this.source.GetPixel (i, j);
								if (i < this.mask.width && j < this.mask.height) {
										float maskAlpha = this.mask.GetPixel (i, j).a;
										// Only lowers alpha: a pixel at 0.8 under a mask of 0.3
										// becomes 0.3, while one at 0.2 stays 0.2.
										if (pixel.a > maskAlpha) {
												pixel = new Color (pixel.r, pixel.g, pixel.b, this.mask.GetPixel (i, j).a);
										}
								}
								masked.SetPixel (i, j, pixel);
						}
						i++;
				}
				// Apply uploads the SetPixel changes before the texture is used for the sprite.
				masked.Apply ();
				spriteRenderer.sprite = Sprite.Create (masked, new Rect (spriteRenderer.sprite.rect.position, spriteRenderer.sprite.rect.size), new Vector2 (0.5f, 0.5f));
		}
}
