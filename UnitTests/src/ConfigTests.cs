/*
 * Exercises LAC's configuration: suspension-point flags, front/rear/total loads and limits in
 * metric and imperial units, attachment-point changes, and text formatting under different
 * cultures. Each test starts from a fresh LAC and MainVM built by Init. Several tests open a
 * sample project, toggle UnitsChange, and compare model values, which stay metric across unit
 * switches, with view-model values shown in the user's unit. Tests that change
 * CultureInfo.CurrentCulture save it first and set it back at the end. A QR-code data checker and
 * the QrFields enum describe the comma-separated field layout of the builder's output.
 */
using System;
using System.Globalization;
using System.Linq;
using ELRITRA;
using LAC3;
using LACModel;
using LACUtilities;
using NUnit.Framework;

namespace UnitTests
{
    [Category("Wpf")] // InitMainVM loads LAC3's MainVM/MainWindow (WPF), which Mono cannot run
    class ConfigTests
    {
        private LAC lac;
        private MainVM mainVM;

        [SetUp]
        public void Init() {
            lac = UnitTests.InitLac();
            mainVM = UnitTests.InitMainVM(lac);
        }

        [Test(Author = "Alex Morgan")]
        public void Config_DualPointSuspension() {
		    // Index 0 of SuspensionPoints is the single-point choice, so the single check is true
		    // and the dual front/back check is false.
		    lac.ConfigVM.SuspensionPoints.Index = 0;
		    Assert.IsTrue(lac.ConfigVM.IsSingleSuspensionPoint());
		    Assert.IsTrue(!lac.ConfigVM.IsDualFrontBackSuspensionPoint());
	    }

	    [Test(Author = "Alex Morgan")]
	    public void Config_SinglePointSuspension() {
		    // Index 1 gives the reverse of the test above: dual front/back is true and single is
		    // false.
		    lac.ConfigVM.SuspensionPoints.Index = 1;
		    Assert.IsTrue(!lac.ConfigVM.IsSingleSuspensionPoint());
		    Assert.IsTrue(lac.ConfigVM.IsDualFrontBackSuspensionPoint());
	    }

	    [Test(Author = "Alex Morgan")]
        public void Config_UnitChanges() {

            // Saved so it can be restored at the end; otherwise later tests on the same thread
            // would run under en-US.
            var ci = CultureInfo.CurrentCulture;
            
            // The same open-and-check sequence runs first under fr-FR, which writes a comma as the
            // decimal separator, and then under en-US.
            lac.MarkDirty(false);
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");

	        lac.OpenProject(UnitTests.TestFile("S25 w V20 Susp.lac3"), true);
            lac.UnitsChange(true); //feet = ft-in
            Assert.AreEqual(true, lac.UnitsFeet); //imperial
	        // Common checks run in both unit modes because model values stay metric; only the
	        // view-model checks differ between imperial and metric.
	        TestUnitCommon();
	        TestUnitImperial();

	        lac.UnitsChange(false);
            Assert.AreEqual(false, lac.UnitsFeet); //metric
	        TestUnitCommon();
	        TestUnitMetric();

            // The dirty flag is cleared on both sides of NewProject, so the second OpenProject
            // starts from a fresh, unmodified project under the new culture.
            lac.MarkDirty(false);
            lac.NewProject();
            lac.MarkDirty(false);

            CultureInfo.CurrentCulture = new CultureInfo("en-US");

	        lac.OpenProject(UnitTests.TestFile("S25 w V20 Susp.lac3"), true);
            lac.UnitsChange(true); //feet = ft-in
            Assert.AreEqual(true, lac.UnitsFeet); //imperial
	        TestUnitCommon();
	        TestUnitImperial();

	        lac.UnitsChange(false);
            Assert.AreEqual(false, lac.UnitsFeet); //metric
	        TestUnitCommon();
	        TestUnitMetric();

            // Restores the culture saved at the start of the test.
            CultureInfo.CurrentCulture = ci;
        }

