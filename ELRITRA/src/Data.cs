using System;
using System.Collections.Generic;
using LACModel;

namespace ELRITRA
{
    /// <summary>
    /// Rigging figures of frames, bars and base plates: weights (kg), load limits (kg), centres of
    /// gravity and hole positions (m, measured in the frame), pivot and leg distances, and the
    /// ground-stack angle limits (degrees). ConfigModel and ConfigVM each hold one instance; its
    /// top-frame hole chart is refilled by FrameChartTopHolesInit for the frame in use. The box
    /// dimensions and the accessory tables are shared by all instances.
    /// </summary>
    public partial class Data
    {
        public readonly float RadToDeg = (float)(180.0 / Math.PI);

        // ---- V25 array frame (top), extension bar and pull-back
        public readonly float V25_AF_T_FrameWeight = 45.4f;
        public readonly float V25_AF_T_ExtBarWeight = 11.3f;
        public readonly float V25_AF_T_CGDepth = 0.45f;
        public readonly float V25_AF_T_CGHeight = 0.10f;
        public readonly float V25_EXT_CGHeight = 0.05f;
        // Extension-bar CG depth for bar positions 1 to 6, front and rear mounting.
        public readonly float[] V25_EXT_FR_CGDepth = { -0.30f, -0.2365f, -0.173f, -0.1095f, -0.046f, 0.0175f };
        public readonly float[] V25_EXT_RR_CGDepth = { 1.25f, 1.1865f, 1.123f, 1.0595f, 0.996f, 0.9325f };
        public readonly float V25_PB_FrameWeight = 22.7f;
        public readonly float V25_PB_CGDepth = 0.35f;
        public readonly float V25_PB_CGHeight = -0.05f;
        public readonly float V25_FrontLinkX = 0.06f;
        public readonly float V25Pos_PivotPointX = 0.10f;
        public readonly float V25Neg_PivotPointX = 0.60f;
        public readonly float V25_PivotPointY = 0.15f;
        // Leg distances of the V25 ground frame in inches; each bar position takes off 2.5".
        public readonly float V25_DistLegsX1 = 30f;
        public readonly float V25_DistLegsX2 = 20f;
        public readonly float V25_DistLegsX12 = 0.75f;

        // ---- V20 array frame (top), field-test frame, pull-back and distributed fill
        public readonly float V20_AF_T_FrameWeight = 34f;
        public readonly float V20_AF_T_ExtBarWeight = 9f;
        public readonly float V20_AF_T_CGDepth = 0.36f;
        public readonly float V20_AF_T_CGHeight = 0.09f;
        public readonly float V20_AF_T_EXT_CGHeight = 0.045f;
        // Extension-bar CG depth for bar positions 1 to 5, front and rear mounting.
        public readonly float[] V20_AF_T_EXT_FR_CGDepth = { -0.25f, -0.1738f, -0.0976f, -0.0214f, 0.0548f };
        public readonly float[] V20_AF_T_EXT_RR_CGDepth = { 0.95f, 0.8738f, 0.7976f, 0.7214f, 0.6452f };
        public readonly float V20_FT_FrameWeight = 36f;
        public readonly float V20_FT_ExtBarWeight = 9f;
        public readonly float V20_FT_CGDepth = 0.37f;
        public readonly float V20_FT_CGHeight = 0.09f;
        public readonly float V20_FT_EXT_CGHeight = 0.045f;
        public readonly float[] V20_FT_EXT_FR_CGDepth = { -0.25f, -0.1738f, -0.0976f, -0.0214f, 0.0548f };
        public readonly float[] V20_FT_EXT_RR_CGDepth = { 0.95f, 0.8738f, 0.7976f, 0.7214f, 0.6452f };
        public readonly float V20_PB_FrameWeight = 18f;
        public readonly float V20_PB_CGDepth = 0.30f;
        public readonly float V20_PB_CGHeight = -0.04f;
        public readonly float V20_BPWeight = 20f;
        public readonly float V20_DF_FrameWeight = 16f;
        // The DF as an accessory of a box: the same plate as the DF bottom frame.
        public float V20_DFWeight => V20_DF_FrameWeight;
        public readonly float V20_DF_CGDepth = 0.28f;
        public readonly float V20_DF_CGHeight = -0.03f;
        public float V20_DFCGDepth => V20_DF_CGDepth;
        public float V20_DFCGHeight => V20_DF_CGHeight;
        public readonly float V20_DFDepth = 0.56f;
        public readonly float V20_DFHeight = 0.08f;
        // Outline of the distributed-fill plate: X1..X4 back from the front, Y1..Y8 down from the box.
        public readonly float V20_DF_X1 = 0f;
        public readonly float V20_DF_X2 = 0.05f;
        public readonly float V20_DF_X3 = 0.51f;
        public readonly float V20_DF_X4 = 0.56f;
        public readonly float V20_DF_Y1 = 0f;
        public readonly float V20_DF_Y2 = 0.02f;
        public readonly float V20_DF_Y3 = 0.08f;
        public readonly float V20_DF_Y4 = 0.02f;
        public readonly float V20_DF_Y5 = 0.04f;
        public readonly float V20_DF_Y6 = 0.04f;
        public readonly float V20_DF_Y7 = 0.06f;
        public readonly float V20_DF_Y8 = 0.06f;
        public readonly float V20Pos_PivotPointX = 0.08f;
        public readonly float V20Neg_PivotPointX = 0.48f;
        public readonly float V20_PivotPointY = 0.12f;
        // Leg distances of the V20 ground frame in inches; each bar position takes off 3".
        public readonly float V20_DistLegsX1 = 24f;
        public readonly float V20_DistLegsX2 = 16f;
        public readonly float V20_DistLegsX12 = 0.6f;

