/*
 * Enumerates frame kinds, each tagged with a System.ComponentModel.Description whose text is the
 * label for that kind. NoFrame is pinned to 0, and every member after it takes the previous value
 * plus one, so declaration order fixes each number: ArrayFrame is 1, A12Frame is 23, F30 is 64 and
 * COUNT is 65. Frame_None, LL_50HZ_WFE and Max add no new values; they share the numbers of
 * NoFrame, A12Frame and COUNT, so each of those numbers has two names.
 */
namespace LACModel
{
    public enum FrameCtrlType
    {
        // Another name of NoFrame; declared first so that ToString still gives NoFrame.
        [System.ComponentModel.Description("No Frame")]
        Frame_None = NoFrame,
        /// <summary>
        /// Pinned to 0, so default(FrameCtrlType) and any unassigned enum field read as this value;
        /// Frame_None can refer to it from above because enum members may reference members
        /// declared later.
        /// </summary>
        [System.ComponentModel.Description("No Frame")]
        NoFrame = 0,
        /// <summary>
        /// First implicit value, 1. Every member below is numbered by its position, so inserting or
        /// moving one shifts all later numbers, and an integer saved before such a change would
        /// then name a different frame.
        /// </summary>
        [System.ComponentModel.Description("Array Frame (AF)")]
        ArrayFrame,
        [System.ComponentModel.Description("Short Frame (SF)")]
        ShortFrame,
        [System.ComponentModel.Description("V25-AF-INSTALL")]
        V25_AF_Install,
        [System.ComponentModel.Description("V25 AF")]
        V25Frame,
        [System.ComponentModel.Description("V25 AF + EB")]
        V25EBFrame,
        [System.ComponentModel.Description("V25 AF + 2x EB")]
        V25EB2xFrame,
        [System.ComponentModel.Description("V20 AF")]
        V20Frame,
        [System.ComponentModel.Description("V20 AF + EB")]
        V20EBFrame,
        [System.ComponentModel.Description("V20 AF + 2x EB")]
        V20EB2xFrame,
        [System.ComponentModel.Description("V20-FieldTest")]
        V20FieldTest,
        [System.ComponentModel.Description("V20-FieldTest-EB")]
        V20FieldTestEB,
        [System.ComponentModel.Description("V20-FieldTest-2x-EB")]
        V20FieldTest2XEB,
        [System.ComponentModel.Description("V20 PB")]
        V20PB,
        [System.ComponentModel.Description("V20 PB + V20 LH")]
        V20PBEB,
        [System.ComponentModel.Description("V25 PB")]
        VT25PB,
        [System.ComponentModel.Description("V25 PB (AF)")]
        V25PBAF,
        [System.ComponentModel.Description("V25 PB + V25 LH")]
        V25PB_EB,
        [System.ComponentModel.Description("VT4889 AF")]
        VT48AFFrame,
        [System.ComponentModel.Description("VT4889 SF")]
        VT48SFFrame,
        [System.ComponentModel.Description("V25 AF + 2x EB (F/R)")]
        V25EB2XFRFrame,
        [System.ComponentModel.Description("V20 DF")]
        V20DF,
        [System.ComponentModel.Description("V20 DF + V25 LH")]
        V20DF_EB,
        /// <summary>
        /// Takes 23 by position; LL_50HZ_WFE is set equal to it, so both names give the same value
        /// and carry the same A12 AF label.
        /// </summary>
        [System.ComponentModel.Description("A12 AF")]
        A12Frame,
        [System.ComponentModel.Description("A12 SB")]
        A12SBFrame,
        [System.ComponentModel.Description("A12 VT GND")]
        A12VTGND,
        [System.ComponentModel.Description("A12 EB")]
        A12EBBackFrame,
        [System.ComponentModel.Description("A12 EB (F)")]
        A12EBForwardFrame,
        [System.ComponentModel.Description("V25 EB (R)")]
        V25EBRevFrame,
        [System.ComponentModel.Description("V20 EB (R)")]
        V20EBRevFrame,
        //A8
        [System.ComponentModel.Description("A8 AF")]
        A8Frame,
        [System.ComponentModel.Description("A8 SB")]
        A8SBFrame,
        [System.ComponentModel.Description("A8 EB")]
        A8EBBackFrame,
        [System.ComponentModel.Description("A8 EB (F)")]
        A8EBForwardFrame,
        [System.ComponentModel.Description("A8 MF")]
        A8MFFrame,
        [System.ComponentModel.Description("A8 MF (B)")]
        A8MFBackFrame,
        [System.ComponentModel.Description("A8 MF (F)")]
        A8MFForwardFrame,
        [System.ComponentModel.Description("A8-SB - A8-SB")]
        A8SB_SBFrame,
        [System.ComponentModel.Description("A8 BP")]
        A8_BP_GND,
        [System.ComponentModel.Description("A8 AF (2x EB)")]
        A8AFEB2XFrame,
        [System.ComponentModel.Description("A12 AF (2x EB)")]
        A12AFEB2XFrame,