        /// <summary>
        /// Holds in either unit mode for this project. Model loads, weight, angle and dimensions
        /// stay metric, and the design factor reads 1000 with the text "Invalid CoG".
        /// </summary>
        private void TestUnitCommon() {
	        Assert.AreEqual(186, this.lac.ConfigMdl.FrontLoadMetric, 1);
	        Assert.AreEqual(582, this.lac.ConfigMdl.RearLoadMetric, 1);
	        Assert.AreEqual(767.9142, this.lac.ConfigMdl.TotalWeight, 1);
	        Assert.AreEqual(-11.9, this.lac.ArrayMdl.Angle, 0.1);
	        Assert.AreEqual(0, this.lac.ConfigMdl.CableWeight, 0.1);
	        Assert.AreEqual(0, this.lac.ConfigVM.CableWeight.Value, 0.1);
	        Assert.AreEqual(1000, this.lac.ConfigVM.DesignFactor.Value, 0.1);
	        Assert.AreEqual(0.754, this.lac.ConfigMdl.AttachmentPointSpan, 0.1);
	        Assert.AreEqual(4.860, this.lac.ConfigMdl.ArrayHeight, 0.1);
	        Assert.AreEqual(1.851741, this.lac.ConfigMdl.ArrayDepth, 0.1);
	        Assert.AreEqual(1000, this.lac.ConfigMdl.DesignFactor, 0.1);
	        Assert.AreEqual("Invalid CoG", this.lac.ConfigVM.DesignFactor.Text);
        }

        /// <summary>
        /// Metric loads match the model's metric loads within 1, e.g. front 185 against
        /// FrontLoadMetric 186. The span's number is checked in every culture through
        /// NumberWithoutUnits. Exact strings are checked only under en-US, because fr-FR would
        /// write 0,75.
        /// </summary>
        private void TestUnitMetric() {
	        Assert.AreEqual(185, this.lac.ConfigVM.FrontLoad, 1);
	        Assert.AreEqual(582, this.lac.ConfigVM.RearLoad, 1);
	        Assert.AreEqual(767, this.lac.ConfigVM.TotalLoad, 1);
	        Assert.AreEqual(0.754, this.lac.ConfigVM.AttachmentPointSpan.Text.NumberWithoutUnits(), 0.1);
	        Assert.AreEqual("0 kg", this.lac.ConfigVM.CableWeight.Text);
	        if (CultureInfo.CurrentCulture.Name == "en-US")
	        {
		        Assert.AreEqual("0.75 m", this.lac.ConfigVM.AttachmentPointSpan.Text);
		        Assert.AreEqual("4.86 m", this.lac.ConfigVM.ArrayHeightText.Text);
		        Assert.AreEqual("1.85 m", this.lac.ConfigVM.ArrayDepthText.Text);
	        }
        }

        /// <summary>
        /// Imperial loads are the metric ones times the weight factor, e.g. 185 × 2.2046 ≈ 408 and
        /// 582 × 2.2046 ≈ 1283. Lengths appear in feet: 0.754 m ≈ 2.5' and 4.86 m ≈ 15.9'.
        /// </summary>
        private void TestUnitImperial() {
	        Assert.AreEqual(408, this.lac.ConfigVM.FrontLoad, 1);
	        Assert.AreEqual(1283, this.lac.ConfigVM.RearLoad, 1);
	        Assert.AreEqual(1691, this.lac.ConfigVM.TotalLoad, 1);
	        Assert.AreEqual(2.5, this.lac.ConfigVM.AttachmentPointSpan.Text.NumberWithoutUnits(), 0.1);
	        Assert.AreEqual("0 lbs", this.lac.ConfigVM.CableWeight.Text);
	        if (CultureInfo.CurrentCulture.Name == "en-US")
	        {
		        Assert.AreEqual("2.5'", this.lac.ConfigVM.AttachmentPointSpan.Text);
		        Assert.AreEqual("15.9'", this.lac.ConfigVM.ArrayHeightText.Text);
		        Assert.AreEqual("6.1'", this.lac.ConfigVM.ArrayDepthText.Text);
	        }
        }