        // ---- load limits (kg) of frames, bars and plates; _SH is the limit of the short hang
        public readonly float V25_AF = 1360f;
        public readonly float V25_AF_SH = 1088f;
        public readonly float V25_PB = 680f;
        public readonly float V25_PB_SH = 544f;
        public readonly float V20_AF = 1133f;
        public readonly float V20_AF_SH = 907f;
        public readonly float V20_PB = 567f;
        public readonly float V20_PB_SH = 454f;
        public readonly float V20_DF = 454f;
        public readonly float V20_DF_SH = 363f;
        public readonly float AF4889 = 1134f;
        public readonly float AF4889_SH = 907f;
        public readonly float SF4889 = 680f;
        public readonly float SF4889_SH = 544f;
        public readonly float A12_AF_B = 1250f;
        public readonly float A12_AF_O = 1000f;
        public readonly float A12_AF_SH = 800f;
        public readonly float A12_SB = 750f;
        public readonly float A12_SB_B = 600f;
        public readonly float A8_AF = 750f;
        public readonly float A8_AF_SH = 600f;
        public readonly float A8_MF = 500f;
        public readonly float A8_MF_SH = 400f;
        public readonly float A8_SB = 450f;
        public readonly float A8_SB_B = 360f;
        public readonly float A6_MF = 350f;
        public readonly float A6_MF_SH = 280f;
        public readonly float A6_SB = 300f;
        public readonly float A6_SB_B = 240f;
        public readonly float B28_SB = 600f;
        public readonly float B28_SB_B = 480f;
        public readonly float SRX906LA_AF = 400f;
        public readonly float SRX906LA_AF_SH = 320f;
        public readonly float SRX906LA_PB = 200f;
        public readonly float SRX906LA_PB_SH = 160f;
        public readonly float SRX910LA_AF_Front = 500f;
        public readonly float SRX910LA_AF_Rear = 450f;
        public readonly float SRX910LA_AF_SH = 400f;
        public readonly float SRX910LA_PB = 250f;
        public readonly float SRX910LA_PB_SH = 200f;
        public readonly float FrameV25_Fr_lim = 680f;
        public readonly float FrameV25_Rr_lim = 680f;
        public readonly float FrameV25_CSFr_lim = 907f;
        public readonly float FrameV25_CSRr_lim = 907f;
        public readonly float FrameV20Fr_lim = 567f;
        public readonly float FrameV20Rr_lim = 567f;
        public readonly float FrameS25_lim = 680f;
        public readonly float FrameA12Fr_lim = 750f;
        public readonly float FrameA12Rr_lim = 750f;
        public readonly float FrameA8Fr_lim = 450f;
        public readonly float FrameA8Rr_lim = 450f;
        public readonly float FrameA6Fr_lim = 300f;
        public readonly float FrameA6Rr_lim = 300f;
        public readonly float FrameB15Fr_lim = 300f;
        public readonly float FrameB15Rr_lim = 300f;
        public readonly float FrameB18Cntr_lim = 600f;
        public readonly float FrameB18FrRr_lim = 450f;
        public readonly float FrameB28Cntr_lim = 900f;
        public readonly float Frame906LAFr_lim = 300f;
        public readonly float Frame906LARr_lim = 300f;
        public readonly float Frame906LA_Rr_lim = 300f;
        public readonly float Frame910LAFr_lim = 400f;
        public readonly float Frame910LARr_lim = 400f;
        public readonly float Frame910LA_Rr_lim = 400f;

