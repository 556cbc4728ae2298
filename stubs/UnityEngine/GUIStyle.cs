// Stand-in for UnityEngine.GUIStyle: text settings; sizes are estimated from the text length and font size.
using System;

namespace UnityEngine
{
    public class GUIStyle
    {
        public static readonly GUIStyle none = new GUIStyle();

        public int fontSize;
        public bool wordWrap;
        public TextAnchor alignment = TextAnchor.MiddleLeft;
        public FontStyle fontStyle;
        public Font font;
        public RectOffset border = new RectOffset();
        public RectOffset padding = new RectOffset();
        public GUIStyleState normal = new GUIStyleState();

        private float Size
        {
            get { return fontSize > 0 ? fontSize : 13; }
        }

        public Vector2 CalcSize(GUIContent content)
        {
            // Half the font size a character wide and 1.25 times it tall, without font or padding;
            // Unity measures the real glyphs.
            return new Vector2((content.text ?? "").Length * Size / 2, Size * 1.25f);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            Vector2 size = CalcSize(content);
            return wordWrap && width > 0 ? Math.Max(1, (float)Math.Ceiling(size.x / width)) * size.y : size.y;
        }
    }
}
