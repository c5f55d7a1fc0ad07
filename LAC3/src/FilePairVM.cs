using System.IO;

namespace LAC3
{
    /// <summary>A recent project as the menu shows it: the file's name beside its full path.</summary>
    public class FilePairVM
    {
        public FilePairVM(string fullName)
        {
            FullName = fullName;
            FileName = Path.GetFileName(fullName);
        }

        /// <summary>The file name with its extension, e.g. "Arena.lac3".</summary>
        public string FileName { get; private set; }

        /// <summary>The full path, as given when the project was opened or saved.</summary>
        public string FullName { get; private set; }
    }
}