        [System.ComponentModel.Description("B28 SB")]
        B28Frame,
        [System.ComponentModel.Description("A12 BP")]
        A12BP,
        [System.ComponentModel.Description("V20 BP")]
        V20BP,
        [System.ComponentModel.Description("B28 GND")]
        B28GND,
        [System.ComponentModel.Description("B28 VT")]
        B28VT,

        [System.ComponentModel.Description("A6 SB")]
        A6SBFrame,
        [System.ComponentModel.Description("A6 MF")]
        A6MFFrame,
        [System.ComponentModel.Description("A6 MF (B)")]
        A6MFBackFrame,
        [System.ComponentModel.Description("A6 MF (F)")]
        A6MFForwardFrame,
        [System.ComponentModel.Description("A6-SB - A6-SB")]
        A6SB_SBFrame,
        [System.ComponentModel.Description("A6 BP")]
        A6_BP_GND,

        [System.ComponentModel.Description("B1 GND")]
        B1GND,

        /// <summary>
        /// SRX906LA_AF is 53; each SRX family takes three consecutive values in AF, Back, Forward
        /// order, 53 to 55 and 56 to 58.
        /// </summary>
        [System.ComponentModel.Description("SRX906LA AF")]
        SRX906LA_AF,
        [System.ComponentModel.Description("SRX906LA AF (B)")]  
        SRX906LA_AF_Back,
        [System.ComponentModel.Description("SRX906LA AF (F)")]  
        SRX906LA_AF_Forward,

        [System.ComponentModel.Description("SRX910LA AF")]
        SRX910LA_AF,
        [System.ComponentModel.Description("SRX910LA AF (B)")]
        SRX910LA_AF_Back,
        [System.ComponentModel.Description("SRX910LA AF (F)")]
        SRX910LA_AF_Forward, 
        [System.ComponentModel.Description("SRX900 PB")]
        SRX900_PB,

        [System.ComponentModel.Description("906LA BP")]
        SRX_906LA_BP,
        [System.ComponentModel.Description("910LA BP")]
        SRX_910LA_BP,

        [System.ComponentModel.Description("Level Only")]
        LevelOnly_,
        [System.ComponentModel.Description("F0")]
        F0,
        /// <summary>
        /// F30 is the last real frame kind at 64, so COUNT directly after it takes 65, the number
        /// of values from NoFrame through F30.
        /// </summary>
        [System.ComponentModel.Description("F30")]
        F30,

        /// <summary>
        /// COUNT marks the number of frame kinds and must stay the last value; Max is its other name.
        /// </summary>
        [System.ComponentModel.Description("COUNT")]
        COUNT,

        // Other names of A12Frame and COUNT; declared here so that ToString still gives those.
        [System.ComponentModel.Description("A12 AF")]
        LL_50HZ_WFE = A12Frame,
        /// <summary>
        /// Max equals COUNT, 65, one past F30, so the range 0 to Max minus 1 holds every distinct
        /// frame value exactly once.
        /// </summary>
        [System.ComponentModel.Description("COUNT")]
        Max = COUNT
    }
}
