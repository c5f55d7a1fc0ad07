namespace ELRITRA.Properties {
    using System.Drawing;
    
    
    /// <summary>
    ///   The engine's pictures and message texts. The pictures are not part of the sources: each
    ///   one is a blank placeholder of a fitting size, made anew on every call as a resource
    ///   lookup would.
    /// </summary>
    internal class Resources {
        
        internal Resources() {
        }
        
        /// <summary>
        ///   The logo at the top left of the PDF report (drawn at 1/15 of its pixel size).
        /// </summary>
        internal static Bitmap JBLlogoPrint {
            get {
                return Blank(600, 150, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap V25 {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap V20 {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap S28 {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap S28_C {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap S25 {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap S25_C {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap A12 {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap A8 {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap B18 {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap B18_C {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap B28 {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap B28_C {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap VTX_A6 {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap VTX_B15_Front {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap VTX_B15_Rear {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap VTX_B15G_Front {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap VTX_B15G_Rear {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap SRX906LA {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap SRX910LA {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap SRX918S_Front {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap SRX918S_Rear {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap SRX928S_Front {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   A cabinet picture, stacked once per box in the cabinet-group drawing of the screen and the PDF report.
        /// </summary>
        internal static Bitmap SRX928S_Rear {
            get {
                return Blank(160, 40, false);
            }
        }
        
        /// <summary>
        ///   The marker of a measurement probe (1 to 8) on the SPL map.
        /// </summary>
        internal static Bitmap Pr1 {
            get {
                return Blank(16, 16, true);
            }
        }
        
        /// <summary>
        ///   The marker of a measurement probe (1 to 8) on the SPL map.
        /// </summary>
        internal static Bitmap Pr2 {
            get {
                return Blank(16, 16, true);
            }
        }
        
        /// <summary>
        ///   The marker of a measurement probe (1 to 8) on the SPL map.
        /// </summary>
        internal static Bitmap Pr3 {
            get {
                return Blank(16, 16, true);
            }
        }
        
        /// <summary>
        ///   The marker of a measurement probe (1 to 8) on the SPL map.
        /// </summary>
        internal static Bitmap Pr4 {
            get {
                return Blank(16, 16, true);
            }
        }
        
        /// <summary>
        ///   The marker of a measurement probe (1 to 8) on the SPL map.
        /// </summary>
        internal static Bitmap Pr5 {
            get {
                return Blank(16, 16, true);
            }
        }
        
        /// <summary>
        ///   The marker of a measurement probe (1 to 8) on the SPL map.
        /// </summary>
        internal static Bitmap Pr6 {
            get {
                return Blank(16, 16, true);
            }
        }
        
        /// <summary>
        ///   The marker of a measurement probe (1 to 8) on the SPL map.
        /// </summary>
        internal static Bitmap Pr7 {
            get {
                return Blank(16, 16, true);
            }
        }
        
        /// <summary>
        ///   The marker of a measurement probe (1 to 8) on the SPL map.
        /// </summary>
        internal static Bitmap Pr8 {
            get {
                return Blank(16, 16, true);
            }
        }
        
        /// <summary>
        ///   Shown over the array drawing when the pull-back load is past the 4:1 design factor of the pull-back bar.
        /// </summary>
        internal static string ErrorMessage4a {
            get {
                return "Pull Back Bar Load Exceeds Load Limit!";
            }
        }
        
        /// <summary>
        ///   Shown over the array drawing when the pull-back load is past the 4:1 design factor (other cabinets).
        /// </summary>
        internal static string ErrorMessage4b {
            get {
                return "Pull Back Load Exceeds Load Limit!";
            }
        }
        
        /// <summary>
        ///   As ErrorMessage4a, when the bottom frame is the V20 DF with extension bar.
        /// </summary>
        internal static string ErrorMessage4c {
            get {
                return "V20 DF Extension Bar Load Exceeds Load Limit!";
            }
        }
        
        /// <summary>
        ///   Shown over the array drawing when a ground stack could tip over (push force).
        /// </summary>
        internal static string ErrorMessage5 {
            get {
                return "Stability Hazard! - Secure Stack to Ground";
            }
        }
        
        /// <summary>
        ///   Question when a V15 or V18 is placed above an S28; followed by the cabinet type and WarningVTX2.
        /// </summary>
        internal static string WarningVTX7 {
            get {
                return "This cabinet cannot be placed directly above an S28 subwoofer unless the whole array is of one type.\r\n\r\nChange all cabinets of the array to ";
            }
        }
        
        /// <summary>
        ///   End of the WarningVTX7 question.
        /// </summary>
        internal static string WarningVTX2 {
            get {
                return "?\r\n\r\nChoose No to keep the previous cabinet type.";
            }
        }
        
        /// <summary>
        ///   Shown when a flown array would hold more than 6 V20 cabinets.
        /// </summary>
        internal static string WarningVTX8 {
            get {
                return "No more than 6 V20 cabinets can be flown in this array.";
            }
        }
        
        /// <summary>
        ///   Question before retyping a cabinet and every cabinet above it; followed by the cabinet type and "?".
        /// </summary>
        internal static string WarningVTX10 {
            get {
                return "This cabinet type cannot be hung below the cabinet above it.\r\n\r\nChange this cabinet and all cabinets above it to ";
            }
        }
        
        /// <summary>
        ///   Question before retyping a cabinet and every cabinet below it; followed by the cabinet type and "?".
        /// </summary>
        internal static string WarningVTX12 {
            get {
                return "This cabinet type cannot be hung above the cabinet below it.\r\n\r\nChange this cabinet and all cabinets below it to ";
            }
        }
        
        /// <summary>
        ///   Note printed on the PDF report for a flown V25-II array hung from a VT4889 frame.
        /// </summary>
        internal static string BlockMessage8a {
            get {
                return "Note: VT4889 frame - set V25-II blocks to the listed pins.";
            }
        }
        
        /// <summary>
        ///   Note printed on the PDF report for any other flown V25-II array.
        /// </summary>
        internal static string BlockMessage9a {
            get {
                return "Note: Set each V25-II rigging block to its listed pin.";
            }
        }
        
        /// <summary>
        ///   A white picture, or a transparent one for markers drawn over the map.
        /// </summary>
        private static Bitmap Blank(int width, int height, bool transparent) {
            Bitmap bitmap = new Bitmap(width, height);
            if (!transparent) {
                using (Graphics gr = Graphics.FromImage(bitmap)) {
                    gr.Clear(Color.White);
                }
            }
            return bitmap;
        }
    }
}
