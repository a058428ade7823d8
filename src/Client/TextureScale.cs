using UnityEngine;

namespace Client
{
    /// <summary>
    /// 图片缩放
    /// </summary>
    public static class TextureScale
    {
        /// <summary>
        /// Resizes the texture in place to width x height, sampling the old pixels bilinearly.
        /// </summary>
        public static void Bilinear(Texture2D texture, int width, int height)
        {
            Color[] pixels = new Color[width * height];
            for (int j = 0; j < height; j++)
            {
                float v = height > 1 ? (float)j / (height - 1) : 0f;
                for (int i = 0; i < width; i++)
                {
                    float u = width > 1 ? (float)i / (width - 1) : 0f;
                    pixels[j * width + i] = texture.GetPixelBilinear(u, v);
                }
            }
            texture.Resize(width, height);
            texture.SetPixels(pixels);
            texture.Apply();
        }
    }
}
