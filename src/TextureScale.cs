using UnityEngine;

/// <summary>
/// Scales a texture in place; CamControl uses it to size the shared picture.
/// </summary>
public class TextureScale {

	/// <summary>
	/// Each new pixel blends the four old pixels around its place, weighted by how near they are.
	/// </summary>
	public static void Bilinear (Texture2D tex, int newWidth, int newHeight) {
		Color[] texColors = tex.GetPixels();
		Color[] newColors = new Color[newWidth * newHeight];
		int w = tex.width;
		int h = tex.height;
		float ratioX = (float)w / newWidth;
		float ratioY = (float)h / newHeight;

		for (int y = 0; y < newHeight; y++) {
			float oldY = y * ratioY;
			int y0 = (int)oldY;
			int y1 = Mathf.Min(y0 + 1, h - 1);
			float yLerp = oldY - y0;

			for (int x = 0; x < newWidth; x++) {
				float oldX = x * ratioX;
				int x0 = (int)oldX;
				int x1 = Mathf.Min(x0 + 1, w - 1);
				float xLerp = oldX - x0;

				Color bottom = Color.Lerp(texColors[y0 * w + x0], texColors[y0 * w + x1], xLerp);
				Color top = Color.Lerp(texColors[y1 * w + x0], texColors[y1 * w + x1], xLerp);
				newColors[y * newWidth + x] = Color.Lerp(bottom, top, yLerp);
			}
		}

		tex.Resize(newWidth, newHeight);
		tex.SetPixels(newColors);
		tex.Apply();
	}
}
