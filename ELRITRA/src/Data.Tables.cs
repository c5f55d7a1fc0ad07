using System;
using System.Collections.Generic;
using System.Linq;
using LACModel;

namespace ELRITRA
{
    public partial class Data
    {
        #region Ground-stack position tables
        // Tilt (degrees) and pin text of ground-stack positions 1 to 8, indexed by the box model
        // number (ArrayModel.GetBoxModelNum).
        public readonly float[] GSPosition1A = { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f };
        public readonly float[] GSPosition2A = { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };
        public readonly float[] GSPosition3A = { 2f, 2f, 2f, 2f, 2f, 2f, 2f, 2f };
        public readonly float[] GSPosition4A = { 3f, 3f, 3f, 3f, 3f, 3f, 3f, 3f };
        public readonly float[] GSPosition5A = { 4f, 4f, 4f, 4f, 4f, 4f, 4f, 4f };
        public readonly float[] GSPosition6A = { 5f, 5f, 5f, 5f, 5f, 5f, 5f, 5f };
        public readonly float[] GSPosition7A = { 6f, 6f, 6f, 6f, 6f, 6f, 6f, 6f };
        public readonly float[] GSPosition8A = { 7f, 7f, 7f, 7f, 7f, 7f, 7f, 7f };
        public readonly string[] GSPosition1P = { "1", "1", "1", "1", "1", "1", "1", "1" };
        public readonly string[] GSPosition2P = { "2", "2", "2", "2", "2", "2", "2", "2" };
        public readonly string[] GSPosition3P = { "3", "3", "3", "3", "3", "3", "3", "3" };
        public readonly string[] GSPosition4P = { "4", "4", "4", "4", "4", "4", "4", "4" };
        public readonly string[] GSPosition5P = { "5", "5", "5", "5", "5", "5", "5", "5" };
        public readonly string[] GSPosition6P = { "6", "6", "6", "6", "6", "6", "6", "6" };
        public readonly string[] GSPosition7P = { "7", "7", "7", "7", "7", "7", "7", "7" };
        public readonly string[] GSPosition8P = { "8", "8", "8", "8", "8", "8", "8", "8" };
        // Angle (degrees) between the last two boxes with the lower pin in hole 1 and the upper
        // pin in hole 19, by box model number.
        public readonly float[] Lopin1_Uppin19 = { 10f, 10f, 10f, 10f, 10f, 10f, 10f, 10f };
        #endregion

        #region Top frame hole chart
        // Hole positions of the A12 bar (20 holes) and the A8 bar (15 holes), in the frame.
        public readonly float[] FrameChartTopHolesX_A12 = Enumerable.Range(0, 20).Select(i => 0.05f + i * 0.0254f).ToArray();
        public readonly float[] FrameChartTopHolesY_A12 = Enumerable.Repeat(0.045f, 20).ToArray();
        public readonly float[] FrameChartTopHolesX_A8 = Enumerable.Range(0, 15).Select(i => 0.04f + i * 0.0254f).ToArray();
        public readonly float[] FrameChartTopHolesY_A8 = Enumerable.Repeat(0.04f, 15).ToArray();

        // The 11 main-bar holes of the top frame, measured back from the front end (so zero or
        // negative), and the heights of the main bar row [0] and the extension bar row [1].
        public float[] FrameChartTopHolesX { get; private set; } = new float[11];
        public float[] FrameChartTopHolesY { get; private set; } = new float[2];
        // Height and depth (m) of the top frame drawn in the frame panel.
        public float TopFrameHeight { get; private set; }
        public float TopFrameDepth { get; private set; }