        // ---- hinge spacing of the box links (m), used for the hinge moment
        public readonly float BoxHingeSpacingV25 = 0.55f;
        public readonly float BoxHingeSpacingV20 = 0.45f;
        public readonly float BoxHingeSpacing86 = 0.50f;
        public readonly float BoxHingeSpacingA12 = 0.40f;
        public readonly float BoxHingeSpacingA8 = 0.30f;
        public readonly float BoxHingeSpacingA6 = 0.25f;
        public readonly float BoxHingeSpacing906LA = 0.22f;
        public readonly float BoxHingeSpacing910LA = 0.28f;

        // ---- A12 frames and bars
        public readonly float A12_AFWeight = 32f;
        public readonly float A12_AFExtBarWeight = 8f;
        public readonly float A12_AFCGx = 0.30f;
        public readonly float A12_AFCGy = 0.06f;
        public readonly float A12_AFExtBarCGx = 0.55f;
        public readonly float A12_AFExtBarCGy = 0.03f;
        public readonly float A12_AFExtBarRevCGx = 0.10f;
        public readonly float A12_AF_Rev = 0.02f;
        // Tilt of the AT-single frame against the array, in radians (5 degrees).
        public readonly float A12_Angle = (float)(5.0 * Math.PI / 180.0);
        public readonly float A12_BPWeight = 18f;
        public readonly float A12_BPCGx = 0.30f;
        public readonly float A12_BPCGy = 0.03f;
        // The base plate as an accessory of a box: the same plate as the bottom frame.
        public float A12_BPCGxA => A12_BPCGx;
        public float A12_BPCGyA => A12_BPCGy;
        public readonly float A12_CableFrontX1 = 0.05f;
        public readonly float A12_CableRearX1 = 0.62f;
        public readonly float A12_CableY1 = 0.12f;
        public readonly float A12_ExtBarYoffs = 0.04f;
        public readonly float A12_PivotPointX = 0.09f;
        public readonly float A12_PivotPointY = 0.11f;
        public readonly float A12_SB_FrameWeight = 14f;
        public readonly float A12_VT_FrameWeight = 20f;
        public readonly float A12_VT_GND_FrameWeight = 12f;

        // ---- A8 frames and bars
        public readonly float A8_AFWeight = 22f;
        public readonly float A8_AFExtBarWeight = 6f;
        public readonly float A8_AFCGx = 0.25f;
        public readonly float A8_AFCGy = 0.05f;
        public readonly float A8_AFExtBarCGx = 0.45f;
        public readonly float A8_AFExtBarCGy = 0.025f;
        public readonly float A8_AFExtBarRevCGx = 0.08f;
        public readonly float A8_BPWeight = 12f;
        public readonly float A8_BPCGx = 0.25f;
        public readonly float A8_BPCGy = 0.025f;
        public readonly float A8_CableX1 = 0.05f;
        public readonly float A8_CableY1 = 0.10f;
        public readonly float A8_ExtBarYoffs = 0.035f;
        public readonly float A8_MFWeight = 15f;
        public readonly float A8_MFSpreaderWeight = 5f;
        public readonly float A8_MFCGx = 0.22f;
        public readonly float A8_MFRevCGx = 0.18f;
        public readonly float A8_MFCGy = 0.04f;
        public readonly float A8_SB_FrameWeight = 10f;
        public readonly float FrameA8MF_X0 = 0.02f;
        public readonly float FrameA8MF_X0rev = 0.42f;
        public readonly float FrameA8MF_Y0 = 0f;
        public readonly float FrameA8MFheight = 0.08f;
        public readonly float FrameA8MFlength = 0.44f;
        public readonly float Hole1A8MF_X = 0.02f;
        public readonly float Hole1A8MF_Xrev = 0.42f;
        public readonly float Hole1A8MF_Y = 0.06f;
        public readonly float HoleSpacingA8MF = 0.02f;

        // ---- A6 frames
        public readonly float A6_MFWeight = 11f;
        public readonly float A6_MFSpreaderWeight = 4f;
        public readonly float A6_MFCGx = 0.18f;
        public readonly float A6_MFRevCGx = 0.15f;
        public readonly float A6_MFCGy = 0.035f;
        public readonly float A6_BPWeight = 9f;
        public readonly float A6_BPCGx = 0.20f;
        public readonly float A6_BPCGy = 0.02f;
        public readonly float A6_SB_FrameWeight = 8f;
        public readonly float FrameA6MF_X0 = 0.02f;
        public readonly float FrameA6MF_X0rev = 0.62f;
        public readonly float FrameA6MF_Y0 = 0f;
        public readonly float FrameA6MFheight = 0.07f;
        public readonly float FrameA6MFlength = 0.64f;
        public readonly float Hole1A6MF_X = 0.02f;
        public readonly float Hole1A6MF_Xrev = 0.62f;
        public readonly float Hole1A6MF_Y = 0.05f;
        public readonly float HoleSpacingA6MF = 0.02f;
        public readonly float SB_A6_X1_TOP = 0.005f;
        public readonly float SB_A6_X1_BOTTOM = 0.005f;

