/*
 * Declares a clipboard flag, a Metafile property and a metafile-building method taking Graphics.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace ELRITRA
{
    public interface IClipboardManager
    {
        bool bClipboard { get; set; }
        
        Metafile mf { get; set; }

        void CreateVenueMetafile(Graphics gr);
    }
}
