using ELRITRA;
using LAC3;
using LACModel;
using NUnit.Framework;

namespace UnitTests
{
    public static partial class UnitTests
    {
        // Should NEVER be null, contains the lac
        public static MainVM InitMainVM(LAC lac)
        {
            MainVM MainVM = new MainVM(lac, typeof(MainWindow).Assembly.GetName().Version);
            // Setting Flying first means SetStackType(Body) is an actual change, so its handling
            // runs.
            lac.ArrayMdl.ClusterType = ClusterType.Flying;
            MainVM.SetStackType(ClusterType.Body); // BODY because this is the most common default
            // SetStackType marks the project dirty; clearing it restores the clean baseline
            // asserted below.
            lac.MarkDirty(false);
            Assert.AreEqual(false, lac.FileChange); // After SetStackType
            return MainVM;
        }
    }
}
