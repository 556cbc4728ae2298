// Stand-in for UnityEngine.GUI: records what each Repaint pass draws (textures by name, labels, text fields) with its
// rectangle on the screen (groups, scroll views and the GUI matrix applied); text fields take the focus from a click
// and the text typed (Input.inputString); a button answers a click released on it, one button a click in a pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static readonly GUISkin DefaultSkin = new GUISkin();
        private static readonly Stack<Vector2> Offsets = new Stack<Vector2>();
        private static GUISkin _skin = DefaultSkin;
        private static Vector2 _offset;
        private static float _a = 1, _b, _c, _d = 1, _tx, _ty;
        private static string _nextControlName = "";
        private static string _focused = "";
        private static bool _clickTaken;

        /// <summary>What the last Repaint pass drew, one line a call.</summary>
        public static readonly List<string> Drawn = new List<string>();

        /// <summary>
        /// Kept but never applied to anything recorded; Unity tints each control with it.
        /// </summary>
        public static Color color = new Color(1, 1, 1, 1);

        public static GUISkin skin
        {
            get { return _skin; }
            set { _skin = value ?? DefaultSkin; }
        }

        /// <summary>The host starts each OnGUI pass with its event: the matrix, groups, colour and skin reset.</summary>
        public static void Begin(Event e)
        {
            Event.current = e;
            _a = _d = 1;
            _b = _c = _tx = _ty = 0;
            Offsets.Clear();
            _offset = Vector2.zero;
            color = new Color(1, 1, 1, 1);
            _skin = DefaultSkin;
            _nextControlName = "";
            if (e.type != EventType.Repaint)
                return;
            Drawn.Clear();
            _clickTaken = false;
            if (Input.MouseDown)
                _focused = "";
        }

        internal static void Transform(float a, float b, float c, float d, Vector2 pivot)
        {
            float px = pivot.x + _offset.x, py = pivot.y + _offset.y;
            float ptx = px - (a * px + c * py), pty = py - (b * px + d * py);
            float na = a * _a + c * _b, nc = a * _c + c * _d, ntx = a * _tx + c * _ty + ptx;
            float nb = b * _a + d * _b, nd = b * _c + d * _d, nty = b * _tx + d * _ty + pty;
            _a = na;
            _b = nb;
            _c = nc;
            _d = nd;
            _tx = ntx;
            _ty = nty;
        }

        private static Vector2 Map(float x, float y)
        {
            x += _offset.x;
            y += _offset.y;
            return new Vector2(_a * x + _c * y + _tx, _b * x + _d * y + _ty);
        }

        private static Rect ToScreen(Rect r)
        {
            Vector2 p0 = Map(r.x, r.y), p1 = Map(r.x + r.width, r.y + r.height);
            return new Rect(p0.x, p0.y, p1.x - p0.x, p1.y - p0.y);
        }

        private static bool IsRepaint
        {
            get { return Event.current != null && Event.current.type == EventType.Repaint; }
        }

        private static bool UnderMouse(Rect position)
        {
            Rect r = ToScreen(position);
            return new Rect(System.Math.Min(r.x, r.x + r.width), System.Math.Min(r.y, r.y + r.height), System.Math.Abs(r.width), System.Math.Abs(r.height))
                .Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }

        private static void Record(string kind, Rect position, string what, string after = "")
        {
            if (IsRepaint)
                Drawn.Add(kind + " " + what + " " + ToScreen(position) + after);
        }

        private static string Name(Texture image)
        {
            return image == null ? "(none)" : image.name;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("texture", position, Name(image));
        }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
            Record("texture", position, Name(image) + " uv " + texCoords);
        }

        public static void Label(Rect position, string text)
        {
            Record("label", position, "\"" + text + "\"");
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record("label", position, "\"" + text + "\"", " color " + style.normal.textColor);
        }

        public static void Box(Rect position, string text)
        {
            Record("box", position, "\"" + text + "\"");
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            Record("button", position, Name(image));
            // True only in a Repaint pass, for the first button under a release, even if the press
            // began elsewhere; Unity answers in the MouseUp event pass, and only for a button that
            // was also pressed, and draws with the style that is ignored here.
            bool clicked = IsRepaint && Input.MouseUp && !_clickTaken && UnderMouse(position);
            _clickTaken |= clicked;
            return clicked;
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return TextField(position, text, 0, style);
        }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            string name = _nextControlName;
            text = Edit(name, position, text, maxLength);
            Record("textfield", position, name + " \"" + text + "\"");
            return text;
        }

        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style)
        {
            string name = _nextControlName;
            password = Edit(name, position, password, 0);
            Record("password", position, name + " \"" + new string(maskChar, password.Length) + "\"");
            return password;
        }

        private static string Edit(string name, Rect position, string text, int maxLength)
        {
            _nextControlName = "";
            text = text ?? "";
            if (!IsRepaint)
                return text;
            if (Input.MouseDown && UnderMouse(position))
                _focused = name;
            // Typed text is added during the Repaint pass, and only to a field given a name; Unity
            // edits in KeyDown events, and any clicked field takes the keyboard.
            if (name != "" && name == _focused)
                text += Input.inputString;
            return maxLength > 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        public static void SetNextControlName(string name)
        {
            _nextControlName = name ?? "";
        }

        public static string GetNameOfFocusedControl()
        {
            return _focused;
        }

        public static void BeginGroup(Rect position)
        {
            Offsets.Push(_offset);
            // Only shifts later rectangles; nothing is clipped, unlike Unity's group.
            _offset = new Vector2(_offset.x + position.x, _offset.y + position.y);
        }

        public static void EndGroup()
        {
            _offset = Offsets.Pop();
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            return BeginScrollView(position, scrollPosition, viewRect, false, false);
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            // No scrollbars and no clipping, and the scroll position comes back unchanged; in
            // Unity, dragging a scrollbar or turning the wheel moves it.
            BeginGroup(new Rect(position.x - scrollPosition.x, position.y - scrollPosition.y, viewRect.width, viewRect.height));
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            EndGroup();
        }
    }
}
