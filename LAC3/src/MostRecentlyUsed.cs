using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LAC3
{
    /// <summary>
    /// The recent projects, most recent first, kept in the program's user settings
    /// (Settings.RecentFiles) so they survive a restart. Paths compare without regard to case, as
    /// Windows file names do.
    /// </summary>
    public sealed class MostRecentlyUsed
    {
        /// <summary>The list keeps at most this many projects; the oldest fall off.</summary>
        public const int MaxCount = 10;

        private static readonly Lazy<MostRecentlyUsed> lazy =
            new Lazy<MostRecentlyUsed>(() => new MostRecentlyUsed());

        public static MostRecentlyUsed Instance
        {
            get { return lazy.Value; }
        }

        private MostRecentlyUsed()
        {
        }

        private static StringCollection Files
        {
            get
            {
                if (Properties.Settings.Default.RecentFiles == null)
                    Properties.Settings.Default.RecentFiles = new StringCollection();
                return Properties.Settings.Default.RecentFiles;
            }
        }

        /// <summary>The recent projects, most recent first.</summary>
        public List<FilePairVM> GetMostRecent()
        {
            return Files.Cast<string>().Select(f => new FilePairVM(f)).ToList();
        }

        /// <summary>Puts a project at the top of the list (moving it there if it was already listed).</summary>
        public void Add(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return;
            Remove(path);
            Files.Insert(0, path);
            while (Files.Count > MaxCount)
                Files.RemoveAt(Files.Count - 1);
            Properties.Settings.Default.Save();
        }

        /// <summary>Takes a project off the list.</summary>
        public void Delete(string path)
        {
            Remove(path);
            Properties.Settings.Default.Save();
        }

        /// <summary>Empties the list.</summary>
        public void DeleteAll()
        {
            Files.Clear();
            Properties.Settings.Default.Save();
        }

        private static void Remove(string path)
        {
            foreach (string f in Files.Cast<string>().Where(f => string.Equals(f, path, StringComparison.OrdinalIgnoreCase)).ToList())
                Files.Remove(f);
        }
    }
}
