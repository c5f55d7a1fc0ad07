/*
 * NUnit tests for the configuration view model (ConfigVM). Each test takes a fresh ConfigVM from
 * UnitTests.InitLac, drives one system type or frame through its setter methods, and then checks
 * the resulting pickers: whether each is enabled and visible, how many options it offers and which
 * value or model value it holds. Where a test calls several setters, the order matters.
 * SetConfigOptions (or Init) sets up the pickers for the system, and the narrower setters and
 * change handlers then change that state. Two tests build their own LAC instead of using the one
 * from SetUp, because they need a different array or access to the array model.
 */
using LACModel;

using NUnit.Framework;

using System;
using ELRITRA;

namespace UnitTests
{
    /// <summary>
    /// There is no [TestFixture] attribute; NUnit still finds the class through its [Test] methods.
    /// </summary>
    class ConfigVMTests
    {
        /// <summary>
        /// SetUp reassigns this before every test, so no picker state carries over from one test to
        /// the next. A8_MF_frame_falls_back_to_a_suspension_point_it_offers overwrites it again
        /// with a ConfigVM built from different InitLac arguments.
        /// </summary>
        ConfigVM ConfigVM;

        [SetUp]
        public void Init()
        {
            // InitLac is called here with no arguments.
            // A8_MF_frame_falls_back_to_a_suspension_point_it_offers passes explicit ones when it
            // needs another array.
            ConfigVM = UnitTests.InitLac().ConfigVM;
        }

        [Test(Author = "Jane Doe")]
        public void Test_SetConfigOptions_A8()
        {
            // The five SetConfigOptions tests make a table by system type. A8 and A12 differ only
            // in FrameOrientation.IsVisible. V20 offers two suspension modes. V25_II shows one
            // mode it does not let the user change. V25_II_CS also cuts the suspension points down
            // to one disabled option.
            SystemTypes systemType = SystemTypes.A8_SA_EU;

            ConfigVM.SetConfigOptions(systemType);

            // For A8 the suspension mode picker is both hidden and disabled, and its single
            // option, None, is the model value.
            Assert.IsNotNull(ConfigVM.SuspensionModes, "SuspensionModes is NULL");
            Assert.AreEqual(false, ConfigVM.SuspensionModes.IsEnabled, "SuspensionModes IsEnabled is TRUE");
            Assert.AreEqual(false, ConfigVM.SuspensionModes.IsVisible, "SuspensionModes IsVisible is FALSE");
            Assert.IsNotNull(ConfigVM.SuspensionModes.Options, " SuspensionModesOptions is NULL");
            Assert.AreEqual(1, ConfigVM.SuspensionModes.Options.Count, "SuspensionModes Options count not 1");
            Assert.AreEqual(SuspensionMode.None, ConfigVM.SuspensionModes.ModelValue, "SuspensionModes is not Tension");

            // The suspension point picker stays enabled with four options, and Dual-Point
            // Front-Back is the selected text.
            Assert.IsNotNull(ConfigVM.SuspensionPoints, "SuspensionPoints is NULL");
            Assert.AreEqual(true, ConfigVM.SuspensionPoints.Enabled, "SuspensionPoints is Disabled");
            Assert.IsNotNull(ConfigVM.SuspensionPoints.Options, "SuspensionPoints Options is NULL");
            Assert.AreEqual(4, ConfigVM.SuspensionPoints.Options.Count, "SuspensionPoints Options count is not 4");
            Assert.AreEqual("Dual-Point Front-Back", ConfigVM.SuspensionPoints.Value, "SuspensionPoints value is not Dual-Point Front-Back");

            Assert.IsNotNull(ConfigVM.FrameOrientation, "FrameOrientation is NULL");
            // Orientation is hidden for A8 while its model value is still Normal. A12 below
            // differs only here, with IsVisible true.
            Assert.AreEqual(false, ConfigVM.FrameOrientation.IsVisible, "FrameOrientation is Visible");
            Assert.AreEqual(FrameOrientationType.Normal, ConfigVM.FrameOrientation.ModelValue, "FrameOrientation is Visible");
        }

