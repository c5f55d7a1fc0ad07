/*
 * Saves the venue as text to a file and loads it back, using the same text that the LAC writes to
 * and reads from the clipboard.
 */
using LACModel;

namespace ELRITRA
{
    public class VenueFile
    {
        private readonly LAC _LAC;
        public bool IsImperial { get; private set; }

        public VenueFile(LAC lAC)
        {
            _LAC = lAC;
        }

        public void ExportVenueToFile(string fileName)
        {
            string str = _LAC.GCF2Clipboard();
            // Blank text writes nothing, so an existing file is left as it is. Otherwise the old
            // file is deleted and replaced.
            if (!string.IsNullOrWhiteSpace(str))
            {
                if (System.IO.File.Exists(fileName))
                {
                    System.IO.File.Delete(fileName);
                }
                using (System.IO.TextWriter writer = new System.IO.StreamWriter(fileName))
                {
                    writer.Write(str);
                }
            }
        }
        public void ImportVenueFromFile(string fileName)
        {
            string str = string.Empty;
            using (System.IO.TextReader reader = new System.IO.StreamReader(fileName))
            {
                str = reader.ReadToEnd();
            }
            // An empty or whitespace-only file is ignored, and the venue stays unchanged.
            if (!string.IsNullOrWhiteSpace(str))
            {
                _LAC.GCFfromClipbord(str);
            }
        }
    }
}
