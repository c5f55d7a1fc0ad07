using System;
using System.IO;
using PdfSharp.Fonts;

namespace ELRITRA
{
    /// <summary>
    /// Gives PDFsharp the font files for the PDF report, since PDFsharp 6 looks up no system fonts
    /// by itself. Every family the report asks for maps to one sans-serif face: Arial from the
    /// Windows fonts folder, else Liberation Sans or DejaVu Sans under /usr/share/fonts (Debian
    /// package fonts-dejavu-core). Bold uses the bold file, or is simulated when there is none.
    /// </summary>
    internal class PdfFontResolver : IFontResolver
    {
        private static readonly string[] RegularFiles = { "arial.ttf", "LiberationSans-Regular.ttf", "DejaVuSans.ttf" };
        private static readonly string[] BoldFiles = { "arialbd.ttf", "LiberationSans-Bold.ttf", "DejaVuSans-Bold.ttf" };
        private static readonly string[] FontFolders =
        {
            Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts"
        };

        /// <summary>
        /// Sets this resolver for PDFsharp unless one is set already; it must run before the first
        /// XFont is created.
        /// </summary>
        public static IFontResolver Install()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new PdfFontResolver();
            }
            return GlobalFontSettings.FontResolver;
        }

        /// <summary>
        /// The face name is the path of the font file; null when no file is found.
        /// </summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string bold = isBold ? FindFile(BoldFiles) : null;
            string file = bold ?? FindFile(RegularFiles);
            return file == null ? null : new FontResolverInfo(file, isBold && bold == null, isItalic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }

        /// <summary>
        /// The first of the names, in their order, found in any font folder or below it.
        /// </summary>
        private static string FindFile(string[] names)
        {
            foreach (string name in names)
            {
                foreach (string folder in FontFolders)
                {
                    if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                    {
                        string[] found = Directory.GetFiles(folder, name, SearchOption.AllDirectories);
                        if (found.Length > 0)
                        {
                            return found[0];
                        }
                    }
                }
            }
            return null;
        }
    }
}