        [Test(Author = "Jane Doe")]
        public void Test_SetConfigOptions_A12()
        {
            SystemTypes systemType = SystemTypes.A12_SA_EU;

            ConfigVM.SetConfigOptions(systemType);

            Assert.IsNotNull(ConfigVM.SuspensionModes, "SuspensionModes is NULL");
            Assert.AreEqual(false, ConfigVM.SuspensionModes.IsEnabled, "SuspensionModes IsEnabled is TRUE");
            Assert.AreEqual(false, ConfigVM.SuspensionModes.IsVisible, "SuspensionModes IsVisible is FALSE");
            Assert.IsNotNull(ConfigVM.SuspensionModes.Options, " SuspensionModesOptions is NULL");
            Assert.AreEqual(1, ConfigVM.SuspensionModes.Options.Count, "SuspensionModes Options count not 1");
            Assert.AreEqual(SuspensionMode.None, ConfigVM.SuspensionModes.ModelValue, "SuspensionModes is not Tension");

            Assert.IsNotNull(ConfigVM.SuspensionPoints, "SuspensionPoints is NULL");
            Assert.AreEqual(true, ConfigVM.SuspensionPoints.Enabled, "SuspensionPoints is Disabled");
            Assert.IsNotNull(ConfigVM.SuspensionPoints.Options, "SuspensionPoints Options is NULL");
            Assert.AreEqual(4, ConfigVM.SuspensionPoints.Options.Count, "SuspensionPoints Options count is not 4");
            Assert.AreEqual("Dual-Point Front-Back", ConfigVM.SuspensionPoints.Value, "SuspensionPoints value is not Dual-Point Front-Back");

            Assert.IsNotNull(ConfigVM.FrameOrientation, "FrameOrientation is NULL");
            Assert.AreEqual(true, ConfigVM.FrameOrientation.IsVisible, "FrameOrientation is Visible");
            Assert.AreEqual(FrameOrientationType.Normal, ConfigVM.FrameOrientation.ModelValue, "FrameOrientation is not Normal");
        }

        [Test(Author = "Jane Doe")]
        public void Test_SetConfigOptions_V20()
        {
            SystemTypes systemType = SystemTypes.V20_SA_EU;

            ConfigVM.SetConfigOptions(systemType);

            Assert.IsNotNull(ConfigVM.SuspensionModes, "SuspensionModes is NULL");
            // V20 is the only system in this table whose mode picker is both visible and enabled.
            // It offers two options, with Tension selected.
            Assert.AreEqual(true, ConfigVM.SuspensionModes.IsEnabled, "SuspensionModes IsEnabled is TRUE");
            Assert.AreEqual(true, ConfigVM.SuspensionModes.IsVisible, "SuspensionModes IsVisible is FALSE");
            Assert.IsNotNull(ConfigVM.SuspensionModes.Options, " SuspensionModesOptions is NULL");
            Assert.AreEqual(2, ConfigVM.SuspensionModes.Options.Count, "SuspensionModes Options count not 1");
            Assert.AreEqual(SuspensionMode.Tension, ConfigVM.SuspensionModes.ModelValue, "SuspensionModes is not Tension");

            Assert.IsNotNull(ConfigVM.SuspensionPoints, "SuspensionPoints is NULL");
            Assert.AreEqual(true, ConfigVM.SuspensionPoints.Enabled, "SuspensionPoints is Disabled");
            Assert.IsNotNull(ConfigVM.SuspensionPoints.Options, "SuspensionPoints Options is NULL");
            Assert.AreEqual(4, ConfigVM.SuspensionPoints.Options.Count, "SuspensionPoints Options count is not 4");
            Assert.AreEqual("Dual-Point Front-Back", ConfigVM.SuspensionPoints.Value, "SuspensionPoints value is not Dual-Point Front-Back");

            Assert.IsNotNull(ConfigVM.FrameOrientation, "FrameOrientation is NULL");
            Assert.AreEqual(false, ConfigVM.FrameOrientation.IsVisible, "FrameOrientation is Visible");
            Assert.AreEqual(FrameOrientationType.Normal, ConfigVM.FrameOrientation.ModelValue, "FrameOrientation is not Normal");
        }

