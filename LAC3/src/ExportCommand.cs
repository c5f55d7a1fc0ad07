/*
 * Menu commands that export the venue, import it, or write an SGF file through Lac. Each returns
 * at once if Lac or MainVM is unset, resets the main window's view, runs the file operation and
 * then calls the base Execute.
 */
using LACUtilities;
using Microsoft.Win32;

namespace LAC3
{
    public class ExportVenueCommand : LacCommand
    {
        public override void Execute(object parameter)
        {
            if (Lac == null || MainVM == null)
                return;
            MainWindow.DoResetView();
            this.Lac.ExportVenueToFile();

            base.Execute(parameter);
        }
    }

    public class ImportVenueCommand : LacCommand
    {
        public override void Execute(object parameter)
        {
            if (Lac == null || MainVM == null)
                return;
            MainWindow.DoResetView();
            this.Lac.ImportVenueFromFile();
            // The venue text panel is refreshed after the import, once the venue has been read
            // from the file.
            this.Lac.VenueVM.panelTextV.Refresh();

            base.Execute(parameter);
        }
    }
    public class ExportSGFCommand : LacCommand
    {
        public override void Execute(object parameter)
        {
            if (Lac == null || MainVM == null)
                return;
            MainWindow.DoResetView();
            this.Lac.ExportSGFFile();

            base.Execute(parameter);
        }
    }
}
