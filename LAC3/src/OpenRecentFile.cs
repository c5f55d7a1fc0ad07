/*
 * Commands for the recent-files list, for exporting the QR code and for opening a recent project.
 * The three recent-file commands act only when Lac and the parameter are non-null and the
 * parameter is a FilePairVM; each resets the main view, does its work, then closes the hamburger
 * menu. The delete commands change MostRecentlyUsed and then refresh the main view model's list so
 * the menu matches the stored entries. Both QR commands pass Lac.ConfigVM.QrCodeImage through
 * ImageScaler before copying or encoding it. OpenRecentProjectCommand hands its work to an
 * OpenCommand it creates once.
 */
using LACUtilities;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LAC3
{
    public class ShowInFolderCommand : LacCommand
    {
        public override void Execute(object parameter)
        {
            if(Lac != null && parameter != null)
            {
                FilePairVM fpVM; 
                // The parameter is the recent-file entry bound to the menu item; any other type
                // leaves the command doing nothing.
                if((fpVM = parameter as FilePairVM) != null)
                {
                    MainWindow.DoResetView();
                    // The path is quoted so spaces stay in one argument; /select opens the folder
                    // with the file highlighted.
                    string argument = "/select, \"" + fpVM.FullName + "\"";
                    Process.Start("explorer.exe", argument);
                    // The menu is closed only after Explorer has been started, so a failed start
                    // leaves it open.
                    CloseHamburgerMenu();
                }

            }
        }
        
    }

    public class DeleteRecentFileCommand : LacCommand
    {
        public override void Execute(object parameter)
        {
            if (Lac != null && parameter != null)
            {
                FilePairVM fpVM;
                if ((fpVM = parameter as FilePairVM) != null)
                {
                    MainWindow.DoResetView();
                    // Entries are removed by full path, so the path must match the stored one
                    // exactly.
                    MostRecentlyUsed.Instance.Delete(fpVM.FullName);
                    // Without this refresh the menu would still show the deleted entry.
                    MainWindow.ViewModel.RefreshMostRecentProjectList();
                    CloseHamburgerMenu();
                }
            }
        }

    }

    public class DeleteAllRecentFileCommand : LacCommand
    {
        public override void Execute(object parameter)
        {
            if (Lac != null && parameter != null)
            {
                FilePairVM fpVM;
                // Clearing runs only when the parameter is a FilePairVM; its values are not read.
                if ((fpVM = parameter as FilePairVM) != null)
                {
                    MainWindow.DoResetView();
                    MostRecentlyUsed.Instance.DeleteAll();
                    MainWindow.ViewModel.RefreshMostRecentProjectList();
                    CloseHamburgerMenu();
                }
            }
        }

    }

    public class QRCodeCopyToClipboardCommand : LacCommand
    {
        public override void Execute(object parameter)
        {
            // With no argument, ImageScaler uses its default of 500, so the clipboard gets a
            // 500x500 image.
            Clipboard.SetImage(new ImageScaler().Scale(Lac.ConfigVM.QrCodeImage));       
        }
    }

    public class QRCodeSaveAsCommand : LacCommand
    {
        public QRCodeSaveAsCommand()
        {
            // The keys are extensions without a dot. The same dictionary builds the dialog filter
            // and decides which encoder GetBitmapEncoder picks.
            filter = new System.Collections.Generic.Dictionary<string, string>()
            {
                { PNG, "Png Image" },
                { JPG, "JPeg Image" },
                { BMP, "Bitmap Image" },
                { GIF, "Gif Image" }
            };
        }

        public override void Execute(object parameter)
        {
            // Each entry becomes a pair such as "Png Image|*.png", and the pairs are joined with
            // "|". A title "LAC - Venue A" splits on '-' into a default name of "Venue A".
            var dlg = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = string.Join("|", filter.Select(f => $"{f.Value}|*.{f.Key}")),
                FileName = MainVM.ProjectTitle.Split('-')[1].Trim()
            };
   
            // ShowDialog returns a nullable bool, and only true goes on; cancelling writes
            // nothing.
            if(dlg.ShowDialog(MainWindow) == true)
            {
                // "qr.jpg" gives "jpg"; a name without a dot yields the whole name, which then
                // falls back to PNG.
                var extension = dlg.FileName.Substring(dlg.FileName.LastIndexOf(".") + 1);

                var encoder = GetBitmapEncoder(extension);
                // The encoder holds a single frame: the QR image scaled to 500x500, as in the
                // clipboard copy.
                encoder.Frames.Add(BitmapFrame.Create(new ImageScaler().Scale(Lac.ConfigVM.QrCodeImage)));

                // OpenFile opens the file the user chose for writing, and the using block closes
                // it once the encoder has saved.
                using (var stream = dlg.OpenFile())
                {
                    encoder.Save(stream);
                }
            }
        }

        private BitmapEncoder GetBitmapEncoder(string extension)
        {
            BitmapEncoder encoder  = null;
            // Empty, unknown or differently cased extensions are encoded as PNG.
            if (string.IsNullOrWhiteSpace(extension) || !filter.ContainsKey(extension) || extension == PNG)
                encoder = new PngBitmapEncoder();
            else if (extension == JPG)
                encoder = new JpegBitmapEncoder();
            else if (extension == BMP)
                encoder = new BmpBitmapEncoder();
            else if (extension == GIF)
                encoder = new GifBitmapEncoder();

            return encoder;
        }

        private System.Collections.Generic.Dictionary<string, string> filter;
        /// <summary>
        /// Field initializers run before the constructor body, so these extension keys are already
        /// set when the filter dictionary is built.
        /// </summary>
        private readonly string PNG = "png";
        private readonly string JPG = "jpg";
        private readonly string BMP = "bmp";
        private readonly string GIF = "gif";
    }

    /// <summary>
    /// Resizes a bitmap source to a square target size given in pixels.
    /// </summary>
    class ImageScaler
    {
        /// <summary>
        /// pixel is the target width and height of the scaled image.
        /// </summary>
        public ImageScaler(double pixel = 500)
        {
            this.pixel = pixel;
        }

        public System.Windows.Media.Imaging.BitmapSource Scale(System.Windows.Media.ImageSource imageSource)
        {
            var qrImage = imageSource as BitmapSource;
            // Axes scale independently: a 25x50 source gets 20 and 10, giving 500x500, so
            // non-square images are stretched.
            var scaleX = pixel / qrImage.PixelWidth;
            var scaleY = pixel / qrImage.PixelHeight;

            // TransformedBitmap returns a new scaled bitmap and leaves the source image as it was.
            return new TransformedBitmap(qrImage, new ScaleTransform(scaleX, scaleY)); 
        }

        private double pixel;
    }

    public class OpenRecentProjectCommand : LacCommand
    {
        public OpenRecentProjectCommand() : base()
        {
            // One OpenCommand is created for each instance and reused for every CanExecute and
            // Execute call.
            _openCommand = new OpenCommand();
        }

        public override bool CanExecute(object parameter)
        {
            // Availability and opening are both left to OpenCommand so recent files behave like a
            // normal open.
            return _openCommand.CanExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            // A null parameter does nothing.
            if (parameter != null)
            {
                _openCommand.Execute(parameter);
            }
        }

        private OpenCommand _openCommand;
    }
}