        [Test(Author = "Jane Doe")]
        public void Test_SetConfigOptions_V25_II()
        {
            SystemTypes systemType = SystemTypes.V25_II_SA_EU;

            ConfigVM.SetConfigOptions(systemType);

            Assert.IsNotNull(ConfigVM.SuspensionModes, "SuspensionModes is NULL");
            // Visible but disabled, with a single option: the user sees Tension but cannot switch
            // it.
            Assert.AreEqual(false, ConfigVM.SuspensionModes.IsEnabled, "SuspensionModes IsEnabled is TRUE");
            Assert.AreEqual(true, ConfigVM.SuspensionModes.IsVisible, "SuspensionModes IsVisible is FALSE");
            Assert.IsNotNull(ConfigVM.SuspensionModes.Options, " SuspensionModesOptions is NULL");
            Assert.AreEqual(1, ConfigVM.SuspensionModes.Options.Count, "SuspensionModes Options count not 1");
            Assert.AreEqual(SuspensionMode.Tension, ConfigVM.SuspensionModes.ModelValue, "SuspensionModes is not Tension");

            Assert.IsNotNull(ConfigVM.SuspensionPoints, "SuspensionPoints is NULL");
            Assert.AreEqual(true, ConfigVM.SuspensionPoints.Enabled, "SuspensionPoints is Disabled");
            Assert.IsNotNull(ConfigVM.SuspensionPoints.Options, "SuspensionPoints Options is NULL");
            Assert.AreEqual(4, ConfigVM.SuspensionPoints.Options.Count, "SuspensionPoints Options count is not 4");
            Assert.AreEqual("Dual-Point Front-Back", ConfigVM.SuspensionPoints.Value, "SuspensionPoints value is not Dual-Point Front-Back");

            Assert.IsNotNull(ConfigVM.FrameOrientation, "FrameOrientation is NULL");
            Assert.AreEqual(false, ConfigVM.FrameOrientation.IsVisible, "FrameOrientation is Visible");
            Assert.AreEqual(FrameOrientationType.Normal, ConfigVM.FrameOrientation.ModelValue, "FrameOrientation is not Normal");
        }

        [Test(Author = "Jane Doe")]
        public void Test_SetConfigOptions_V25_II_CS()
        {
            SystemTypes systemType = SystemTypes.V25_II_CS_EU;

            ConfigVM.SetConfigOptions(systemType);

            // The CS variant holds Compression as its only mode. Compare Test_V20_SuspensionMode,
            // where choosing Compression gives the same single disabled suspension point option.
            Assert.IsNotNull(ConfigVM.SuspensionModes, "SuspensionModes is NULL");
            Assert.AreEqual(false, ConfigVM.SuspensionModes.IsEnabled, "SuspensionModes IsEnabled is TRUE");
            Assert.AreEqual(true, ConfigVM.SuspensionModes.IsVisible, "SuspensionModes IsVisible is FALSE");
            Assert.IsNotNull(ConfigVM.SuspensionModes.Options, " SuspensionModesOptions is NULL");
            Assert.AreEqual(1, ConfigVM.SuspensionModes.Options.Count, "SuspensionModes Options count not 1");
            Assert.AreEqual(SuspensionMode.Compression, ConfigVM.SuspensionModes.ModelValue, "SuspensionModes is not Compression");

            Assert.IsNotNull(ConfigVM.SuspensionPoints, "SuspensionPoints is NULL");
            // Here the suspension point picker is disabled and drops from four options to one, but
            // its value keeps the same Dual-Point Front-Back text.
            Assert.AreEqual(false, ConfigVM.SuspensionPoints.Enabled, "SuspensionPoints is Enabled");
            Assert.IsNotNull(ConfigVM.SuspensionPoints.Options, "SuspensionPoints Options is NULL");
            Assert.AreEqual(1, ConfigVM.SuspensionPoints.Options.Count, "SuspensionPoints Options count is not 1");
            Assert.AreEqual("Dual-Point Front-Back", ConfigVM.SuspensionPoints.Value, "SuspensionPoints value is not Dual-Point Front-Back");

            Assert.IsNotNull(ConfigVM.FrameOrientation, "FrameOrientation is NULL");
            Assert.AreEqual(false, ConfigVM.FrameOrientation.IsVisible, "FrameOrientation is Visible");
            Assert.AreEqual(FrameOrientationType.Normal, ConfigVM.FrameOrientation.ModelValue, "FrameOrientation is not NORMAL");
        }

