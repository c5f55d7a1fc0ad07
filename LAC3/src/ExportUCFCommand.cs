/*
 * Resets the main view, exports a UCF file through Lac, then runs base handling; skipped if Lac or
 * MainVM is null.
 */
using LACModel;

namespace LAC3
{
    public class ExportUCFCommand : LacCommand
    {
        override public void Execute(object parameter)
        {
            if (Lac == null || MainVM == null)
                return;

            MainWindow.DoResetView();

            Lac.ExportUCFFile();

            // Reached only after ExportUCFFile returns without throwing.
            base.Execute(parameter);
        }
    }
}