        /// <summary>
        /// Fills the top frame hole chart and size for the top rigging on boxType: hole 1 sits
        /// Hole1Inset back, the others follow at HoleSpacing, with the wider AF gap between holes 5
        /// and 6 (after hole 6 when reversed). A short frame has six holes. A ground stack has the
        /// frame under the array, so its rows lie below.
        /// </summary>
        public void FrameChartTopHolesInit(bool groundStack, Rigging riggingTop, bool reversed, BoxTypes boxType, int extBarLocation)
        {
            bool shortFrame = riggingTop == Rigging.SubFrame || riggingTop == Rigging.TopShortFrame;
            float[] x = new float[11];
            x[0] = -Hole1Inset;
            for (int i = 1; i < 11; i++)
            {
                bool afGap = !shortFrame && (reversed ? i == 6 : i == 5);
                x[i] = x[i - 1] - (afGap ? AFHole6_7Spacing : HoleSpacing);
            }
            FrameChartTopHolesX = x;

            float sign = groundStack ? -1f : 1f;
            float barRow = extBarLocation == 1 ? HoleSpacing : -HoleSpacing;
            FrameChartTopHolesY = new float[] { sign * Hole1Height, sign * (Hole1Height + barRow) };

            TopFrameHeight = getValueForDimension(boxType, shortFrame ? BoxDimension_.SF_FRAME_HEIGHT : BoxDimension_.AF_FRAME_HEIGHT);
            TopFrameDepth = getValueForDimension(boxType, shortFrame ? BoxDimension_.SF_FRAME_DEPTH : BoxDimension_.AF_FRAME_DEPTH);
        }
        #endregion

        #region Suspension modes and accessories
        /// <summary>
        /// Suspension modes a flown system offers, the first being the default (as in the frame
        /// seed data). Systems not listed have no mode choice.
        /// </summary>
        public static readonly Dictionary<SystemTypes, List<SuspensionMode>> SuspensionModeMap = new Dictionary<SystemTypes, List<SuspensionMode>>()
        {
            { SystemTypes.VTX_V20, new List<SuspensionMode> { SuspensionMode.Tension, SuspensionMode.Compression } },
            { SystemTypes.VTX_25_II, new List<SuspensionMode> { SuspensionMode.Tension } },
            { SystemTypes.VTX_25_II_CS, new List<SuspensionMode> { SuspensionMode.Compression } },
            { SystemTypes.VTX_S25, new List<SuspensionMode> { SuspensionMode.Tension, SuspensionMode.Compression } },
            { SystemTypes.VTX_S28, new List<SuspensionMode> { SuspensionMode.Tension } },
        };

        /// <summary>
        /// Bottom frame written into the rigging QR code for an accessory that is not tied to the
        /// frame control.
        /// </summary>
        public static readonly Dictionary<AccessoryType, FrameCtrlType> AccessoryBottomFrameMap = new Dictionary<AccessoryType, FrameCtrlType>()
        {
            { AccessoryType.None, FrameCtrlType.NoFrame },
            { AccessoryType.A12BasePlate, FrameCtrlType.A12BP },
            { AccessoryType.A8BasePlate, FrameCtrlType.A8_BP_GND },
            { AccessoryType.SeriesA6Base, FrameCtrlType.A6_BP_GND },
            { AccessoryType.SRX906_BasePlate, FrameCtrlType.SRX_906LA_BP },
            { AccessoryType.SRX906_BasePlate_LA, FrameCtrlType.SRX_906LA_BP },
            { AccessoryType.SRX910_BasePlate_LA, FrameCtrlType.SRX_910LA_BP },
            { AccessoryType.B28_SoundBase, FrameCtrlType.B28GND },
            { AccessoryType.B18_S_SoundBase, FrameCtrlType.B1GND },
            { AccessoryType.A12VT, FrameCtrlType.A12VTGND },
            { AccessoryType.Series28VT, FrameCtrlType.B28VT },
            { AccessoryType.DF, FrameCtrlType.V20DF },
            { AccessoryType.A12_SoundBaseFlyBar, FrameCtrlType.A12SBFrame },
            { AccessoryType.A8_SoundBaseFlyBar, FrameCtrlType.A8SBFrame },
            { AccessoryType.A6_SoundBaseFlyBar, FrameCtrlType.A6SBFrame },
            { AccessoryType.B28_S_FlyBar, FrameCtrlType.B28Frame },
            { AccessoryType.B28_T_FlyBar, FrameCtrlType.B28Frame },
        };

        /// <summary>
        /// What an accessory offers: its name, the angles (degrees) it can be set to, the default
        /// one, and whether it follows the frame angle of the array instead.
        /// </summary>
        public class AccessoryConfiguration
        {
            public AccessoryConfiguration(string description, List<float> possibleAngles, float defaultAngle, bool isMappedToBottomFrame)
            {
                Description = description;
                PossibleAngles = possibleAngles;
                DefaultAngle = defaultAngle;
                IsMappedToBottomFrame = isMappedToBottomFrame;
            }

