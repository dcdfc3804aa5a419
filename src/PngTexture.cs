using UnityEngine;

public class PngTexture : ScriptableObject
{
	[HideInInspector]
	public byte[] Data;

	/**
	 * Generates a texture from the stored PNG data
	 */
	public virtual Texture CreateTexture(bool mipmap=true, bool linear=false)
	{
		// The 1x1 size is a placeholder; LoadImage resizes the texture to the PNG's size.
		Texture2D texture = new Texture2D (1, 1, TextureFormat.ARGB32, mipmap, linear);
		texture.LoadImage (Data);
		return texture;
	}
}