        // ---- suspension bars, subwoofer and ground frames
        // From the top of the box to the CG of the rigging frame (0.00635 m, 1/4").
        public readonly float SB_X1_TOP = 0.00635f;
        public readonly float SB_X1_BOTTOM = 0.00635f;
        public readonly float V28_SB_Y1 = 0.04f;
        public readonly float V28_VT_FrameWeight = 25f;
        public readonly float B28_SB_FrameWeight = 16f;
        public readonly float B28_GND_Weight = 20f;
        public readonly float B28_GND_CGx = 0.40f;
        public readonly float B28_GND_CGy = 0.03f;
        public readonly float B1_GND_Weight = 10f;
        public readonly float B1_GND_CGx = 0.30f;
        public readonly float B1_GND_CGy = 0.02f;

        // ---- SRX900 frames, pull-back and base plates
        public readonly float SRX906LA_AF_FrameWeight = 13f;
        public readonly float SRX906LA_AFCGx = 0.20f;
        public readonly float SRX906LA_AFRevCGx = 0.16f;
        public readonly float SRX906LA_AFCGy = 0.04f;
        public readonly float SRX910LA_AF_FrameWeight = 17f;
        public readonly float SRX910LA_AFCGx = 0.26f;
        public readonly float SRX910LA_AFRevCGx = 0.21f;
        public readonly float SRX910LA_AFCGy = 0.045f;
        public readonly float SRX900PB_FrameWeight = 7f;
        public readonly float SRX906_BPWeight = 8f;
        public readonly float SRX906_BPCGx = 0.18f;
        public readonly float SRX906_BPCGy = 0.02f;
        public readonly float SRX910_BPWeight = 10f;
        // The base plate weights under the names the frame-weight sum reads them by.
        public float SRX906LA_BP => SRX906_BPWeight;
        public float SRX910LA_BP => SRX910_BPWeight;
        public readonly float SRX910_BPCGx = 0.23f;
        public readonly float SRX910_BPCGy = 0.02f;
        public readonly float SRX_PB_X = 0.10f;
        public readonly float SRX_PB_Y = -0.03f;
        public readonly float SRX_PB_Ax = 0.12f;
        public readonly float SRX_PB_Ay = -0.05f;
        public readonly float Frame_906LA_AF_height = 0.07f;
        public readonly float Frame_906LA_AF_length = 0.48f;
        public readonly float Frame_910LA_AF_height = 0.08f;
        public readonly float Frame_910LA_AF_length = 0.60f;
        public readonly float Hole1_906LA_AF_X = 0.03f;
        public readonly float Hole1_906LA_AF_Xrev = 0.45f;
        public readonly float Hole1_906LA_AF_Y = 0.05f;
        public readonly float Hole1_910LA_AF_Xrev = 0.57f;
        public readonly float Hole1_910LA_AF_Y = 0.06f;
        public readonly float HoleSpacing_906LA_AF = 0.025f;
        public readonly float HoleSpacing_910LA_AF = 0.025f;

        // ---- generic array frame holes (m)
        public readonly float Hole1Height = 0.0508f;
        public readonly float Hole1HeightA12 = 0.045f;
        public readonly float Hole1HeightA8 = 0.04f;
        public readonly float Hole1Inset = 0.0381f;
        public readonly float HoleSpacing = 0.0508f;
        public readonly float AFHole6_7Spacing = 0.1016f;

        // ---- ground stack: push-over check and angle limits (degrees)
        // Height (m) at which a push is applied; the check finds the force that tips the stack.
        public readonly float Hpush = 1.5f;
        // Smallest tipping force (kg) a ground stack must withstand.
        public readonly float Fpush = 25f;
        public readonly float GSAngMaxV25 = 10f;
        public readonly float GSAngMaxV20 = 10f;
        public readonly float GSAngMaxV20_FT = 8f;
        // Index 1 holds the limit; index 0 the smallest step.
        public readonly float[] GSAngMaxV25Ext1 = { 1f, 12f };
        public readonly float[] GSAngMaxV25Ext2 = { 1f, 14f };
        public readonly float[] GSAngMaxV20Ext1 = { 1f, 12f };
        public readonly float[] GSAngMaxV20Ext2 = { 1f, 14f };
    }
}
