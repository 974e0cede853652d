/*
 * Static texture helpers that blend a watermark onto a copy of a background, render a camera into
 * a new texture, and write a texture to disk as PNG.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class TextureCombiner : MonoBehaviour 
{
	public static Texture2D AddWatermark(Texture2D background, Texture2D watermark, int startX, int startY)
	{
		Texture2D t2d = new Texture2D (background.width, background.height, background.format, false);
		for (int i = 0; i < background.width; i++) 
		{
			for (int j = 0; j < background.height; j++ ) 
			{
				// Pixels inside the watermark's rectangle at startX, startY blend toward the
				// watermark by its alpha, and other pixels copy through. Watermark (1,1,1,0.5)
				// over background (1,0,0,1) gives (1,0.5,0.5,0.75).
				if (i >= startX && j >= startY && i < startX + watermark.width && j < startY + watermark.height) {
					Color backgroundPixelColor = background.GetPixel (i, j);
					Color watermarkPixelColor = watermark.GetPixel (i - startX, j - startY);
					Color finalColor = Color.Lerp (backgroundPixelColor, watermarkPixelColor, watermarkPixelColor.a);
					t2d.SetPixel (i, j, finalColor);
				} else {
					t2d.SetPixel (i, j, background.GetPixel (i, j));
				}
			}
		}
		t2d.Apply ();
		return t2d;
	}

	public static IEnumerator TakeSnapshot(Camera camera, int snapWidth, int snapHeight, Rect viewport, System.Action<Texture2D> SnapshotTaken)
	{
		yield return new WaitForEndOfFrame ();
		// Renders into a snapWidth by snapHeight target and copies the viewport rectangle into a
		// texture of the viewport's size. It then detaches and destroys the render target before
		// calling back.
		RenderTexture rt = new RenderTexture (snapWidth, snapHeight, 24);
		camera.targetTexture = rt;
		Texture2D screenShot = new Texture2D ((int)viewport.width, (int)viewport.height, TextureFormat.RGB24, false);
		camera.Render ();
		RenderTexture.active = rt;
		screenShot.ReadPixels (viewport, 0, 0);
		screenShot.Apply ();
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy (rt);
		if (SnapshotTaken != null) {
			SnapshotTaken (screenShot);
		}
	}

	public static void SaveScreenShoot(Texture2D texture, string name, string customPath = "")
	{
		if (string.IsNullOrEmpty (customPath)) {
			// Without a path it writes DiD_ScreenShot plus name plus .png under
			// persistentDataPath; FileMode.Create overwrites an existing file.
			customPath = Path.Combine (Application.persistentDataPath, "DiD_ScreenShot"+name+".png");				
		}
		using FileStream fs = new FileStream(customPath, FileMode.Create);
		byte[] bytes = texture.EncodeToPNG();
		BinaryWriter bw = new BinaryWriter(fs);
		bw.Write(bytes);
		fs.Close();
	}
}