        [Test(Author = "Jane Doe")]
        public void Test_A12_FrameOrientation()
        {
            // No SetConfigOptions runs first, so this checks the state that SetFrameOrientation
            // leaves on its own: after it, the picker reads as visible and holds the orientation
            // that was passed in.
            FrameCtrlType frameCtrlType = FrameCtrlType.LL_50HZ_WFE;
            FrameOrientationType frameOrientationType = FrameOrientationType.Reverse;

            ConfigVM.SetFrameOrientation(frameCtrlType, frameOrientationType);

            Assert.IsNotNull(ConfigVM.FrameOrientation, "FrameOrientation is NULL");
            Assert.AreEqual(true, ConfigVM.FrameOrientation.IsVisible, "FrameOrientation is not Visible");
            Assert.AreEqual(FrameOrientationType.Reverse, ConfigVM.FrameOrientation.ModelValue, "FrameOrientation is not Reverse");
            // A12EBReversed is true after Reverse is set, so the flag tracks the orientation set
            // here.
            Assert.AreEqual(true, ConfigVM.A12EBReversed, "FrameOrientation A12EBReversed is FALSE");
        }

        [Test(Author = "Jane Doe")]
        public void Test_A12_FrameOrientation_SelectionChanged()
        {
            SystemTypes systemType = SystemTypes.A12_SA_EU;
            FrameCtrlType frameCtrlType = FrameCtrlType.LL_50HZ_WFE;
            FrameOrientationType frameOrientationType = FrameOrientationType.Reverse;

            // The order is options for A12 first, then the orientation, then the change handler,
            // which is invoked directly.
            ConfigVM.SetConfigOptions(systemType);
            ConfigVM.SetFrameOrientation(frameCtrlType, frameOrientationType);
            ConfigVM.FrameOrientation_Changed(systemType);

            Assert.IsNotNull(ConfigVM.FrameOrientation, "FrameOrientation is NULL");
            Assert.AreEqual(true, ConfigVM.FrameOrientation.IsVisible, "FrameOrientation is not Visible");
            Assert.AreEqual(FrameOrientationType.Reverse, ConfigVM.FrameOrientation.ModelValue, "FrameOrientation is not Reverse");
            Assert.AreEqual(true, ConfigVM.A12EBReversed, "FrameOrientation A12EBReversed is FALSE");

            // Once the handler has run with Reverse on A12, ExtBarLoc offers a single option,
            // Front.
            Assert.AreEqual(1, ConfigVM.ExtBarLoc.Options.Count, "FrameOrientation ExtBarLoc Options Count is not 1");
            Assert.AreEqual("Front", ConfigVM.ExtBarLoc.Value, "FrameOrientation ExtBarLoc value not FRONT");
        }

        /// <summary>
        /// A VTX system takes the top frames of its family: Init selects the V25 array frame and
        /// fills the pickers with that frame's rig points, front 1 to 8 and rear 2 to 9.
        /// </summary>
        [Test]
        public void Test_Init_V25_II_FrameAndRigPoints()
        {
            // Init is used here rather than SetConfigOptions, and it selects the top frame and
            // fills the attach point pickers.
            ConfigVM.Init(SystemTypes.V25_II_SA_EU);

            Assert.AreEqual(FrameCtrlType.V25Frame, ConfigVM.ArrayFrameTop.ModelValue);
            Assert.AreEqual(Rigging.V25_Gnd, ConfigVM.Model.RiggingTop);
            Assert.AreEqual(8, ConfigVM.FrontAttachPoint.Options.Count);
            // Attach point options are strings, so the first front point is compared as "1", not
            // as a number.
            Assert.AreEqual("1", ConfigVM.FrontAttachPoint.Options[0]);
            Assert.AreEqual(8, ConfigVM.RearAttachPoint.Options.Count);
            Assert.AreEqual("2", ConfigVM.RearAttachPoint.Options[0]);
        }

