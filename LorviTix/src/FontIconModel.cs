/*
 * Pairs an icon glyph code with the font family that draws it.
 */
namespace LorviTix
{
    public class FontIconModel
    {
        public int IconCode { get; set; }

        public FontIconFamily FontFamily { get; set; }
    }
}