            public string Description { get; }
            public List<float> PossibleAngles { get; }
            public float DefaultAngle { get; }
            public bool IsMappedToBottomFrame { get; }
            public bool HaveVariableAngle { get { return PossibleAngles.Count > 1; } }
        }

        /// <summary>
        /// The configuration of each accessory type; the indexer gives null for a type that has
        /// none.
        /// </summary>
        public class AccessoryConfigurationCollection
        {
            public static AccessoryConfigurationCollection Instance { get; } = new AccessoryConfigurationCollection();

            private readonly Dictionary<AccessoryType, AccessoryConfiguration> _configurations = new Dictionary<AccessoryType, AccessoryConfiguration>();

            private AccessoryConfigurationCollection()
            {
                List<float> none = new List<float> { 0f };
                List<float> plate = Steps(0f, 10f, 1f);
                List<float> bracket = Steps(-15f, 15f, 5f);
                Add("None", none, 0f, false, AccessoryType.None, AccessoryType.Undefined);
                Add("Base Plate", plate, 0f, true, AccessoryType.A12BasePlate, AccessoryType.A8BasePlate, AccessoryType.SeriesA6Base,
                    AccessoryType.SRX906_BasePlate, AccessoryType.SRX906_BasePlate_LA, AccessoryType.SRX910_BasePlate_LA);
                Add("Sound Base", plate, 0f, true, AccessoryType.B28_SoundBase, AccessoryType.B18_S_SoundBase);
                Add("Fly Bar", plate, 0f, true, AccessoryType.A12_SoundBaseFlyBar, AccessoryType.A8_SoundBaseFlyBar, AccessoryType.A6_SoundBaseFlyBar,
                    AccessoryType.B28_S_FlyBar, AccessoryType.B28_T_FlyBar, AccessoryType.B18_S_FlyBar, AccessoryType.B18_T_FlyBar, AccessoryType.SUBFLYBAR);
                Add("Vertical Transport", plate, 0f, true, AccessoryType.A12VT, AccessoryType.Series28VT);
                Add("Distributed Fill", Steps(0f, 20f, 5f), 0f, false, AccessoryType.DF);
                Add("Tilt Bracket", bracket, 0f, false, AccessoryType.B10_TILT_BRACKET, AccessoryType.B20T_TILT_BRACKET, AccessoryType.HF2_TILT_BRACKET);
                Add("Wedge", new List<float> { 5f }, 5f, false, AccessoryType.Wedge);
                Add("Gooseneck", Steps(0f, 30f, 5f), 0f, false, AccessoryType.Gooseneck);
                Add("Rigging Frame", none, 0f, true, AccessoryType.RiggingFrame);
                Add("Underhung", none, 0f, false, AccessoryType.Underhung_Truss_w_BSBase, AccessoryType.Underhung_w__BSBase, AccessoryType.Underhung_w_Struts);
                Add("Cover Kit", none, 0f, false, AccessoryType.COVER_KIT_X1_SRX906P, AccessoryType.COVER_KIT_SRX906LA, AccessoryType.COVER_KIT_X1,
                    AccessoryType.COVER_KIT_X1_L, AccessoryType.COVER_KIT_X2, AccessoryType.COVER_KIT_X2_L);
                Add("Add-on", none, 0f, false, AccessoryType.ACCESSORY_ADDON, AccessoryType.Boss, AccessoryType.JPTS);
                Add("3D Printable", Steps(0f, 10f, 1f), 0f, false, AccessoryType.Accessory_3D_Printable);
            }

            public AccessoryConfiguration this[AccessoryType type]
            {
                get
                {
                    AccessoryConfiguration configuration;
                    return _configurations.TryGetValue(type, out configuration) ? configuration : null;
                }
            }

            private void Add(string description, List<float> angles, float defaultAngle, bool mapped, params AccessoryType[] types)
            {
                foreach (AccessoryType type in types)
                {
                    _configurations[type] = new AccessoryConfiguration(description, angles, defaultAngle, mapped);
                }
            }

            private static List<float> Steps(float from, float to, float step)
            {
                List<float> result = new List<float>();
                for (float a = from; a <= to + step / 2f; a += step)
                {
                    result.Add((float)Math.Round(a, 2));
                }
                return result;
            }
        }
        #endregion