        [Test(Author = "Alex Morgan")]
        public void Config_Loads_and_attachment_points()
        {
	        // Relies on the default project built by Init: an S8 cluster with a single suspension
	        // point.
	        Assert.AreEqual(ClusterType.S8,lac.ArrayMdl.ClusterType);
	        lac.UnitsChange(true); //feet = ft-in
	        Assert.AreEqual(true, lac.OptionsMdl.IsImperial);
	        // Weights shown in imperial are scaled by this factor, e.g. the metric total 197 gives
	        // 197 × 2.2046 ≈ 434.3, within 0.75 of 435.
	        Assert.AreEqual(2.2046000957489014, lac.WtConv, 0.01);

	        Assert.AreEqual(true, lac.ConfigMdl.SuspensionPoint == SuspensionPointType.SINGLE);
	        // The front list maps index n to value n+1 (0→1, later 2→3), while the rear list maps
	        // n to n+3 (12→15, later 7→10). The two combo lists therefore start at different
	        // values.
	        Assert.AreEqual(0, lac.ConfigVM.FrontAttachPoint.Index);
	        Assert.AreEqual(1, lac.ConfigVM.FrontAttachPoint.IntValue);
	        Assert.AreEqual("1", lac.ConfigVM.FrontAttachPoint.Value);

	        Assert.AreEqual(12, lac.ConfigVM.RearAttachPoint.Index);
	        Assert.AreEqual(15, lac.ConfigVM.RearAttachPoint.IntValue);
	        Assert.AreEqual("15", lac.ConfigVM.RearAttachPoint.Value); //15ft

	        // Switching units back and forth twice checks that the total does not drift; it
	        // returns to 197 kg and 435 lbs each time.
	        lac.UnitsChange(false); //feet = meters
	        Assert.AreEqual(197, lac.ConfigVM.TotalLoad, 1); //89.2669

	        lac.UnitsChange(true); //feet = ft-in
	        Assert.AreEqual(435, lac.ConfigVM.TotalLoad, 0.75);

	        lac.UnitsChange(false); //feet = meters
	        Assert.AreEqual(197, lac.ConfigVM.TotalLoad, 1); //89.2669
	        Assert.AreEqual(52, lac.ConfigVM.FrontLoad, 0.75); //23.585 
	        Assert.AreEqual(145, lac.ConfigVM.RearLoad, 0.75);//65.6815 

	        lac.UnitsChange(true); //feet = ft-in
	        Assert.AreEqual(435, lac.ConfigVM.TotalLoad, 0.75); //197.424 actual in excel: 196.4788
	        Assert.AreEqual(114, lac.ConfigVM.FrontLoad, 0.75);
	        Assert.AreEqual(321, lac.ConfigVM.RearLoad, 0.75);

	        //make an attachment point change
	        lac.ConfigVM.FrontAttachPoint.IntValue = 3;

	        // Setting IntValue also updates Index and Value. Moving the front point from 1 to 3
	        // shifts load between points, front 114→132 and rear 321→303 lbs, while the total
	        // stays 435.
	        Assert.AreEqual(2, lac.ConfigVM.FrontAttachPoint.Index);
	        Assert.AreEqual(3, lac.ConfigVM.FrontAttachPoint.IntValue);
	        Assert.AreEqual("3", lac.ConfigVM.FrontAttachPoint.Value);
	        Assert.AreEqual(132, lac.ConfigVM.FrontLoad, 1);
	        Assert.AreEqual(303, lac.ConfigVM.RearLoad, 1);
	        Assert.AreEqual(435, lac.ConfigVM.TotalLoad, 1);

	        // Moving the rear point from 15 to 10 shifts load rearward: front 132→69 and rear
	        // 303→366 lbs, with the total still 435.
	        lac.ConfigVM.RearAttachPoint.IntValue = 10;

	        Assert.AreEqual(7, lac.ConfigVM.RearAttachPoint.Index);
	        Assert.AreEqual(10, lac.ConfigVM.RearAttachPoint.IntValue);
	        Assert.AreEqual("10", lac.ConfigVM.RearAttachPoint.Value);
	        Assert.AreEqual(69, lac.ConfigVM.FrontLoad, 0.75);
	        Assert.AreEqual(366, lac.ConfigVM.RearLoad, 0.75);
	        Assert.AreEqual(435, lac.ConfigVM.TotalLoad, 0.75);
        }

