using System.Collections.Generic;
using System.Runtime.InteropServices;
using LACUtilities;

namespace LACModel
{
    /// <summary>
    /// One cabinet slot of the array: its type, splay (pin and degrees), facing, accessory,
    /// level and delay settings, and the geometry BoxesInit computes for it (metres from the top
    /// of the array, angles in radians). A slot with Type None holds no box.
    /// </summary>
    public class SpeakerModel
    {
        /// <summary>
        /// BOX structure definition: the geometry record of one box as the native engine takes it
        /// (SetBoxesCoords), 13 floats in this order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Box
        {
          /// <summary>
          /// SA.
          /// </summary>
          public float SA;

          /// <summary>
          /// Inclination_angle.
          /// </summary>
          public float Inclination_angle;

          /// <summary>
          /// Actual_pointing_angle.
          /// </summary>
          public float Actual_pointing_angle;

          /// <summary>
          /// X_top_of_box.
          /// </summary>
          public float X_top_of_box;

          /// <summary>
          /// Y_top_of_box.
          /// </summary>
          public float Y_top_of_box;

          /// <summary>
          /// X_bottom_of_box.
          /// </summary>
          public float X_bottom_of_box;

          /// <summary>
          /// Y_bottom_of_box.
          /// </summary>
          public float Y_bottom_of_box;

          /// <summary>
          /// X_center_point.
          /// </summary>
          public float X_center_point;

          /// <summary>
          /// Y_center_point.
          /// </summary>
          public float Y_center_point;

          /// <summary>
          /// X_top_of_aperture.
          /// </summary>
          public float X_top_of_aperture;

          /// <summary>
          /// Y_top_of_aperture.
          /// </summary>
          public float Y_top_of_aperture;

          /// <summary>
          /// X_bottom_of_aperture.
          /// </summary>
          public float X_bottom_of_aperture;

          /// <summary>
          /// Y_bottom_of_aperture.
          /// </summary>
          public float Y_bottom_of_aperture;
        }

        public BoxTypes Type = BoxTypes.None;

        /// <summary>
        /// Splay to the box above: the rigging pin index, and the angle in degrees it gives.
        /// </summary>
        public int AngPin;
        public float AngDeg;

        /// <summary>
        /// True when the box faces up (normal hang), false when it is turned over; Polarity
        /// follows it (true is normal polarity).
        /// </summary>
        public bool Orientation = true;
        public bool Polarity = true;

        public AccessoryModel Accessory { get; } = new AccessoryModel();

        /// <summary>
        /// Geometry from BoxesInit: the splay to the box above (SA of the native Box record), the
        /// inclination and actual pointing angle in radians, and the top, bottom and centre
        /// points of the front face.
        /// </summary>
        public float SAngle;
        public float InclinationAngle;
        public float ActualPointingAngle;
        public float XTopOfBox;
        public float YTopOfBox;
        public float XBotOfBox;
        public float YBotOfBox;
        public float XCenterPt => (XTopOfBox + XBotOfBox) / 2;
        public float YCenterPt => (YTopOfBox + YBotOfBox) / 2;

        /// <summary>
        /// Centre of gravity of the box (ArrayModelLogic.CalcXGravityVals).
        /// </summary>
        public float XGravityX;
        public float XGravityY;

        /// <summary>
        /// Half the angle between the top and bottom faces (radians), from the box's dimensions.
        /// </summary>
        public float Draft;

        /// <summary>
        /// Attenuation (dB, 0 or below) and delay (ms) of the box; DelDisp is the delay as shown.
        /// FlownSubDelay is the delay of a flown sub set by the flown-subwoofer calculation.
        /// </summary>
        public float Att;
        public float Del;
        public float DelDisp;
        public float FlownSubDelay;

        public bool IsSub { get { return IsSubBox(Type); } }
        public bool IsREAR { get { return IsREARBox(Type); } }
        public bool IsSpeaker { get { return IsSpeakerBox(Type); } }
        public bool IsV20 { get { return Type == BoxTypes.VTX_V20 || Type == BoxTypes.V20; } }

        /// <summary>
        /// A full-range box (one that goes on top of the subs in a mixed array).
        /// </summary>
        public bool IsTopBox { get { return IsSpeakerBox(Type); } }

        private static readonly HashSet<BoxTypes> SubBoxes = new HashSet<BoxTypes>
        {
            BoxTypes.VTX_S28, BoxTypes.VTX_S28_C, BoxTypes.VTX_S25, BoxTypes.VTX_S25_C, BoxTypes.VTX_G28,
            BoxTypes.VTX_B18, BoxTypes.VTX_B18_C, BoxTypes.VTX_B28, BoxTypes.VTX_B28_C,
            BoxTypes.VTX_B15, BoxTypes.VTX_B15_Front, BoxTypes.VTX_B15_Rear,
            BoxTypes.VTX_B15G, BoxTypes.VTX_B15G_Front, BoxTypes.VTX_B15G_Rear,
            BoxTypes.SRX918S, BoxTypes.SRX918S_Front, BoxTypes.SRX918S_Rear,
            BoxTypes.SRX928S, BoxTypes.SRX928S_Front, BoxTypes.SRX928S_Rear,
            BoxTypes.S28, BoxTypes.S28T, BoxTypes.S25, BoxTypes.S25T, BoxTypes.G28, BoxTypes.G28T,
            BoxTypes.B18T, BoxTypes.B18HA, BoxTypes.B18HB, BoxTypes.B28SH, BoxTypes.B28SL,
            BoxTypes.B15Af, BoxTypes.B15Hf, BoxTypes.B15Ab, BoxTypes.B15Hb, BoxTypes.B15R,
            BoxTypes.V18SW, BoxTypes.C18S, BoxTypes.C18SP, BoxTypes.Sub, BoxTypes.Powered_Sub,
            BoxTypes.V25Sub, BoxTypes.V25SubCardioid, BoxTypes.SRX718S, BoxTypes.SRX728S, BoxTypes.SRX936S,
        };

        /// <summary>
        /// The rear-facing (cardioid) members of a sub stack.
        /// </summary>
        private static readonly HashSet<BoxTypes> RearBoxes = new HashSet<BoxTypes>
        {
            BoxTypes.VTX_S28_C, BoxTypes.VTX_S25_C, BoxTypes.VTX_B18_C, BoxTypes.VTX_B28_C,
            BoxTypes.VTX_B15_Rear, BoxTypes.VTX_B15G_Rear, BoxTypes.SRX918S_Rear, BoxTypes.SRX928S_Rear,
            BoxTypes.V25SubCardioid,
        };

        public static bool IsSubBox(BoxTypes type)
        {
            return SubBoxes.Contains(type);
        }

        public static bool IsREARBox(BoxTypes type)
        {
            return RearBoxes.Contains(type);
        }

        /// <summary>
        /// A real full-range box: not a sub, and not the empty or placeholder types.
        /// </summary>
        public static bool IsSpeakerBox(BoxTypes type)
        {
            return type != BoxTypes.None && type != BoxTypes.BoxTypeZero && type != BoxTypes.UNDEFINED
                && type != BoxTypes.Undefined && type != BoxTypes.INVALID_BOXTYPE && !IsSubBox(type);
        }

        /// <summary>
        /// True when box is of another kind than reference: a sub against a full-range box, or a
        /// rear-facing sub against a front-facing one.
        /// </summary>
        public static bool IsBoxNotSameAs(BoxTypes box, BoxTypes reference)
        {
            return IsSubBox(box) != IsSubBox(reference) || IsREARBox(box) != IsREARBox(reference);
        }
    }
}
