using UnityEngine;

public class TextureMask : MonoBehaviour
{
		public Texture2D source;

		public Texture2D mask;

		private void Start ()
		{
		}

		/// <summary>
		/// Without a mask, the source is re-wrapped using the current sprite's rect. With a mask,
		/// each pixel keeps the lower of the two alphas, and pixels outside the mask are copied
		/// unchanged. GetPixel needs both textures readable.
		/// </summary>
		private void GetTexture ()
		{
				SpriteRenderer component = base.GetComponent<SpriteRenderer> ();
				if (this.mask == null) {
						component.sprite = Sprite.Create (this.source, new Rect (component.sprite.rect.position, component.sprite.rect.size), new Vector2 (0.5f, 0.5f));
			return;
				}
				Texture2D texture2D = new Texture2D (this.source.width, this.source.height);
				int i = 0;
				while (i < texture2D.width) {
						for (int j = 0; j < texture2D.height; j++) {
								Color pixel = this.source.GetPixel (i, j);
								if (i < this.mask.width && j < this.mask.height) {
										float a = this.mask.GetPixel (i, j).a;
										if (pixel.a > a) {
												pixel = new Color (pixel.r, pixel.g, pixel.b, this.mask.GetPixel (i, j).a);
										}
								}
								texture2D.SetPixel (i, j, pixel);
						}
						i++;
				}
				texture2D.Apply ();
				component.sprite = Sprite.Create (texture2D, new Rect (component.sprite.rect.position, component.sprite.rect.size), new Vector2 (0.5f, 0.5f));
		}
}