        [Test(Author = "Jane Doe")]
        public void Test_V20_SuspensionMode()
        {
            SystemTypes systemType = SystemTypes.V20_SA_EU;
            SuspensionMode suspensionMode = SuspensionMode.Compression;

            // Order: SetConfigOptions gives V20 its two modes, SetSuspensionModes switches to
            // Compression, and only then does SetSuspensionPoints rebuild the points for that
            // mode. With the default Tension there are four enabled point options
            // (Test_SetConfigOptions_V20). After Compression there is one disabled option.
            ConfigVM.SetConfigOptions(systemType);
            ConfigVM.SetSuspensionModes(systemType, suspensionMode);
            ConfigVM.SetSuspensionPoints(systemType);

            Assert.IsNotNull(ConfigVM.SuspensionModes, "SuspensionModes is NULL");
            Assert.AreEqual(true, ConfigVM.SuspensionModes.IsEnabled, "SuspensionModes IsEnabled is TRUE");
            Assert.AreEqual(true, ConfigVM.SuspensionModes.IsVisible, "SuspensionModes IsVisible is FALSE");
            Assert.IsNotNull(ConfigVM.SuspensionModes.Options, " SuspensionModesOptions is NULL");
            Assert.AreEqual(2, ConfigVM.SuspensionModes.Options.Count, "SuspensionModes Options count not 1");
            Assert.AreEqual(SuspensionMode.Compression, ConfigVM.SuspensionModes.ModelValue, "SuspensionModes is not Tension");

            Assert.IsNotNull(ConfigVM.SuspensionPoints, "SuspensionPoints is NULL");
            Assert.AreEqual(false, ConfigVM.SuspensionPoints.Enabled, "SuspensionPoints is NULL");
            Assert.IsNotNull(ConfigVM.SuspensionPoints.Options, "SuspensionPoints Options is NULL");
            Assert.AreEqual(1, ConfigVM.SuspensionPoints.Options.Count, "SuspensionPoints Options count is not 1");
            Assert.AreEqual("Dual-Point Front-Back", ConfigVM.SuspensionPoints.Value, "SuspensionPoints value is not Dual-Point Front-Back");
        }

        /// <summary>
        /// An A6 base plate tilted 8 to 10 degrees, past the rows of its chart, is left out of the
        /// Config drawing instead of stopping it.
        /// </summary>
        [Test]
        public void A6_base_plate_at_its_steepest_tilt_is_drawn()
        {
            // A new LAC is built here because the test needs lac.ArrayMdl as well as its ConfigVM.
            LAC lac = UnitTests.InitLac();
            // The accessory belongs to the last speaker, index NumBoxes - 1.
            var plate = lac.ArrayMdl.Speakers[lac.ArrayMdl.NumBoxes - 1].Accessory;
            plate.Value = AccessoryType.SeriesA6Base;
            // 10 degrees is the top of the 8 to 10 range named in the summary.
            plate.AngleValue = 10;
            // CalcBoxes runs before drawing, so the layout includes the accessory type and angle
            // just set.
            lac.ConfigVM.CalcBoxes();
            // The 10 by 10 bitmap only supplies a Graphics to draw on. No pixels are checked; the
            // only assertion is that DrawAdapterFrames does not throw.
            using (var bitmap = new System.Drawing.Bitmap(10, 10))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                Assert.DoesNotThrow(() => lac.ConfigVM.DrawAdapterFrames(graphics, false, 0, 0));
        }

        /// <summary>
        /// The A8 MF frame offers no Dual-Point Front-Back, the A8 systems' default point: the
        /// picker then takes its first point, and the model follows it.
        /// </summary>
        [Test]
        public void A8_MF_frame_falls_back_to_a_suspension_point_it_offers()
        {
            // This replaces the SetUp ConfigVM with one built from a different InitLac call, which
            // passes a BoxTypes.VTX_A8 array.
            ConfigVM = UnitTests.InitLac(4, BoxTypes.VTX_A8, 2).ConfigVM;
            ConfigVM.Init(SystemTypes.A8Control);
            // The frame is chosen through the picker's display text, not through its model value.
            ConfigVM.ArrayFrameTop.Value = "A8 MF";
            ConfigVM.SetConfigOptions(SystemTypes.A8Control); // as a new top cabinet does
            // Index 0 is the fallback point, Single-Point. The model follows it as
            // SuspensionPointType.Normal.
            Assert.AreEqual(0, ConfigVM.SuspensionPoints.Index);
            Assert.AreEqual("Single-Point", ConfigVM.SuspensionPoints.Value);
            Assert.AreEqual(SuspensionPointType.Normal, ConfigVM.Model.SuspensionPoint);
        }
    }
}
