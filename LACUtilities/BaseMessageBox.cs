using System;
using System.Windows.Forms;

namespace LACUtilities
{
    /// <summary>
    /// Message boxes of the engine. Show works like MessageBox.Show; when AlternateShowMethod is
    /// set (the WPF front end routes to its own box, tests answer automatically) every call goes
    /// there instead. Buttons default to OK, the icon to none, the default button to the first.
    /// </summary>
    public static class BaseMessageBox
    {
        public static Func<string, string, MessageBoxButtons, MessageBoxIcon, MessageBoxDefaultButton, DialogResult> AlternateShowMethod { get; set; }

        public static DialogResult Show(string text, string caption = "", MessageBoxButtons? buttons = null, MessageBoxIcon? icon = null, MessageBoxDefaultButton? defaultButton = null)
        {
            var b = buttons ?? MessageBoxButtons.OK;
            var i = icon ?? MessageBoxIcon.None;
            var d = defaultButton ?? MessageBoxDefaultButton.Button1;
            caption = caption ?? string.Empty;
            if (AlternateShowMethod != null)
                return AlternateShowMethod(text, caption, b, i, d);
            return MessageBox.Show(text, caption, b, i, d);
        }
    }

    /// <summary>Puts an enhanced metafile on the Windows clipboard (user32/gdi32).</summary>
    public static class ClipboardMetafileHelper
    {
        private const uint CF_ENHMETAFILE = 14;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool EmptyClipboard();

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr SetClipboardData(uint uFormat, IntPtr hMem);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool CloseClipboard();

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr hNULL);

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteEnhMetaFile(IntPtr hemf);

        /// <summary>
        /// Copies mf onto the clipboard owned by hWnd; returns false when the clipboard could not
        /// be opened or did not take the data. mf gives up its handle here; the caller only disposes it.
        /// </summary>
        public static bool PutEnhMetafileOnClipboard(IntPtr hWnd, System.Drawing.Imaging.Metafile mf)
        {
            bool result = false;
            IntPtr hEmf = mf.GetHenhmetafile();
            if (hEmf == IntPtr.Zero)
                return false;
            IntPtr hCopy = CopyEnhMetaFile(hEmf, IntPtr.Zero);
            if (hCopy != IntPtr.Zero && OpenClipboard(hWnd))
            {
                if (EmptyClipboard())
                    result = SetClipboardData(CF_ENHMETAFILE, hCopy) == hCopy;
                CloseClipboard();
            }
            if (!result && hCopy != IntPtr.Zero)
                DeleteEnhMetaFile(hCopy);
            DeleteEnhMetaFile(hEmf);
            return result;
        }
    }
}
