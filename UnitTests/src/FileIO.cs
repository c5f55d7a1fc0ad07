/*
 * Checks that projects survive a write and read through WriteProject and OpenProject, and that
 * opening a project keeps the same VM and Mdl objects on the LAC instance. Init gives each test an
 * instance from UnitTests.InitLac. TestFileReading opens a file once after UnitsChange(true) and
 * once after UnitsChange(false), and runs the same value checks after each open. The stored values
 * must therefore come back the same under either units setting.
 */
using System;
using NUnit.Framework;

using LACModel;

namespace UnitTests
{
    [TestFixture]
    public class FileIO
    {
        /// <summary>
        /// Reassigned before every test by Init from UnitTests.InitLac.
        /// </summary>
        private ELRITRA.LAC lac;
        [SetUp]
        public void Init()
        {
            lac = UnitTests.InitLac();
        }

        [Test(Author = "Legacy Code")]
        public void FileIO_WriteDefaultFile()
        {
            // Revert to default data//
            lac.WriteProject(UnitTests.TestFile("UnitTest.WriteDefaultFile.lac3"));
        }

        [Test(Author = "Legacy Code")]
        public void FileIO_WriteAndReadDefaultFile()
        {
            // Write default project
            lac.WriteProject(UnitTests.TestFile("UnitTest.WriteAndReadDefaultFile.lac3"));

            // Read default project
            lac.OpenProject(UnitTests.TestFile("UnitTest.WriteAndReadDefaultFile.lac3"), true);

        }

        /// <summary>
        /// Records the objects held in several properties, opens a 144-speaker project, then
        /// requires the same objects in those properties, with each VM linked to its Mdl.
        /// </summary>
        [Test(Author = "Legacy Code")]
        public void FileIO_TestPointersAfter()
        {
            // Open Large 144 speaker project "Staples Center V20.lac3"
            // Confirm pointers in _model and all other VMs match same pointers
            // Test to see they've been all updated

            ///////////////////////////////////////////////////
            // Set variables before assignment
            object[] modelPtrsBefore =
            {
               lac.ArrayVM.Speakers[0]._model,
               lac.ArrayMdl.Speakers[0]
            };
            
            // Snapshot taken before the load, so the loop below passes only if OpenProject leaves
            // these properties holding equal objects.
            object[] modelSetPtrsBefore =
            {
                lac.VenueVM,
                lac.MappingVM,
                lac.MappingGSoEVM,
                lac.ConfigVM,
                lac.ArrayVM,
                lac.ArrayMdl,
            };

            // Load LAC3
            lac.OpenProject(UnitTests.TestFile("Staples Center V20.lac3"), true);

            /// set variables after assignment
            object[] modelSetPtrsAfter =
            {
                lac.VenueVM,
                lac.MappingVM,
                lac.MappingGSoEVM,
                lac.ConfigVM,
                lac.ArrayVM,
                lac.ArrayMdl,
            };

            // The before and after arrays list the same six properties in the same order, so slot
            // mi compares one property with itself.
            for (int mi = 0; mi < modelSetPtrsBefore.Length && mi < modelSetPtrsAfter.Length; mi++)
            {
                Assert.AreEqual(modelSetPtrsBefore[mi], modelSetPtrsAfter[mi]);
            }

            object[] modelPtrsAfter =
            {
               lac.ArrayVM.Speakers[0]._model,
               lac.ArrayMdl.Speakers[0]
            };

            // The first speaker's _model and ArrayMdl.Speakers[0] must also compare equal to what
            // they held before the load.
            for (int mi = 0; mi < modelPtrsBefore.Length && mi < modelPtrsAfter.Length; mi++)
            {
                Assert.AreEqual(modelPtrsBefore[mi], modelPtrsAfter[mi]);
            }
            

            /////// ensure that lac.ArrayMdl matches lac.ArrayVM.Model
            Assert.AreEqual(lac.ArrayVM.Model, lac.ArrayMdl);

            /////// ensure that each lac.ArrayVM.Speakers._model matches its lac.ArrayMdl.Speakers
            for (int i = 0; i < 144; i++)
            {
                // The loop indexes 144 speakers, so the loaded project must supply at least that
                // many in both lists.
                Assert.AreEqual(lac.ArrayVM.Speakers[i]._model, lac.ArrayMdl.Speakers[i]);
            }

            /////// ensure that VenueMdl matches lac.VenueVM._model
            Assert.AreEqual(lac.VenueVM._model, lac.VenueMdl);

            /////// ensure that MappingMdl matches MappingVM._model
            Assert.AreEqual(lac.MappingVM._model, lac.MappingMdl);

            /////// ensure that MappingGSoEMdl matches MappingGSoEVM._model
            Assert.AreEqual(lac.MappingGSoEVM._model, lac.MappingGSoEMdl);

            /////// ensure that ConfigMdl matches lac.ConfigVM.Model
            Assert.AreEqual(lac.ConfigVM.Model, lac.ConfigMdl);

            /////// ensure that ArrayMdl matches lac.ConfigVM.ArrayMdl
            Assert.AreEqual(lac.ConfigVM.ArrayMdl, lac.ArrayMdl);
        }


