using System.Linq;
using UnityEngine;


/// <summary>
/// Both arrays are indexed by digit value 0 to 9. By default digit n starts at n * 100 and is 54
/// wide, so digit 3 spans pixels 300 to 353.
/// </summary>
public class NumberTexture : PngTexture {
	/// <summary>
	/// X position, in pixels, of the left edge of digit 'x' within the texture.
	/// </summary>
	public int[] DigitPositions = Enumerable.Range(0, 10).Select(x => x * 100).ToArray();

	/// <summary>
	/// Width, in pixels, of digit 'x' within the texture.
	/// </summary>
	public int[] DigitWidths    = Enumerable.Range(0, 10).Select(x => 54 ).ToArray();
	
	/// <summary>
	/// Width, in pixels, that there should be between the last pixel of a digit's bounding box
	/// and the first pixel of the next digit's bounding box.
	/// 
	/// This is not the same as DigitWidth - rather, it's DigitWidth + DigitSpacing.
	/// </summary>
	/// <value>The digit spacing.</value>
	public int DigitSpacing = 5;

	/// <summary>
	/// Material the GPU path draws the digits with.
	/// </summary>
	public Material Material;

	private Texture texture;

	/// <summary>
	/// The digit atlas, decoded from Data on first use and kept.
	/// </summary>
	public Texture Texture
	{
		get
		{
			if (texture == null)
			{
				texture = CreateTexture();
			}
			return texture;
		}
	}

	/// <summary>
	/// Width, in pixels, every digit is drawn with: that of digit 0.
	/// </summary>
	public int NumberSize
	{
		get { return DigitWidths[0]; }
	}
}