        #region Box dimensions
        private static readonly Dictionary<BoxTypes, Dictionary<BoxDimension_, object>> BoxDimensions = CreateBoxDimensions();

        /// <summary>
        /// The given dimension of a box type (m, kg or radians), 0 when the type has none.
        /// </summary>
        public static float getValueForDimension(BoxTypes boxType, BoxDimension_ dimension)
        {
            float value;
            TryGetFloat(boxType, dimension, out value);
            return value;
        }

        /// <summary>
        /// Text dimensions such as BLOCK_NOTE; false when the box type has no such text.
        /// </summary>
        public static bool getValueForDimension(BoxTypes boxType, BoxDimension_ dimension, out string value)
        {
            Dictionary<BoxDimension_, object> dimensions;
            object found = null;
            bool ok = BoxDimensions.TryGetValue(boxType, out dimensions) && dimensions.TryGetValue(dimension, out found) && found is string;
            value = ok ? (string)found : string.Empty;
            return ok;
        }

        /// <summary>
        /// The given dimension of a box type; false (and 0) when the type has none.
        /// </summary>
        public bool getValueForDimension(BoxTypes boxType, BoxDimension_ dimension, out float value)
        {
            return TryGetFloat(boxType, dimension, out value);
        }

        /// <summary>
        /// All dimensions of a box type (empty when it has none).
        /// </summary>
        public static Dictionary<BoxDimension_, object> getBoxDimensionsForType(BoxTypes boxType)
        {
            Dictionary<BoxDimension_, object> dimensions;
            return BoxDimensions.TryGetValue(boxType, out dimensions)
                ? new Dictionary<BoxDimension_, object>(dimensions)
                : new Dictionary<BoxDimension_, object>();
        }

        private static bool TryGetFloat(BoxTypes boxType, BoxDimension_ dimension, out float value)
        {
            Dictionary<BoxDimension_, object> dimensions;
            object found = null;
            bool ok = BoxDimensions.TryGetValue(boxType, out dimensions) && dimensions.TryGetValue(dimension, out found) && found is float;
            value = ok ? (float)found : 0f;
            return ok;
        }

        /// <summary>
        /// A box of the given height, width, depth (m) and weight (kg), with a bar that moves
        /// extBarShift (m) per position. The centre of gravity sits 45% back at half height;
        /// the array frame (AF) and short frame (SF) scale with the box.
        /// </summary>
        private static Dictionary<BoxDimension_, object> Box(float height, float width, float depth, float weight, float extBarShift)
        {
            return new Dictionary<BoxDimension_, object>()
            {
                { BoxDimension_.HEIGHT, height },
                { BoxDimension_.WIDTH, width },
                { BoxDimension_.DEPTH, depth },
                { BoxDimension_.WEIGHT, weight },
                { BoxDimension_.HALF_ANGLE_DRAFT, (float)Math.Atan(0.05 * height / depth) },
                { BoxDimension_.CG_DEPTH, 0.45f * depth },
                { BoxDimension_.CG_HEIGHT, 0.5f * height },
                { BoxDimension_.AF_FRAME_HEIGHT, 0.25f * height },
                { BoxDimension_.AF_FRAME_DEPTH, 1.1f * depth },
                { BoxDimension_.SF_FRAME_HEIGHT, 0.2f * height },
                { BoxDimension_.SF_FRAME_DEPTH, 0.6f * depth },
                { BoxDimension_.AF_OFF_SET_DEPTH, 0.05f * depth },
                { BoxDimension_.REV_AF_OFF_SET_DEPTH, 0.05f * depth },
                { BoxDimension_.REV_SF_OFF_SET_DEPTH, 0.4f * depth },
                { BoxDimension_.AF_CG_DEPTH, 0.55f * depth },
                { BoxDimension_.SF_CG_DEPTH, 0.3f * depth },
                { BoxDimension_.SF_REAR_HOLE_DEPTH, 0.55f * depth },
                { BoxDimension_.AF_FRAME_WEIGHT, 0.4f * weight },
                { BoxDimension_.SF_FRAME_WEIGHT, 0.2f * weight },
                { BoxDimension_.EXT_BAR_SHIFT, extBarShift },
                { BoxDimension_.X_OFFSET, 0.02f * depth },
                { BoxDimension_.FRONT_OFFSET, 0.03f * depth },
                { BoxDimension_.FRONT_X_OFFSET, 0.03f * depth },
                { BoxDimension_.FRONT_X_REVERSE, 0.97f * depth },
                { BoxDimension_.FRONT_Y_REVERSE, height },
            };
        }

