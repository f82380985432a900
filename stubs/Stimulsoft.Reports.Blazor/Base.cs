// Stand-in for the Stimulsoft report renderer (not the real one): the licence key, which is kept
// and never counted valid, and the font registry the report services call.
namespace Stimulsoft.Base
{
    public static class StiLicense
    {
        public static string Key { get; set; }

        /// <summary>No key is ever valid: every rendered page says it is unlicensed.</summary>
        internal static bool IsValid => false;
    }

    public static class StiFontCollection
    {
        /// <summary>The stand-in writes its pages in a standard PDF font, so the fonts are not kept.</summary>
        public static void AddFontBytes(byte[] fontBytes) { }
    }
}

namespace Stimulsoft.Base.Drawing
{
    public class StiWatermark
    {
        public string Text { get; set; } = string.Empty;

        public bool Enabled { get; set; }
    }
}
