/*
 * Resizes a texture in place by nearest-neighbour sampling. Each target pixel copies the source
 * pixel at its proportionally scaled coordinates, then the texture is resized, refilled and
 * applied.
 */
using UnityEngine;

/// <summary>
/// テクスチャの拡大縮小。
/// </summary>
public static class TextureScale
{
    /// <summary>
    /// 最近傍法でテクスチャを newWidth x newHeight に作り直す（同じテクスチャを書き換える）。
    /// </summary>
    public static void Point(Texture2D tex, int newWidth, int newHeight)
    {
        int width = tex.width;
        int height = tex.height;
        // The source pixels are read before Reinitialize, which drops the old pixel data.
        Color[] srcColorArr = tex.GetPixels();
        Color[] newColorArr = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            // Integer division rounds down. With height 4 and newHeight 3, rows 0, 1 and 2 read
            // source rows 0, 1 (4/3) and 2 (8/3), so srcY always stays below height.
            int srcY = y * height / newHeight;
            for (int x = 0; x < newWidth; x++)
            {
                int srcX = x * width / newWidth;
                newColorArr[y * newWidth + x] = srcColorArr[srcY * width + srcX];
            }
        }
        tex.Reinitialize(newWidth, newHeight);
        tex.SetPixels(newColorArr);
        // Apply uploads the new pixels to the GPU; without it, the texture would keep showing its
        // old content.
        tex.Apply();
    }
}