        [Test(Author = "Sample Author")]
        [Ignore("The figures of this sample (loads 185/582 kg of 767 kg, span 0.754 m) come from the real cabinet and frame data; the figures in ELRITRA.Data are estimates (README), so they do not come out")]
        public void FileIO_SampleFile()
        {
            // Runs SampleFileValues after opening the sample project under each units setting.
            TestFileReading("S25 w V20 Susp.lac3", SampleFileValues);
        }

        [Test(Author = "Sample Author")]
        public void FileIO_DefaultFile()	
        {
            // Bare names, passed through UnitTests.TestFile both when writing here and when
            // reading in TestFileReading, so both must resolve to the same file.
            string imperialPath = "UnitTest.ImperialDefaultFile.lac3";
            string metricPath = "UnitTest.MetricDefaultFile.lac3";

            // The same default project is written once after UnitsChange(true) and once after
            // UnitsChange(false).
            lac.UnitsChange(true);
            lac.WriteProject(UnitTests.TestFile(imperialPath));

            lac.UnitsChange(false);
            lac.WriteProject(UnitTests.TestFile(metricPath));

            // Each file is read starting from each setting, and TestFileReading toggles the
            // setting again inside. This covers every pair of write and read setting, and
            // DefaultFileValues expects the same figures in all of them.
            lac.UnitsChange(true);
            TestFileReading(imperialPath, DefaultFileValues);
            TestFileReading(metricPath, DefaultFileValues);
            
            lac.UnitsChange(false);
            TestFileReading(imperialPath, DefaultFileValues);
            TestFileReading(metricPath, DefaultFileValues);
         
        }

        /// <summary>
        /// Opens fname twice, with MarkDirty(false) before each open. The first open follows
        /// UnitsChange(true) and the second follows UnitsChange(false), and testFileValues runs
        /// after each. The call leaves UnitsChange(false) in effect, which is why
        /// FileIO_DefaultFile sets true again before its next reads.
        /// </summary>
        private void TestFileReading(string fname, Action testFileValues)
        {
            lac.UnitsChange(true);
            lac.MarkDirty(false);
            lac.OpenProject(UnitTests.TestFile(fname), true);
            testFileValues();

            lac.UnitsChange(false);
            lac.MarkDirty(false);
            lac.OpenProject(UnitTests.TestFile(fname), true);
            testFileValues();
        }

