namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// How GamePage draws a sprite. The other spellings callers use are aliases of the kinds GamePage draws.
    /// </summary>
    public enum SpriteType
    {
        /// <summary>
        /// Only the first eight names get values of their own, 0 to 7.
        /// </summary>
        Image,
        Button,
        Password,
        Label,
        Ad,
        TextBox,
        VScroll,
        Video,
        /// <summary>
        /// Aliases share their target's value, so a switch cannot list both names and ToString may
        /// return either one.
        /// </summary>
        Text = Label,
        Modal = Image,
        STANDALONE = Image,
        FromADS = Ad,
        Non_Touchable = Ad
    }

    public enum Flip
    {
        Normal,
        FlipX,
        FlipY
    }

    public enum VerticalAlignment
    {
        Top,
        Middle,
        Bottom,
        TOP = Top,
        Botton = Bottom
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        CENTER = Center
    }

    public enum TextAligment
    {
        Left,
        Center,
        Right,
        Justified
    }

    public enum FontWeight
    {
        Normal,
        Bold,
        Italic,
        BoldItalic
    }

    public enum ElementAlign
    {
        Top,
        Center,
        Bottom
    }

    /// <summary>
    /// Draw layers (Z values).
    /// </summary>
    public enum PriorityDepth
    {
        Layer4 = 4
    }
}
