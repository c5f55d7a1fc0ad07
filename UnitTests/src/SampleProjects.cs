using System;
using System.IO;
using ELRITRA;
using LACModel;
using NUnit.Framework;

namespace UnitTests
{
    /// <summary>
    /// Makes the sample projects the tests read (Data/*.lac3) with the program itself: each array,
    /// venue and set of options is set up through the engine's calls and saved by LAC.WriteProject.
    /// Run it by name when the file format changes; the files it writes are shipped in Data/.
    /// </summary>
    [TestFixture, Explicit]
    public class SampleProjects
    {
        static string DataFolder => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "Data"));

        /// <summary>As the Mapping panel's system list, then the cabinet list: the system of the boxes first, then their types.</summary>
        static LAC Array(SystemTypes system, BoxTypes top, int nTop, BoxTypes rest, int nRest, int pin)
        {
            LAC lac = UnitTests.InitLac();
            lac.MappingVM.ChangeSystemType(system);
            int n = nTop + nRest;
            lac.CheckNumCabsChg(n);
            for (int i = 0; i < n; i++)
            {
                BoxTypes type = i < nTop ? top : rest;
                lac.SetBoxType(i, type, false);
                lac.ArrayMdl.Speakers[i].AngPin = i == 0 ? 0 : pin;
                lac.SetAngle(i, type, i == 0 ? type : lac.ArrayMdl.Speakers[i - 1].Type, true);
            }
            lac.BoxesInit();
            return lac;
        }

        static void Plane(LAC lac, int i, float x1, float y1, float x2, float y2)
        {
            while (lac.VenueMdl.NumPlanes <= i) lac.VenueVM.AddPlane();
            lac.VenueMdl.VenuePlanes[i].P1F.Set(x1, y1);
            lac.VenueMdl.VenuePlanes[i].P2F.Set(x2, y2);
        }

        static void Save(LAC lac, string name, float height, float tilt)
        {
            lac.ArrayMdl.VerDistTop = height;
            lac.ArrayMdl.Angle = tilt;
            lac.BoxesInit();
            lac.WriteProject(Path.Combine(DataFolder, name));
        }

        [Test]
        public void Make_StaplesCenterV20()
        {
            // An arena: sixteen V20 40 ft up over a floor and two raked tiers, 22 °C, 50 %.
            LAC lac = Array(SystemTypes.VTX_V20, BoxTypes.VTX_V20, 16, BoxTypes.VTX_V20, 0, 2);
            Plane(lac, 0, 3.048f, 0, 24.38f, 0);
            Plane(lac, 1, 24.38f, 0, 36.58f, 7.62f);
            Plane(lac, 2, 36.58f, 9.14f, 48.77f, 18.29f);
            lac.OptionsMdl.Temperature = 22;
            lac.OptionsMdl.Humidity = 50;
            Save(lac, "Staples Center V20.lac3", 12.19f, 0);
        }

        [Test]
        public void Make_S25wV20Susp()
        {
            // Four S25 subwoofers over eight V20, tilted 11.9° up, one plane from 30 ft to 90 ft.
            LAC lac = Array(SystemTypes.VTX_V20, BoxTypes.VTX_S25, 4, BoxTypes.VTX_V20, 8, 1);
            lac.ConfigVM.SetConfigOptions(SystemTypes.VTX_S25); // hung from the V20 frame
            Plane(lac, 0, 9.144f, 3.048f, 27.43f, 4.572f);
            Save(lac, "S25 w V20 Susp.lac3", 12.19f, -11.9f);
        }

        [Test]
        public void Make_DJSynotecShow()
        {
            // A show rig: two S28 over twelve V25-II on a V25 frame, one floor plane.
            LAC lac = Array(SystemTypes.VTX_25_II, BoxTypes.VTX_S28, 2, BoxTypes.VTX_V25_II, 12, 2);
            lac.ConfigVM.SetConfigOptions(SystemTypes.V25_II_SA_EU);
            Plane(lac, 0, 3.048f, 0, 45.72f, 0);
            Save(lac, "DJ Synotec Show LAC-III V2.lac3", 15.24f, 0);
        }
    }
}