        [Test(Author = "Alex Morgan")]
        public void Config_Loads_DJSynotec() {

	        // Model loads and limits are read in both unit modes to confirm they stay metric.
	        // Imperial user-unit limits are model limits times the factor, e.g. 11161 × 2.2046 ≈
	        // 24606.
	        lac.OpenProject(UnitTests.TestFile("DJ Synotec Show LAC-III V2.lac3"), true);
	        lac.UnitsChange(true); //feet = ft-in

	        Assert.AreEqual(915, lac.ConfigMdl.FrontLoadMetric, 1);
	        Assert.AreEqual(342, lac.ConfigMdl.RearLoadMetric, 1);
	        Assert.AreEqual(2017, lac.ConfigVM.FrontLoad, 1);
	        Assert.AreEqual(754, lac.ConfigVM.RearLoad, 1);
	        Assert.AreEqual(2771, lac.ConfigVM.TotalLoad, 1);
	        Assert.AreEqual(24606, lac.ConfigVM.FrontLimitUserUnits, 1);
	        Assert.AreEqual(26990, lac.ConfigVM.RearLimitUserUnits, 1);
	        Assert.AreEqual(11161, lac.ConfigMdl.FrontLimit, 1);
	        Assert.AreEqual(12242, lac.ConfigMdl.RearLimit, 1);
	        // In metric, the user-unit loads and limits equal the model's metric values.
	        lac.UnitsChange(false); //feet = meters
	        Assert.AreEqual(915, lac.ConfigMdl.FrontLoadMetric, 1);
	        Assert.AreEqual(342, lac.ConfigMdl.RearLoadMetric, 1);
	        Assert.AreEqual(915, lac.ConfigVM.FrontLoad, 1);
	        Assert.AreEqual(342, lac.ConfigVM.RearLoad, 1);
	        Assert.AreEqual(1257, lac.ConfigVM.TotalLoad, 1);
	        Assert.AreEqual(11161, lac.ConfigVM.FrontLimitUserUnits, 1);
	        Assert.AreEqual(12242, lac.ConfigVM.RearLimitUserUnits, 1);
	        Assert.AreEqual(11161, lac.ConfigMdl.FrontLimit, 1);
	        Assert.AreEqual(12242, lac.ConfigMdl.RearLimit, 1);
        }

        [Test(Author = "Alex Morgan")]
        public void Config_Loads_Default()
        {
	        // The same loads and limits are asserted before and after the top-frame setting
	        // changes, so the frame choice must not alter them.
	        compare_loads();

	        // Each key is found by searching FrameDict's values for the frame type. If no entry
	        // matches, FirstOrDefault yields the default key.
	        lac.ConfigVM.ArrayFrameTop.Value =
		        ConfigVM.FrameDict.FirstOrDefault(c => c.Value == FrameCtrlType.F0).Key;
	        //case "30"
	        lac.ConfigVM.ArrayFrameTop.Value =
		        ConfigVM.FrameDict.FirstOrDefault(c => c.Value == FrameCtrlType.F30).Key;

	        compare_loads();
        }

        /// <summary>
        /// Asserts the default project's metric model loads and limits, then the view-model figures
        /// in imperial, then in metric. It ends in metric mode, so a second call starts from the
        /// same unit state. Limits convert like loads, e.g. 6457 × 2.2046 ≈ 14236.
        /// </summary>
        private void compare_loads()
        {
	        //from ECN
	        Assert.AreEqual(51.7, lac.ConfigMdl.FrontLoadMetric, 1);
	        Assert.AreEqual(145.5, lac.ConfigMdl.RearLoadMetric, 1);
	        Assert.AreEqual(7438, lac.ConfigMdl.FrontLimit, 1);
	        Assert.AreEqual(6457, lac.ConfigMdl.RearLimit, 1);
	        lac.UnitsChange(true); //feet = ft-in
	        Assert.AreEqual(114, lac.ConfigVM.FrontLoad, 1);
	        Assert.AreEqual(321, lac.ConfigVM.RearLoad, 1);
	        Assert.AreEqual(16400, lac.ConfigVM.FrontLimitUserUnits, 1);
	        Assert.AreEqual(14236, lac.ConfigVM.RearLimitUserUnits, 1);
	        lac.UnitsChange(false); //feet = meters
	        Assert.AreEqual(52, lac.ConfigVM.FrontLoad, 1);
	        Assert.AreEqual(145, lac.ConfigVM.RearLoad, 1);
	        Assert.AreEqual(7438, lac.ConfigVM.FrontLimitUserUnits, 1);
	        Assert.AreEqual(6457, lac.ConfigVM.RearLimitUserUnits, 1);
        }