        private static Dictionary<BoxTypes, Dictionary<BoxDimension_, object>> CreateBoxDimensions()
        {
            // Extension bar steps: 2.5" on the V25, 3" on the V20, 12 and 15 mm on the SRX900 frames.
            var v25 = Box(0.40f, 1.20f, 0.70f, 90f, 0.0635f);
            var v20 = Box(0.30f, 1.00f, 0.55f, 60f, 0.0762f);
            var a12 = Box(0.36f, 1.05f, 0.50f, 55f, 0.0254f);
            var a8 = Box(0.25f, 0.75f, 0.40f, 30f, 0.0254f);
            var a6 = Box(0.20f, 0.60f, 0.35f, 20f, 0.0254f);
            var b28 = Box(0.60f, 1.05f, 0.85f, 110f, 0.0254f);
            var b18 = Box(0.55f, 0.75f, 0.80f, 70f, 0.0254f);
            var b15 = Box(0.45f, 0.60f, 0.65f, 45f, 0.0254f);
            return new Dictionary<BoxTypes, Dictionary<BoxDimension_, object>>()
            {
                { BoxTypes.VTX_V25_II, v25 },
                { BoxTypes.VTX_V25_II_CS, Box(0.40f, 1.20f, 0.75f, 100f, 0.0635f) },
                { BoxTypes.VTX_A12, a12 },
                { BoxTypes.VTX_A12W, Box(0.36f, 1.05f, 0.50f, 57f, 0.0254f) },
                { BoxTypes.VTX_V20, v20 },
                { BoxTypes.VTX_V20BA, Box(0.30f, 1.00f, 0.55f, 62f, 0.0762f) },
                { BoxTypes.VTX_S28, Box(0.60f, 1.20f, 1.05f, 150f, 0.0635f) },
                { BoxTypes.VTX_S25, Box(0.60f, 1.20f, 0.90f, 125f, 0.0635f) },
                { BoxTypes.VTX_G28, Box(0.60f, 1.20f, 1.05f, 150f, 0.0635f) },
                { BoxTypes.VT_4886, Box(0.30f, 0.90f, 0.45f, 40f, 0.0254f) },
                { BoxTypes.VT_4883, Box(0.25f, 0.60f, 0.35f, 25f, 0.0254f) },
                { BoxTypes.VTX_A8, a8 },
                { BoxTypes.VTX_B18, b18 },
                { BoxTypes.VTX_B28, b28 },
                { BoxTypes.VTX_A6, a6 },
                { BoxTypes.VTX_B15, b15 },
                { BoxTypes.VTX_B15G, b15 },
                { BoxTypes.SRX906LA, Box(0.30f, 0.60f, 0.45f, 30f, 0.012f) },
                { BoxTypes.SRX910LA, Box(0.40f, 0.70f, 0.55f, 45f, 0.015f) },
                { BoxTypes.SRX918S, Box(0.55f, 0.60f, 0.70f, 60f, 0.015f) },
                { BoxTypes.SRX928S, Box(0.60f, 1.10f, 0.75f, 90f, 0.015f) },
                // Older names the rigging code uses for the same boxes.
                { BoxTypes.V25, v25 },
                { BoxTypes.V20, v20 },
                { BoxTypes.A12, a12 },
                { BoxTypes.A8, a8 },
                { BoxTypes.CABINET_A12AF_SRX, a12 },
                { BoxTypes.SpeakerBoxV25, v25 },
                { BoxTypes.SpeakerBoxV20, v20 },
                { BoxTypes.SpeakerBoxA12, a12 },
                { BoxTypes.SpeakerBoxA8SB, a8 },
                { BoxTypes.SpeakerBoxA8T, a8 },
                { BoxTypes.SpeakerBoxA6, a6 },
                { BoxTypes.SpeakerBoxA6SEB, a6 },
                { BoxTypes.SpeakerBoxB28, b28 },
                { BoxTypes.SpeakerBoxB18, b18 },
                { BoxTypes.SpeakerBoxB15, b15 },
            };
        }
        #endregion
    }
}
