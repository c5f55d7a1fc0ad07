using System;
using ELRITRA;
using NUnit.Framework;

namespace UnitTests
{
    [TestFixture]
    public class MappingTests
    {
        private LAC lac;

        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac();
        }

        /// <summary>The map's level at a venue point (metres): the mesh cell the point falls in.</summary>
        private float MapLevel(float x, float y)
        {
            var vm = lac.MappingVM;
            float cf = lac.UnitsCF;
            int i = (int)Math.Round(((x - lac.ArrayMdl.HorDistTop) * cf - vm.Mesh[0, 0, 0]) / MappingVM.Step0X);
            int j = (int)Math.Round(((y - lac.ArrayMdl.VerDistTop) * cf - vm.Mesh[0, 0, 1]) / MappingVM.Step0Z);
            return vm.SPL[i, j];
        }

        [Test]
        public void Mapping_SPLFallsWithDistanceAlongAPlane()
        {
            lac.CheckNumCabsChg(8);
            lac.ArrayMdl.HorDistTop = 0f;
            lac.ArrayMdl.VerDistTop = 4f;
            lac.VenueMdl.NumPlanes = 1;
            lac.VenueMdl.VenuePlanes[0].P1F.Set(2f, 0f);
            lac.VenueMdl.VenuePlanes[0].P2F.Set(40f, 0f);
            lac.VenueVM.UpdatePlanes();
            lac.iFr0 = 6; // 100 Hz, where the array is wide

            lac.DLLInit(true);
            lac.MappingVM.ColMapCalc(_direct: true);

            var plane = lac.VenueVM.PlaneList[0];
            // Half a metre over the listening line: seats below it are shadowed by the plane.
            float near = MapLevel(plane.P1L.X + 3f, plane.P1L.Y + 0.5f);
            float far = MapLevel(plane.P2L.X - 3f, plane.P2L.Y + 0.5f);
            Assert.Greater(far, 0f);
            Assert.Greater(near, far + 6f);
        }

        [Test]
        public void Mapping_CircuitModeGroupsBoxes()
        {
            lac.CheckNumCabsChg(8);
            for (int i = 0; i < 8; i++) lac.SetBoxType(i, LACModel.BoxTypes.VTX_V25_II, false);
            lac.MappingVM.EvaluateSpeakerSettings(true);
            // Two 8-ohm boxes make one 4-ohm circuit: eight boxes of one type give four circuits.
            foreach (var settings in lac.MappingVM.SpeakerSettings)
                settings.CircuitMode.ModelValue = LACModel.CircuitModeType.Single4Ohm;
            lac.MappingVM.EvaluateCircuting(true);
            Assert.AreEqual(4, lac.ColGroups.Count);
            Assert.AreEqual(4, lac.MappingVM.CircuitFilterInfo.Count);
        }
    }
}