        [Test(Author = "Alex Morgan")]
        public void Config_QRCode_AllDecimals()
        {
	        // Saved and restored because each loop pass switches CurrentCulture.
	        var ci = CultureInfo.CurrentCulture;

	        new ConfigQrCodeBuilder(this.lac.ConfigVM, this.lac);
	        // Opens the same project under German, French and US cultures, the first two writing a
	        // comma as the decimal separator, and toggles units each time. Every pass must load a
	        // non-empty cabinet list.
	        foreach (var s in new[] { "de-DE", "fr-FR", "en-US" })
	        {
		        lac.MarkDirty(false);
		        lac.NewProject();
		        CultureInfo.CurrentCulture = new CultureInfo(s);
		        lac.MarkDirty(false);
		        lac.OpenProject(UnitTests.TestFile("S25 w V20 Susp.lac3"), true);
		        Assert.AreNotEqual(0, lac.ArrayVM.CabinetList.Count);
		        lac.UnitsChange(true); //feet = ft-in
		        lac.UnitsChange(false); //feet = meters
	        }

	        CultureInfo.CurrentCulture = ci;
        }

        /// <summary>
        /// Splits the builder's output on commas and checks the layout given by QrFields. The split
        /// must yield exactly Count fields. Real-valued fields carry a '.' and integer fields none,
        /// and unused box and cabinet slots hold "-". It then prints each field with its kind.
        /// </summary>
        private void CheckProjectForAllDecimals(ConfigQrCodeBuilder qrCodeBuilder)
        {
	        var strs = qrCodeBuilder.BuildQRCodeData().Split(new []{ ',' }).ToList();
	        // A comma inside any field value would add an extra field and fail this count.
	        Assert.AreEqual((int)QrFields.Count, strs.Count);

            //in LAC3 there are only undecimalized comma-separated integers, so this test might not have much left in it
            Assert.IsFalse(strs.Any(c => c.Contains(",")));
	        Assert.IsTrue(strs[0].Contains(".")); //-11.90 (It's a float) 
	        Assert.IsFalse(strs[2].Contains("."));
	        Assert.IsFalse(strs[3].Contains("."));
	        Assert.AreEqual(lac.ConfigVM.ExtBarLoc.Index, int.Parse(strs[4])); //2 (It's a comboBox index)
	        Assert.AreEqual(lac.ConfigVM.SuspensionPoints.Index, int.Parse(strs[5])); //0 (It's a comboBox index)
	        Assert.IsFalse(strs[6].Contains("."));
	        Assert.AreEqual(lac.ConfigVM.ExtBarPos.Index, int.Parse(strs[7])); //0 (It's a comboBox index)
	        Assert.IsFalse(strs[8].Contains("."));
	        Assert.IsTrue(strs[9].Contains(".")); //0.00 (It's a float)
	        Assert.IsTrue(strs[10].Contains(".")); //365.00 (It's a float)
	        Assert.IsTrue(strs.Skip((int)QrFields.PinPosStart).Take(lac.ArrayMdl.NumBoxes).Any(c => c.Contains("."))); //0.27,0.80,1.33,1.85,2.38,2.90 (those are valid floats)
	        // Pin positions occupy 24 slots, indexes 11 to 34. The first NumBoxes must parse as
	        // numbers under the invariant culture, and the rest must be "-".
	        for (var c = 0; c < 24; c++)
	        {
		        var s = strs[c + (int)QrFields.PinPosStart];
		        if (c < lac.ArrayMdl.NumBoxes) {// (floats)
			        Assert.IsTrue(double.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out double d));
		        } else {
			        Assert.AreEqual("-", s);
		        }
	        }
	        //CabinetType is int
	        for (var c = 0; c < 25; c++)
	        {
		        // Cabinet types take 25 slots, indexes 35 to 59, and are bounded by
		        // ConfigVM.CabinetList rather than NumBoxes.
		        if (c < lac.ConfigVM.CabinetList.Count)
		        {
			        Assert.IsFalse(strs[c + (int)QrFields.CabinetTypeStart].Contains("."));
		        }
		        else
		        {
			        Assert.AreEqual("-", strs[c + (int) QrFields.CabinetTypeStart]);
		        }
	        }

