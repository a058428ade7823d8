using UnityEngine;

namespace Client
{
    /// <summary>
    /// 图片合成
    /// </summary>
    public static class TextureUtils
    {
        /// <summary>
        /// Draws fg over bg with its lower-left corner at (x, y), blending by fg's alpha, and
        /// returns bg, which is changed in place. The part of fg outside bg is dropped.
        /// </summary>
        public static Texture2D Combine(Texture2D bg, Texture2D fg, int x, int y)
        {
            for (int j = 0; j < fg.height; j++)
            {
                int bgY = y + j;
                if (bgY < 0 || bgY >= bg.height)
                {
                    continue;
                }
                for (int i = 0; i < fg.width; i++)
                {
                    int bgX = x + i;
                    if (bgX < 0 || bgX >= bg.width)
                    {
                        continue;
                    }
                    Color top = fg.GetPixel(i, j);
                    Color bottom = bg.GetPixel(bgX, bgY);
                    Color color = Color.Lerp(bottom, top, top.a);
                    color.a = top.a + bottom.a * (1f - top.a);
                    bg.SetPixel(bgX, bgY, color);
                }
            }
            bg.Apply();
            return bg;
        }
    }
}
