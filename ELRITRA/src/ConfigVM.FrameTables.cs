/*
 * Holds the static lookup tables and small helper types that ConfigVM uses to describe frames and
 * rigging. Each system type maps to the lists of top and bottom frame types it offers. Each frame
 * type maps to the riggings it allows, and some frame types map to their dimensions, offsets and
 * hole count. The tables are built once when the class is first used and are shared by every
 * instance. Two static flags and a QR-code state enum complete the shared state.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Windows.Threading;

using EQGraphControl;

using LACModel;
using LACUtilities;

using System.Windows.Interop;
using System.IO.Compression;

namespace ELRITRA
{
    public partial class ConfigVM : VMBase
    {
        /// <summary>
        /// Maps each frame type to the riggings it supports, in listed order, with between one and
        /// three per frame; for example V20EB2xFrame gives V20_EB_2, V20_EB_2_34 and
        /// V20EB_2_Custom. Readonly fixes only the dictionary reference, so entries can still be
        /// added or changed at run time. Frame types with no key here, such as V20EBRevFrame or
        /// A12EBBackFrame, throw KeyNotFoundException from the indexer, and TryGetValue returns
        /// false for them.
        /// </summary>
        public static readonly Dictionary<FrameCtrlType, List<Rigging>> FrameToRiggingMap = new Dictionary<FrameCtrlType, List<Rigging>>()
        {
            {FrameCtrlType.NoFrame, new List<Rigging> {Rigging.NoRigging}},
            {FrameCtrlType.V25Frame, new List<Rigging> {Rigging.V25_Gnd} },
            {FrameCtrlType.V25EBFrame, new List<Rigging> {Rigging.EB_1, Rigging.EB_1_27} },
            {FrameCtrlType.V25EB2xFrame, new List<Rigging> {Rigging.EB_2, Rigging.EB_2_34} },
            {FrameCtrlType.V20Frame, new List<Rigging> {Rigging.V20_Gnd} },
            {FrameCtrlType.V20EBFrame, new List<Rigging> {Rigging.V20_EB_1, Rigging.V20_EB_1_27} },
            {FrameCtrlType.V20EB2xFrame, new List<Rigging> {Rigging.V20_EB_2, Rigging.V20_EB_2_34, Rigging.V20EB_2_Custom} },
            {FrameCtrlType.V20FieldTest, new List<Rigging> {Rigging.V20_Field_Test} },
            {FrameCtrlType.V20FieldTestEB, new List<Rigging> {Rigging.V20_Field_Test_EB_1, Rigging.V20_Field_Test_EB_1_27} },
            {FrameCtrlType.V20FieldTest2XEB, new List<Rigging> {Rigging.V20_Field_Test_EB_2, Rigging.V20_Field_Test_EB_2_34} },
            {FrameCtrlType.V20PB, new List<Rigging> {Rigging.V20_Field_Test_PB} },
            {FrameCtrlType.V20PBEB, new List<Rigging> {Rigging.V20_PB_EB_1_27} },
            {FrameCtrlType.VT25PB, new List<Rigging> {Rigging.VT25_PB_Disc_Tri_Gnd} },
            {FrameCtrlType.V25PBAF, new List<Rigging> {Rigging.V25_PB_AF_Disc_Tri_Gnd} },
            {FrameCtrlType.V25PB_EB, new List<Rigging> {Rigging.V25_PB_EB_1_27} },
            {FrameCtrlType.VT48AFFrame, new List<Rigging> {Rigging.VT48_AF_Gnd} },
            {FrameCtrlType.VT48SFFrame, new List<Rigging> {Rigging.VT48_Gnd} },
            {FrameCtrlType.V25EB2XFRFrame, new List<Rigging> {Rigging.EB2_FR_35_25x2} },
            {FrameCtrlType.V20DF, new List<Rigging> {Rigging.V20_DF} },
            {FrameCtrlType.V20DF_EB, new List<Rigging> {Rigging.V20_DF_EB} },
            {FrameCtrlType.A12Frame, new List<Rigging> {Rigging.A12_Gnd, Rigging.A12_Gnd_37_25, Rigging.A12_Gnd_37_25_25 } },
            {FrameCtrlType.A12SBFrame, new List<Rigging> {Rigging.A12_SB_Gnd} },
            {FrameCtrlType.A12VTGND, new List<Rigging> {Rigging.A12_VT_Gnd} },
            {FrameCtrlType.A8Frame, new List<Rigging> {Rigging.A8_Gnd} },
            {FrameCtrlType.A8MFFrame, new List<Rigging> {Rigging.A8_MF_Gnd} },
            {FrameCtrlType.A8SBFrame, new List<Rigging> {Rigging.A8_Gnd_SB} },
            {FrameCtrlType.A8SB_SBFrame, new List<Rigging> {Rigging.A8_SB_Gnd_Type2} },
            {FrameCtrlType.A8AFEB2XFrame, new List<Rigging> {Rigging.A8_EB_25_25} },
            {FrameCtrlType.A12AFEB2XFrame, new List<Rigging> {Rigging.A12EB_37_25_25} },
            {FrameCtrlType.B28Frame, new List<Rigging>(){ Rigging.B28_Gnd_SUB} },
            {FrameCtrlType.B28VT, new List<Rigging>(){ Rigging.B28_VT_SUB_Gnd} },
            {FrameCtrlType.B28GND, new List<Rigging>(){ Rigging.B28_Gnd} },
            { FrameCtrlType.A12BP, new List<Rigging>() { Rigging.A12_BP_Gnd } },           
            { FrameCtrlType.V20BP, new List<Rigging>() { Rigging.V20_BP_BB_Gnd} },
            { FrameCtrlType.A6MFFrame, new List<Rigging>() { Rigging.A6_MF_Gnd} },
            { FrameCtrlType.A6SBFrame, new List<Rigging>() { Rigging.A6_SB_Gnd } },
            { FrameCtrlType.A6SB_SBFrame, new List<Rigging>() { Rigging.A6_SB_Gnd_Type2 } },
            { FrameCtrlType.SRX906LA_AF, new List<Rigging>() { Rigging.SRX906LA_Tethered_Disc_AF }},
            { FrameCtrlType.SRX910LA_AF, new List<Rigging>() { Rigging.SRX910LA_Tethered_Disc_AF } },
            { FrameCtrlType.SRX900_PB, new List<Rigging>() { Rigging.SRX900LA_Tethered_Disc_PB_Gnd } },
        };
       
        /// <summary>
        /// Lists the frame types that can be chosen as the top frame for each system type. A system
        /// type with no key here, such as A12EB2x or SRX915LA, throws from the indexer, so a lookup
        /// must check for the key first.
        /// </summary>
        private static readonly Dictionary<SystemTypes, List<FrameCtrlType>> TopFramesBySystemType = new Dictionary<SystemTypes, List<FrameCtrlType>>()
        {
            {SystemTypes.None, new List<FrameCtrlType>() { FrameCtrlType.NoFrame } },
            {SystemTypes.VT,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame,FrameCtrlType.V25Frame, FrameCtrlType.V25EBFrame, FrameCtrlType.VT48AFFrame, FrameCtrlType.VT48SFFrame, FrameCtrlType.V25EB2xFrame }},
            {SystemTypes.V25EB2x,  new List<FrameCtrlType>() { FrameCtrlType.V25EBFrame, FrameCtrlType.V25EB2XFRFrame } },
            {SystemTypes.V20,  new List<FrameCtrlType>() {  FrameCtrlType.NoFrame,FrameCtrlType.V20Frame, FrameCtrlType.V20EBFrame, FrameCtrlType.V20EB2xFrame}},
            {SystemTypes.ArrayVerticalControl,  new List<FrameCtrlType>() {FrameCtrlType.NoFrame, FrameCtrlType.A12Frame, FrameCtrlType.A12AFEB2XFrame, FrameCtrlType.A12SBFrame}},
            {SystemTypes.V20FRVT,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame,FrameCtrlType.V20Frame, FrameCtrlType.V20EBFrame} },
            {SystemTypes.VTAF,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame,FrameCtrlType.V25Frame, FrameCtrlType.V25EBFrame, FrameCtrlType.VT48AFFrame, FrameCtrlType.VT48SFFrame } },
            {SystemTypes.A8Control,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame,FrameCtrlType.A8Frame, FrameCtrlType.A8MFFrame, FrameCtrlType.A8SBFrame, FrameCtrlType.A8AFEB2XFrame} },
            {SystemTypes.A8EB2x,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame,FrameCtrlType.A8Frame,FrameCtrlType.A8AFEB2XFrame, FrameCtrlType.A8MFFrame, FrameCtrlType.A8SBFrame, FrameCtrlType.A8SB_SBFrame } },
            {SystemTypes.B28,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.B28Frame } },
            {SystemTypes.A6,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.A6MFFrame, FrameCtrlType.A6SBFrame } },
            {SystemTypes.A6EB2x,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.A6MFFrame, FrameCtrlType.A6SBFrame, FrameCtrlType.A6SB_SBFrame } },
            {SystemTypes.SRX906LA,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.SRX906LA_AF }  },
            {SystemTypes.SRX910LA,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.SRX910LA_AF } },
        };

        /// <summary>
        /// Lists the bottom frame types for each system type, kept separate from the top table
        /// because the choices differ. For example, VT offers NoFrame, VT48SFFrame and VT25PB here
        /// but six frames on top.
        /// </summary>
        private static readonly Dictionary<SystemTypes, List<FrameCtrlType>> BottomFramesBySystemType = new Dictionary<SystemTypes, List<FrameCtrlType>>()
        {
            {SystemTypes.None, new List<FrameCtrlType>() { FrameCtrlType.NoFrame } },
            {SystemTypes.VT,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame,  FrameCtrlType.VT48SFFrame, FrameCtrlType.VT25PB } },
            {SystemTypes.V25EB2x,  new List<FrameCtrlType>() {FrameCtrlType.V25PB_EB, FrameCtrlType.V20DF_EB} },
            {SystemTypes.V20,  new List<FrameCtrlType>() { FrameCtrlType.NoFrame,FrameCtrlType.V20PB, FrameCtrlType.V20PBEB} },
            {SystemTypes.ArrayVerticalControl,  new List<FrameCtrlType>() {FrameCtrlType.NoFrame, FrameCtrlType.A12SBFrame}},
            {SystemTypes.A12EB2x,  new List<FrameCtrlType>() {} },
            {SystemTypes.V20FRVT,  new List<FrameCtrlType>() {} },
            {SystemTypes.VTAF,  new List<FrameCtrlType>() {} },
            {SystemTypes.A8Control,  new List<FrameCtrlType>() {FrameCtrlType.NoFrame, FrameCtrlType.A8SBFrame} },
            {SystemTypes.A8EB2x,  new List<FrameCtrlType>() {FrameCtrlType.NoFrame, FrameCtrlType.A8SBFrame} },
            {SystemTypes.B28,  new List<FrameCtrlType>() {FrameCtrlType.NoFrame} },
            {SystemTypes.A6,  new List<FrameCtrlType>() { FrameCtrlType.A6SBFrame } },
            {SystemTypes.A6EB2x,  new List<FrameCtrlType>() {FrameCtrlType.A6SBFrame} },
            {SystemTypes.SRX906LA,  new List<FrameCtrlType>() {  FrameCtrlType.NoFrame, FrameCtrlType.SRX900_PB}  },
            {SystemTypes.SRX910LA,  new List<FrameCtrlType>() {  FrameCtrlType.NoFrame, FrameCtrlType.SRX900_PB} },
            {SystemTypes.SRX915LA,  new List<FrameCtrlType>() {  } },
            {SystemTypes.SRX920LA,  new List<FrameCtrlType>() {} },
        };

        /// <summary>
        /// Holds the drawing bounds for each frame type, in constructor order: right, left, top,
        /// bottom, horizontal offset, vertical offset and hole count. It is not readonly, so the
        /// whole dictionary can be replaced. It includes reverse and forward variants such as
        /// A8EBBackFrame, while many frame types in the rigging map, for example A12Frame and
        /// A8Frame, have no entry.
        /// </summary>
        private static Dictionary<FrameCtrlType, FrameDimensions_> FrameRightLeftTopBottomWithOffsets = new Dictionary<FrameCtrlType, FrameDimensions_>()
        {
            { FrameCtrlType.NoFrame, new FrameDimensions_(0,     0,   0,      0 , 0 ,0 , -1)}, //values not set//
            { FrameCtrlType.VT48SFFrame,new FrameDimensions_(784, .5, 43.282 , 155.282 , -34, -12, -1 )}, // VT48SF Frame
            {FrameCtrlType.VT48AFFrame, new FrameDimensions_( 912.5 , 0.5, 35.698, 109.031, 23  , -8, -1  )}, //VT48AF Frame
            {FrameCtrlType.V20Frame, new FrameDimensions_(368.716,   0,    24.6620 ,    147.86,     -7,  -7, -1 )}, // V20 Frame
            {FrameCtrlType.V20EBRevFrame, new FrameDimensions_(377,   0,    24.6620 ,    147.86,     -7,  -7, -1 )}, // V20 Frame EB Rev
            {FrameCtrlType.V20EBFrame, new FrameDimensions_(735, 358.216, 24.6620 ,    147.86,     -7, -7,   -1)}, // V20 Frame EB FWD
            {FrameCtrlType.V20EB2xFrame, new FrameDimensions_(735, 358.216, 24.6620 ,   147.86,     -7, -7, -1 )}, // V20 Frame EB2x
            { FrameCtrlType.V25Frame, new FrameDimensions_(441.73,  0,     26.739,  122.433 ,  -7,   -7, -1 )}, // V25 Frame
            { FrameCtrlType.V25EBRevFrame, new FrameDimensions_(441.73,  0,     26.739,  122.433 ,  -7,   -7, -1 )}, // V25 Frame EB Rev
            {FrameCtrlType.V25EBFrame, new FrameDimensions_(757.742, 316.012, 26.739 ,   122.433 , -7,  -7, -1)}, // V25 Frame EB FWD
            {FrameCtrlType.V25EB2xFrame, new FrameDimensions_(757.742, 316.012, 26.739 ,   122.433 , -7,  -7, -1)}, //V25 Frame EB FWD 2x
            {FrameCtrlType.V25EB2XFRFrame, new FrameDimensions_(757.742, 316.012, 26.739 ,   122.433 , -7,  -7, -1)}, //EB2_FR
            {FrameCtrlType.A12EBBackFrame,new FrameDimensions_(556.152, 1.152, 19.874, 95.481, -6, -6, -1)}, // A12 Frame EB Rev
            {FrameCtrlType.A12EBForwardFrame,new FrameDimensions_(556.152, 1.152, 19.874, 95.481, -6, -6, -1)}, //A12 frame EB Fwd
            { FrameCtrlType.A8EBBackFrame, new FrameDimensions_(1004.9, 32.9, 62.197, 240.879, 0, -30, 15)},//A8 Frame EB Rev
            { FrameCtrlType.A8EBForwardFrame, new FrameDimensions_(997.9, 31.05, 62.197, 240.879, 0, -33, 15 )}, //A8 Frame EB FWD
            {FrameCtrlType.A8MFBackFrame,new FrameDimensions_(857.368, 19.295, 45, 45, 0, 0, 22 )}, // A8 MF Rev
            {FrameCtrlType.A8MFForwardFrame,new FrameDimensions_(858.19, 18.33, 45, 45, 0, 0, 22 )}, // A8 MF Fwd
            {FrameCtrlType.A6MFBackFrame,new FrameDimensions_(950, 15, 36, 36 ,0, 0 , 30)}, // A6 MF Rev made up numbers
            {FrameCtrlType.A6MFForwardFrame,new FrameDimensions_(945, 12, 36, 36 ,0, 0 , 30)}, // A6 MF Fwd made up numbers
            { FrameCtrlType.SRX906LA_AF_Back, new FrameDimensions_(708, 15, 41, 41, 0, 0 , 18) }, //SRX906LA rev
            { FrameCtrlType.SRX906LA_AF_Forward, new FrameDimensions_(708, 15, 37, 37, 0, 0 , 18) }, //SRX906LA fwd
            { FrameCtrlType.SRX910LA_AF_Back, new FrameDimensions_(718, 10, 38, 38, 0, 0, 18) }, //SRX910LA rev
            { FrameCtrlType.SRX910LA_AF_Forward, new FrameDimensions_(718, 10, 32, 32, 0, 0, 18) }, //SRX910LA fwd
        };

        /// <summary>
        /// An immutable pair of integer bounds; the constructor stores them as given and does not
        /// check that Start &lt;= End.
        /// </summary>
        public class RigPointRange
        {
            public RigPointRange(int start, int end)
            {
                Start = start;
                End = end;
            }
            public int Start { get; }
            public int End { get; }
        }

        /// <summary>
        /// Pairs a lower and a higher rig point range; neither argument is checked, so either may
        /// be null.
        /// </summary>
        public class RigPoints
        {
            public RigPoints(RigPointRange lower, RigPointRange higher)
            {
                Lower = lower;
                Higher = higher;
            }
            public RigPointRange Lower { get; }
            public RigPointRange Higher { get; }
        }

        /// <summary>
        /// A mutable value type. Reading it from the dictionary returns a copy, so setting a field
        /// on that copy does not change the stored entry; the entry must be reassigned for the
        /// change to take effect.
        /// </summary>
        public struct FrameDimensions_
        {
            /// <summary>
            /// numHoles defaults to -1, and the shown entries that have no hole count pass -1
            /// explicitly.
            /// </summary>
            public FrameDimensions_(double right, double left, double top, double bottom, double horizontalOffset, double verticalOffset, int numHoles = -1)
            {
                _right = right;
                _left = left;
                _top = top;
                _bottom = bottom;
                _horizontalOffset = horizontalOffset;
                _verticalOffset = verticalOffset;
                _numHoles = numHoles;
            }

            /// <summary>
            /// Gets the height as bottom minus top. The result is 0 for NoFrame and would be
            /// negative if bottom were less than top.
            /// </summary>
            public double plotHeight()
            {
                return _bottom - _top;
            }

            /// <summary>
            /// Gets the width as right minus left; for V25EBFrame this is 757.742 - 316.012 =
            /// 441.73.
            /// </summary>
            public double plotWidth()
            {
                return _right - _left;
            }

            /// <summary>
            /// These are public fields rather than properties, so any holder of a copy can
            /// overwrite them directly.
            /// </summary>
            public double _right;
            public double _left;
            public double _top;
            public double _bottom;
            public double _horizontalOffset;
            public double _verticalOffset;
            public int _numHoles;
        }
        /// <summary>
        /// Both flags are static, so one value is shared across all ConfigVM instances; each starts
        /// as false.
        /// </summary>
        private static bool IsReCalcQueued = false;
        private static bool IsReFrameArrayFrameQueued = false;

        /// <summary>
        /// Display has the underlying value 0, so a default or uninitialised ConfigQrCodeState
        /// reads as Display rather than Error.
        /// </summary>
        public enum ConfigQrCodeState
        {
            Display,
            CaseNotSupported,
            Error
        }
    }
}
