using System;
using System.IO;
using System.Windows.Forms;
using LACUtilities;
using ELRITRA.SGF;
using ELRITRA.UCF;

namespace ELRITRA
{
    public partial class LAC
    {
        private ISGFOperations sgfOperations;

        /// <summary>
        /// SGF JSON of the current design, also stored in the project file. Save As starts new
        /// group and array ids, so the new project does not share them with the one it was copied
        /// from. Returns an empty string when the SGF cannot be built.
        /// </summary>
        private string GetSGFData(bool bSaveAs)
        {
            if (bSaveAs)
            {
                sgfGuidCache.Clear();
            }
            var sgfModel = sgfOperations.GenerateSGF();
            return sgfModel == null ? string.Empty : sgfOperations.ConvertToJSON(sgfModel);
        }

        public void ExportSGFFile()
        {
            WriteExportFile(GetSGFData(false), "SGF files (*.sgf)|*.sgf");
        }

        public void ExportUCFFile()
        {
            // The provider reads the circuit groups when it is created, so each export takes a
            // new one.
            WriteExportFile(new UCFOperations(new UCFProvider(this)).GenerateUCF(), "UCF files (*.ucf)|*.ucf");
        }

        /// <summary>
        /// Asks for a file name, starting from the project's name, and writes the text to it. An
        /// empty text (a design that cannot be exported, such as GSoE for UCF) is reported instead.
        /// </summary>
        private void WriteExportFile(string text, string filter)
        {
            if (string.IsNullOrEmpty(text))
            {
                BaseMessageBox.Show("The current design cannot be exported to this format.", "DRADETIA LAC");
                return;
            }
            try
            {
                using (var saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Filter = filter;
                    saveFileDialog.FileName = FileName.Length == 0 ? "Untitled" : Path.GetFileNameWithoutExtension(FileName);
                    if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    File.WriteAllText(saveFileDialog.FileName, text);
                }
            }
            catch (Exception e)
            {
                BaseMessageBox.Show(e.Message, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