        private void DefaultFileValues()
        {
            // Tolerances differ by field: HorDistTop accepts anything from -1 to 1, while
            // HorDistBot must lie within -0.590 to -0.588.
            Assert.AreEqual(0, lac.ArrayMdl.HorDistTop, 1);
            Assert.AreEqual(-0.589, lac.ArrayMdl.HorDistBot, .001);
            Assert.AreEqual(12.19, lac.ArrayMdl.VerDistTop, .01);
            Assert.AreEqual(10.94, lac.ArrayMdl.VerDistBot, .01);

            // Only the first venue plane is checked, through the X and Y of its P1F and P2F
            // points, each within 0.01.
            Assert.AreEqual(3.048, lac.VenueMdl.VenuePlanes[0].P1F.X, 0.01);
            Assert.AreEqual(0.000, lac.VenueMdl.VenuePlanes[0].P1F.Y, 0.01);
            Assert.AreEqual(38.1, lac.VenueMdl.VenuePlanes[0].P2F.X, 0.01);
            Assert.AreEqual(1.524, lac.VenueMdl.VenuePlanes[0].P2F.Y, 0.01);

            // The default project must carry no suspension point.
            Assert.AreEqual(true, lac.ConfigMdl.SuspensionPoint == SuspensionPointType.None);
        }

        [Test(Author = "Sample Author")]
        [Ignore("The default array's weights come from the real cabinet and frame data; the figures in ELRITRA.Data are estimates (README), so they do not come out")]
        public void FileIO_DefaultFileWeights()
        {
            // Written under whatever units setting InitLac left, then read back under both
            // settings.
            lac.WriteProject(UnitTests.TestFile("UnitTest.MetricDefaultFile.lac3"));
            TestFileReading("UnitTest.MetricDefaultFile.lac3", DefaultFileWeights);
        }

        private void DefaultFileWeights()
        {
            // The three figures agree with each other: 51.73 + 145.46 = 197.19, inside the 0.01
            // tolerance around 197.2.
            Assert.AreEqual(197.2, lac.ConfigMdl.TotalWeight, .01);
            Assert.AreEqual(51.73, lac.ConfigMdl.FrontLoadMetric, .01);
            Assert.AreEqual(145.46, lac.ConfigMdl.RearLoadMetric, .01);
        }

        /// <summary>
        /// Expected values for the sample project, which must hold after opening it under either
        /// units setting.
        /// </summary>
        private void SampleFileValues()
        {
            //// Test Array Data
            Assert.AreEqual(0, lac.ArrayMdl.HorDistTop, .01);
            Assert.AreEqual(-1.527, lac.ArrayMdl.HorDistBot, .01);

            Assert.AreEqual(12.19, lac.ArrayMdl.VerDistTop, .01);
            Assert.AreEqual(7.33, lac.ArrayMdl.VerDistBot, .01);

            // A tolerance of 0.1 accepts an Angle from -12.0 to -11.8.
            Assert.AreEqual(-11.9, lac.ArrayMdl.Angle, .1);
        

            //// Test Venue Data
            Assert.AreEqual(9.14, lac.VenueMdl.VenuePlanes[0].P1F.X, 0.01);
            Assert.AreEqual(3.048, lac.VenueMdl.VenuePlanes[0].P1F.Y, 0.01);
            Assert.AreEqual(27.43, lac.VenueMdl.VenuePlanes[0].P2F.X, 0.01);
            Assert.AreEqual(4.57, lac.VenueMdl.VenuePlanes[0].P2F.Y, 0.01);
           
            //// Test Config Data
            Assert.AreEqual(0, lac.ConfigMdl.CableWeight, .1);
            // With a 0.1 tolerance, AttachmentPointSpan passes for values from 0.65 to 0.85.
            Assert.AreEqual(0.75, lac.ConfigMdl.AttachmentPointSpan, .1);
            Assert.AreEqual(4.86, lac.ConfigMdl.ArrayHeight, .1);
            Assert.AreEqual(1.85, lac.ConfigMdl.ArrayDepth, .1);
            Assert.AreEqual(1000, lac.ConfigMdl.DesignFactor, .1);

            Assert.AreEqual(185, lac.ConfigMdl.FrontLoadMetric, 1);
            Assert.AreEqual(582, lac.ConfigMdl.RearLoadMetric, 1);
            // Front and rear loads sum to the total: 185 + 582 = 767, within 1 of 767.1.
            Assert.AreEqual(767.1, lac.ConfigMdl.TotalWeight, 1);
        }

    }
}
