/*
 * Builds a uniform texture by recolouring a base texture's red, green and blue channels with three
 * chosen colours and laying the decal image bytes held in Data over it. It can then stamp digit
 * sprites from a number strip onto copies of that texture. When render textures are supported and
 * a compositor is set, the work runs on the GPU through instantiated compositor and number
 * materials; otherwise the same recolouring and blending run per pixel on the CPU.
 * CreateDecalTextures calls CreateTexture once per digit sequence and yields each result lazily,
 * and its digit placement assumes a 512 by 512 texture.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class UniformTexture : PngTexture {
    private const bool returnRenderTexture = true;
    public UniformBaseTexture BaseTexture;
    public NumberTexture NumberTexture;
    public Color BaseColourR;
    public Color BaseColourG;
    public Color BaseColourB;
    public Color NumberColourR;
    public Color NumberColourG;
    public Color NumberColourB;
    public int FrontNumber;
    public UniformCompositor Compositor;

    /// <summary>
    /// Clamps to 0-255, e.g. 300 becomes 255 and -5 becomes 0.
    /// </summary>
    private static byte sat(int value) {
        return (byte)Math.Max(0, Math.Min(255, value));
    }
    
    
    /// <summary>
    /// Treats each channel of c as a weight on the three target colours: result = (c.r*R + c.g*G +
    /// c.b*B) / 255, per channel. Example: with R = (255,0,0) and G = (0,0,255), pixel (128,128,0)
    /// becomes (128,0,128). Sums can reach three times 255, hence the clamp. Alpha is kept.
    /// </summary>
    private static Color32 map(Color32 c, Color32 r, Color32 g, Color32 b) {
        Color32 n;
        n.r = sat((c.r * r.r + c.g * g.r + c.b * b.r) / 255);
        n.g = sat((c.r * r.g + c.g * g.g + c.b * b.g) / 255);
        n.b = sat((c.r * r.b + c.g * g.b + c.b * b.b) / 255);
        n.a = c.a;
        return n;
    }

    /// <summary>
    /// Recolours the array in place with the base colours.
    /// </summary>
    public void MapBaseColour(Color32[] values) {
        Color32 r = BaseColourR, g = BaseColourG, b = BaseColourB;
        for (var i = 0; i < values.Length; i++) {
            var v = values[i];
            var nv = map(v, r, g, b);
            values[i] = nv;
        }
    }

    /// <summary>
    /// Copies length pixels from source into dest, recoloured with the number colours. Fully
    /// transparent source pixels become (0,255,0,0) first, so they are written as the G colour with
    /// zero alpha.
    /// </summary>
    public void MapNumberColour(Color32[] source, int sourceOffset, Color32[] dest, int destOffset, int length) {
        Color32 r = NumberColourR, g = NumberColourG, b = NumberColourB;
        for (var i = 0; i < length; i++) {
            var v = source[sourceOffset + i];
            if (v.a == 0) {
                v = new Color32(0, 255, 0, 0);
            }
            var nv = map(v, r, g, b);
            dest[destOffset + i] = nv;
        }
    }
    

    /// <summary>
    /// Moves a toward b by b's alpha and keeps a's alpha. Example: a.r = 0, b.r = 200, b.a = 128
    /// gives 200*128/255 = 100.
    /// </summary>
    private static Color32 blend(Color32 a, Color32 b) {
        Color32 c;
        c.r = (byte)(a.r + (b.r - a.r) * b.a / 255);
        c.g = (byte)(a.g + (b.g - a.g) * b.a / 255);
        c.b = (byte)(a.b + (b.b - a.b) * b.a / 255);
        c.a = a.a;
        return c;
    }

    private static T[] apply<T>(T[] array, Func<T, T> f) {
        for (var i = 0; i < array.Length; i++) {
            array[i] = f(array[i]);
        }
        return array;
    }

    /// <summary>
    /// The GPU path is taken only when the platform supports render textures and a compositor is
    /// assigned.
    /// </summary>
    private bool useRenderTexture {
        get {
            return SystemInfo.supportsRenderTextures && Compositor != null;
        }
    }

    public override Texture CreateTexture(bool mipmap = true, bool linear = false) {
        // Without decal bytes or a base texture there is nothing to build, so the caller gets
        // null.
        if (Data == null || BaseTexture == null) {
            return null;
        }
        var t = BaseTexture.CreateTexture(mipmap, linear);
        if (useRenderTexture) {
            // On this path the base texture is destroyed after use, and the RenderTexture is
            // returned in its place.
            var rt = new RenderTexture(t.width, t.height, 0, RenderTextureFormat.ARGB32) { useMipMap = true };
            try {
                RenderTexture.active = rt;
                var mat = (Material)Instantiate(Compositor.BaseMaterial);
                mat.SetColor("_RColour", BaseColourR);
                mat.SetColor("_GColour", BaseColourG);
                mat.SetColor("_BColour", BaseColourB);
                Graphics.Blit(t, mat);
                DestroyImmediate(mat);
                GL.PushMatrix();
                // Pixel coordinates with the origin at the top left, so the decal rectangle covers
                // the whole texture.
                GL.LoadPixelMatrix(0, t.width, t.height, 0);
                var decalMaterial = (Material)Instantiate(Compositor.DecalMaterial);
                var decalTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                // LoadImage resizes the 1x1 placeholder to the decal image's own size.
                decalTexture.LoadImage(Data);
                Graphics.DrawTexture(new Rect(0, 0, t.width, t.height), decalTexture, decalMaterial);
                DestroyImmediate(decalTexture);
                DestroyImmediate(decalMaterial);
                GL.PopMatrix();
                DestroyImmediate(t);
                t = rt;
            }
            finally {
                // Unbinds the render target even if drawing throws.
                RenderTexture.active = null;
            }
        }
        else {
            var tt = (Texture2D)t;
            var baseColourValues = tt.GetPixels32();
            MapBaseColour(baseColourValues);
            var decalTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            decalTexture.LoadImage(Data);
            var decalColourValues = decalTexture.GetPixels32();
            DestroyImmediate(decalTexture);
            decalTexture = null;
            // Both arrays are indexed together, so the decal must have the same pixel count as the
            // base texture.
            for (var i = 0; i < baseColourValues.Length; i++) {
                baseColourValues[i] = blend(baseColourValues[i], decalColourValues[i]);
            }
            tt.SetPixels32(baseColourValues);
            tt.Apply();
        }
        return t;
    }

    public Texture2D CreateDecalTexture(IEnumerable<int> digits, bool mipmap = true, bool linear = false) {
        // Builds one texture; SingleOrDefault returns it, or null if none is produced.
        return CreateDecalTextures(new[] { digits }, mipmap, linear).SingleOrDefault();
    }

    public IEnumerable<Texture2D> CreateDecalTextures(IEnumerable<IEnumerable<int>> digitsPerInstance, bool mipmap = true, bool linear = false) {
        // The number strip holds the digits side by side. DigitPositions gives each digit's x
        // offset and NumberSize its width.
        Texture numberTexture = NumberTexture.Texture;
        var numberWidth = numberTexture.width;
        var numberHeight = numberTexture.height;
        var digitWidth = NumberTexture.NumberSize;
        if (useRenderTexture) {
            var numberMaterial = (Material)Instantiate(NumberTexture.Material);
            numberMaterial.SetColor("_RColour", NumberColourR);
            numberMaterial.SetColor("_GColour", NumberColourG);
            numberMaterial.SetColor("_BColour", NumberColourB);
            try {
                foreach (var digits in digitsPerInstance) {
                    var rt = (RenderTexture)CreateTexture(mipmap, linear);
                    RenderTexture.active = rt;
                    GL.PushMatrix();
                    GL.LoadPixelMatrix(0, rt.width, rt.height, 0);
                    // Centres the run of digits on each number position. Example: two digits 20
                    // pixels wide give offsetX = -20, so the first digit starts at X-20 and the
                    // second at X.
                    var offsetX = -(digits.Count() * digitWidth) / 2;
                    var offsetY = -numberHeight / 2;
                    // Only the last decimal digit of each value is used to index DigitPositions.
                    foreach (var digit in digits.Select(d => d % 10)) {
                        foreach (var numberPosition in BaseTexture.NumberPositions) {
                            var x = numberPosition.X + offsetX;
                            var y = numberPosition.Y + offsetY;
                            // Skips any digit that would fall outside a 512-pixel square.
                            if (x > 0 && y > 0 && x + digitWidth < 512 && y + numberHeight < 512) {
                                // The target y is flipped against 512. The source rectangle picks
                                // the digit's column in normalized strip coordinates at full
                                // height.
                                Graphics.DrawTexture(
                                    new Rect(x, 512 - (y + numberHeight), digitWidth, numberHeight),
                                    numberTexture,
                                    new Rect((float)NumberTexture.DigitPositions[digit] / numberWidth, 0, (float)digitWidth / numberWidth, 1),
                                    0, 0, 0, 0, numberMaterial
                                );
                            }
                        }
                        offsetX += digitWidth;
                    }
                    GL.PopMatrix();
                    // Reads the finished render target back into a readable Texture2D while it is
                    // still active, then destroys the RenderTexture.
                    var copyTexture = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, mipmap, linear);
                    copyTexture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
                    copyTexture.Apply();
                    RenderTexture.active = null;
                    DestroyImmediate(rt);
                    // Textures are built only as the caller enumerates. The finally block, which
                    // destroys the shared number material, runs when enumeration ends or is
                    // disposed.
                    yield return copyTexture;
                }
            }
            finally {
                RenderTexture.active = null;
                DestroyImmediate(numberMaterial);
            }
        }
        else {
            // Reads the strip's pixels once and reuses them for every digit sequence.
            var numberColourValues = ((Texture2D)numberTexture).GetPixels32();
            foreach (var digits in digitsPerInstance) {
                var frontTexture = (Texture2D)CreateTexture(mipmap, linear);
                var frontColourValues = frontTexture.GetPixels32();
                var offsetX = -(digits.Count() * digitWidth) / 2;
                var offsetY = -numberHeight / 2;
                foreach (var digit in digits.Select(d => d % 10)) {
                    foreach (var numberPosition in BaseTexture.NumberPositions) {
                        var x = numberPosition.X + offsetX;
                        var y = numberPosition.Y + offsetY;
                        if (x > 0 && y > 0 && x + digitWidth < 512 && y + numberHeight < 512) {
                            for (var j = 0; j < numberHeight; j++) {
                                // Copies the digit cell one row at a time. Both arrays are
                                // row-major, e.g. a digit at offset 40 in a 400-wide strip reads
                                // row 2 from index 840 and writes it at (y+2)*512+x.
                                MapNumberColour(numberColourValues, NumberTexture.DigitPositions[digit] + j * numberWidth, frontColourValues, (y + j) * 512 + x, digitWidth);
                            }
                        }
                    }
                    offsetX += digitWidth;
                }
                // Changed pixels reach the texture only after SetPixels32 and Apply.
                frontTexture.SetPixels32(frontColourValues);
                frontTexture.Apply();
                yield return frontTexture;
            }
        }
    }
}
