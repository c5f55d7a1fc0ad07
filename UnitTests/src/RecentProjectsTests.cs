/*
 * Tests the shared MostRecentlyUsed instance: re-adding a path moves it to the top, paths compare
 * without regard to case, Delete removes an entry, and only the newest MaxCount entries are kept.
 * The instance is shared, so each test empties it first.
 */
using LAC3;
using NUnit.Framework;
using System.Linq;

namespace UnitTests
{
    [TestFixture]
    public class RecentProjectsTests
    {
        [Test]
        public void RecentProjects_AddOrderDelete()
        {
            var mru = MostRecentlyUsed.Instance;
            mru.DeleteAll();

            // Each Add goes on top, so after these two B is first.
            mru.Add(@"C:\Projects\A.lac3");
            mru.Add(@"C:\Projects\B.lac3");
            // Opening A again moves it to the top instead of listing it twice (paths compare without case).
            mru.Add(@"c:\projects\a.lac3");
            // The re-added entry keeps the spelling it was last given.
            CollectionAssert.AreEqual(new[] { @"c:\projects\a.lac3", @"C:\Projects\B.lac3" },
                                      mru.GetMostRecent().Select(f => f.FullName));
            Assert.AreEqual("B.lac3", mru.GetMostRecent()[1].FileName);

            // The path is spelled with other case than the stored one, so Delete also matches
            // without case.
            mru.Delete(@"C:\Projects\A.lac3");
            CollectionAssert.AreEqual(new[] { @"C:\Projects\B.lac3" }, mru.GetMostRecent().Select(f => f.FullName));

            mru.DeleteAll();
            Assert.AreEqual(0, mru.GetMostRecent().Count);
        }

        [Test]
        public void RecentProjects_KeepsOnlyTheNewest()
        {
            var mru = MostRecentlyUsed.Instance;
            mru.DeleteAll();
            // MaxCount + 1 paths, P0 to P{MaxCount}, are added; the first one, P0, must be the one
            // dropped.
            for (int i = 0; i <= MostRecentlyUsed.MaxCount; i++)
                mru.Add(@"C:\Projects\P" + i + ".lac3");

            var recent = mru.GetMostRecent();
            Assert.AreEqual(MostRecentlyUsed.MaxCount, recent.Count);
            Assert.AreEqual(@"C:\Projects\P" + MostRecentlyUsed.MaxCount + ".lac3", recent[0].FullName);
            Assert.IsFalse(recent.Any(f => f.FullName == @"C:\Projects\P0.lac3"));
            mru.DeleteAll();
        }
    }
}