	        Assert.IsFalse(strs[(int)QrFields.ArrayFrontPoint].Contains(".")); //0 (It's a comboBox index)
	        Assert.IsFalse(strs[(int)QrFields.ArrayRearPoint].Contains(".")); //7 (It's a comboBox index)
	        Assert.IsTrue(strs[(int)QrFields.ArrayHeight].Contains(".")); //143.00 (It's a float)
	        Assert.IsTrue(strs[(int)QrFields.ArrayDepth].Contains(".")); //367.85 (It's a float)
	        Assert.IsTrue(strs[(int)QrFields.FrontLoad].Contains(".")); //186.12 (It's a float)
	        Assert.IsTrue(strs[(int)QrFields.RearLoad].Contains(".")); //181.44 (It's a float)
	        Assert.IsTrue(strs[(int)QrFields.TotalWeight].Contains(".")); //367.56 (It's a float)
	        Assert.IsTrue(strs[(int)QrFields.AttachmentPointSpan].Contains(".")); //2.20 (It's a float)
	        Assert.IsTrue(strs[(int)QrFields.VerDistTop].Contains(".")); //14.13 (It's a float)
	        Assert.IsTrue(strs[(int)QrFields.VerDistBottom].Contains(".")); //11.26 (It's a float)

	        // Circuiting fills the last 24 slots, indexes 71 to 94, and every entry is an integer.
	        Assert.IsTrue(strs.Skip((int)QrFields.Circuiting).Take(24).All(c => !c.Contains(".")));

	        // These lists only label the printout below. Name and Location fall in neither list
	        // nor any block range, so they print as unknown.
	        var realFields = new[]
	        {
		        QrFields.Version, QrFields.FirstActual, QrFields.LastActual, QrFields.ArrayHeight, QrFields.ArrayDepth,
		        QrFields.FrontLoad, QrFields.RearLoad, QrFields.TotalWeight, QrFields.AttachmentPointSpan,
		        QrFields.VerDistTop, QrFields.VerDistBottom
	        };
	        var intFields = new[]
	        {
		        QrFields.FrontPoint, QrFields.RearPoint, QrFields.ExtBarLoc, QrFields.SuspensionPoints,
		        QrFields.TopFrameIndex, QrFields.ExtBarPos, QrFields.BottomFrameIndex, QrFields.ArrayFrontPoint,
		        QrFields.ArrayRearPoint
	        };
	        for (var c = 0; c < (int)QrFields.Count; c++)
	        {
		        // Placeholder slots are skipped, so only filled fields are printed.
		        if (strs[c] == "-")
		        {
			        continue;
		        }

		        if (intFields.Contains((QrFields)c))
		        {
			        Console.WriteLine(c + ": (int) " + strs[c]);
		        }
		        else if (realFields.Contains((QrFields)c))
		        {
			        Console.WriteLine(c + ": (real) " + strs[c]);
		        }
		        else if ((int)QrFields.PinPosStart <= c && c < (int)QrFields.CabinetTypeStart)
		        {
			        Console.WriteLine(c + ": (pinpos real) " + strs[c]);
		        }
		        else if ((int)QrFields.CabinetTypeStart <= c && c < (int)QrFields.ArrayFrontPoint)
		        {
			        Console.WriteLine(c + ": (type int) " + strs[c]);
		        }
		        else if ((int)QrFields.Circuiting <= c && c < (int)QrFields.Count)
		        {
			        Console.WriteLine(c + ": (circuiting int) " + strs[c]);
		        }
		        else
		        {
			        Console.WriteLine(c + ": (unknown) " + strs[c]);
		        }
	        }
        }
        
        /// <summary>
        /// Members without explicit values count from 0 to 10. Later members mark the start of
        /// fixed-size blocks, so PinPosStart to CabinetTypeStart spans 24 slots and
        /// CabinetTypeStart to ArrayFrontPoint spans 25.
        /// </summary>
        private enum QrFields
        {
	        Version,
	        Name,
	        FrontPoint,
	        RearPoint,
	        ExtBarLoc,
	        SuspensionPoints,
	        TopFrameIndex,
	        ExtBarPos,
	        BottomFrameIndex,
	        FirstActual,
	        LastActual,
	        PinPosStart = 11,
	        CabinetTypeStart = 35,
	        ArrayFrontPoint = 60,
	        ArrayRearPoint = 61,
	        ArrayHeight = 62,
	        ArrayDepth = 63,
	        FrontLoad = 64,
	        RearLoad = 65,
	        TotalWeight = 66,
	        AttachmentPointSpan = 67,
	        VerDistTop = 68,
	        VerDistBottom = 69,
	        Location = 70,
	        Circuiting = 71,
	        /// <summary>
	        /// Used both as the expected number of fields and as one past the last circuiting slot.
	        /// </summary>
	        Count = 95, //11 + 24 + 25 + 11 + 24
        }
    }
}
