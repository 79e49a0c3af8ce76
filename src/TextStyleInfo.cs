/*
 * Holds a notice text style from JSON keys "1" to "5" and turns it into System.Drawing objects.
 * GetFont builds a Font from the family name, size and style bits, and GetColor builds a Color
 * from the packed ARGB integer.
 */
using Newtonsoft.Json;

namespace Launcher
{
    internal sealed class TextStyleInfo
    {
        public TextStyleInfo()
        {

        }

        string fontFamily;

        int size;

        int style;

        int messageColor;

        string content;

        [JsonProperty(PropertyName = "1")]
        internal string FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }
        [JsonProperty(PropertyName = "2")]
        internal int Size
        {
            get { return size; }
            set { size = value; }
        }
        [JsonProperty(PropertyName = "3")]
        internal int Style
        {
            get { return style; }
            set { style = value; }
        }
        [JsonProperty(PropertyName = "4")]
        internal int MessageColor
        {
            get { return messageColor; }
            set { messageColor = value; }
        }
        [JsonProperty(PropertyName = "5")]
        internal string Content
        {
            get { return content; }
            set { content = value; }
        }

        internal System.Drawing.Font GetFont()
        {
            // This Font constructor takes Size in points. Style is cast straight to FontStyle
            // flags, so 3 means Bold | Italic.
            return new System.Drawing.Font(FontFamily, Size, (System.Drawing.FontStyle)Style);
        }
        internal System.Drawing.Color GetColor()
        {
            // MessageColor packs alpha, red, green and blue in its four bytes from high to low, so
            // -65536 (0xFFFF0000) gives opaque red.
            return System.Drawing.Color.FromArgb(MessageColor);
        }
    }
}
