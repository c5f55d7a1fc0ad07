using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ELRITRA;
using LACModel;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// Copy to Clipboard of a drawing: the paint handler of the panel copied records the drawing
    /// as a metafile (mf), hands it to the clipboard and resets the copy flag.
    /// </summary>
    [TestFixture]
    public class PictureCopyTests
    {
        // The panel as its paint handlers draw it, as PNG bytes.
        private static byte[] Draw(Control panel)
        {
            using (var bitmap = new Bitmap(panel.Width, panel.Height))
            using (var png = new MemoryStream())
            {
                panel.DrawToBitmap(bitmap, new Rectangle(Point.Empty, panel.Size));
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                return png.ToArray();
            }
        }

        [Test]
        public void Config_copy_leaves_a_picture_and_the_drawing_as_it_was()
        {
            LAC lac = UnitTests.InitLac();
            lac.CheckNumCabsChg(6);
            for (int i = 0; i < 6; i++)
                lac.SetBoxType(i, BoxTypes.VTX_A12, false);
            lac.BoxesInit();
            lac.PanelVM.CurPanelMode = PanelVM.PanelModes.Config;
            lac.TabArrayConf_Enter();
            var panel = lac.ConfigVM.panelConfig;
            byte[] before = Draw(panel);

            panel.ContextMenuStrip.Items[0].PerformClick(); // Copy to Clipboard
            try
            {
                Draw(panel);
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                // Mono has no Windows clipboard (user32/gdi32); the picture it was handed is the
                // drawing's size.
                Assert.AreEqual(new Rectangle(Point.Empty, panel.ClientSize), lac.mf.GetMetafileHeader().Bounds);
            }
            Assert.IsNotNull(lac.mf);
            Assert.IsFalse(lac.bClipboard);
            CollectionAssert.AreEqual(before, Draw(panel));
        }
    }
}
