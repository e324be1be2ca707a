using System;
using System.IO;
using PdfSharp.Fonts;

namespace TellaLio
{
    /// <summary>
    /// Serves PDFsharp the program's own Source Sans Pro files from its Resources folder, whatever
    /// family is asked for, since PDFsharp finds no fonts by itself outside Windows.
    /// </summary>
    public class SourceSansFontResolver : IFontResolver
    {
        /// <summary>
        /// Sets the resolver once, before the first document; PDFsharp refuses a change later.
        /// </summary>
        public static void register()
        {
            if (!(GlobalFontSettings.FontResolver is SourceSansFontResolver))
                GlobalFontSettings.FontResolver = new SourceSansFontResolver();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            return new FontResolverInfo(isBold ? "SourceSansPro-Bold" : "SourceSansPro-Regular");
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", faceName + ".ttf"));
        }
    }
}
