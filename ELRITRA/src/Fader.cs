/*
 * Draws a TrackBar with a custom look by handling the custom-draw notification that its parent
 * reflects back to it. During item pre-paint it records the channel and thumb rectangles and lets
 * the system draw every part. In post-paint it uses those rectangles to draw five black scale
 * marks and to fill the thumb face with a group colour or the button-face colour. The enums and
 * structs above the class hold the notification codes and the custom-draw record that is read from
 * the message's lParam.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
namespace ELRITRA
{
    /// <summary>
    /// Each reflected code is 0x2000 plus a message code. Only OCM_NOTIFY is tested in WndProc.
    /// </summary>
    internal enum OCM
    {
        OCM__BASE = 0x2000,
        OCM_COMMAND = OCM__BASE + WM.COMMAND,
        OCM_CTLCOLORBTN = OCM__BASE + WM.CTLCOLORBTN,
        OCM_CTLCOLOREDIT = OCM__BASE + WM.CTLCOLOREDIT,
        OCM_CTLCOLORDLG = OCM__BASE + WM.CTLCOLORDLG,
        OCM_CTLCOLORLISTBOX = OCM__BASE + WM.CTLCOLORLISTBOX,
        OCM_CTLCOLORMSGBOX = OCM__BASE + WM.CTLCOLORMSGBOX,
        OCM_CTLCOLORSCROLLBAR = OCM__BASE + WM.CTLCOLORSCROLLBAR,
        OCM_CTLCOLORSTATIC = OCM__BASE + WM.CTLCOLORSTATIC,
        OCM_CTLCOLOR = OCM__BASE + WM.CTLCOLOR,
        OCM_DRAWITEM = OCM__BASE + WM.DRAWITEM,
        OCM_MEASUREITEM = OCM__BASE + WM.MEASUREITEM,
        OCM_DELETEITEM = OCM__BASE + WM.DELETEITEM,
        OCM_VKEYTOITEM = OCM__BASE + WM.VKEYTOITEM,
        OCM_CHARTOITEM = OCM__BASE + WM.CHARTOITEM,
        OCM_COMPAREITEM = OCM__BASE + WM.COMPAREITEM,
        OCM_HSCROLL = OCM__BASE + WM.HSCROLL,
        OCM_VSCROLL = OCM__BASE + WM.VSCROLL,
        OCM_PARENTNOTIFY = OCM__BASE + WM.PARENTNOTIFY,
        OCM_NOTIFY = OCM__BASE + WM.NOTIFY,
    }
    internal struct NMHDR
    {
        public IntPtr hwndFrom;
        public IntPtr idFrom;
        public int code;
    }
    internal struct RECT
    {
        public Int32 left;
        public Int32 top;
        public Int32 right;
        public Int32 bottom;
    }
    /// <summary>
    /// This record is marshalled straight from the lParam pointer, so its field order and sizes
    /// must match the native record. It starts with an NMHDR, so WndProc can first read the same
    /// lParam as an NMHDR to check the code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct NMCUSTOMDRAW
    {
        public NMHDR hdr;
        public UInt32 dwDrawStage;
        public IntPtr hdc;
        public RECT rc;
        /// <summary>
        /// This field is pointer-sized, so WndProc widens it with ToUInt64 and then cuts it to 32
        /// bits. In item stages it holds the TBCD part being drawn.
        /// </summary>
        public UIntPtr dwItemSpec;
        public int uItemState;
        public IntPtr lItemlParam;
    }
    /// <summary>
    /// Item stages are the plain stage with the 0x10000 bit set, so CDDS_ITEMPREPAINT is 0x10001.
    /// </summary>
    internal enum CDDS
    {
        CDDS_PREPAINT = 1,
        CDDS_POSTPAINT = 2,
        CDDS_PREERASE = 3,
        CDDS_POSTERASE = 4,
        CDDS_ITEM = 0x10000,
        CDDS_ITEMPREPAINT = (0x10000 | 1),
        CDDS_ITEMPOSTPAINT = (0x10000 | 2),
        CDDS_ITEMPREERASE = (0x10000 | 3),
        CDDS_ITEMPOSTERASE = (0x10000 | 4),
        CDDS_SUBITEM = 0x20000,
    }
    /// <summary>
    /// These are bit flags returned through m.Result and can be combined, as the pre-paint case
    /// does: 0x20 | 0x10 = 0x30.
    /// </summary>
    internal enum CDRF
    {
        CDRF_DODEFAULT = 0,
        CDRF_NEWFONT = 2,
        CDRF_SKIPDEFAULT = 4,
        CDRF_NOTIFYPOSTPAINT = 0x00000010,
        CDRF_NOTIFYITEMDRAW = 0x00000020,
    }
    internal enum TBCD
    {
        TBCD_TICS = 0x1,
        TBCD_THUMB = 0x2,
        TBCD_CHANNEL = 0x3,
    }
    class Fader : TrackBar
    {
       
        #region Fields
        /// <summary>
        /// When this is false the thumb always gets the button-face brush, whatever nGroup and
        /// nGroupCol hold.
        /// </summary>
        public bool bGroup = false;
        public int nSlNum;
        /// <summary>
        /// While bGroup is set, -1 here shrinks the filled thumb area by 2 pixels on the left and
        /// right and 1 on the top and bottom.
        /// </summary>
        public int nGroup = -1;
        /// <summary>
        /// This indexes brGr. Only 0 to 7 select a palette colour; any other value, including -1,
        /// falls back to brGr0.
        /// </summary>
        public int nGroupCol = -1;
        /// <summary>
        /// Item pre-paint fills these two rectangles and post-paint reads them. Post-paint
        /// therefore uses the last values recorded, which are empty (all zero) before the first
        /// item pre-paint.
        /// </summary>
        private Rectangle rcThumb;
        private Rectangle rcChannel;
        private Brush[] brGr = new Brush[8];
        private Brush brGr0;
        #endregion

        #region Methods
        /// <summary>
        /// Builds the eight-entry palette that nGroupCol indexes, plus the neutral button-face
        /// brush. These brushes are reused on every post-paint.
        /// </summary>
        public Fader()
        {
            brGr[0] = new SolidBrush(Color.FromArgb(0, 0, 255));
            brGr[1] = new SolidBrush(Color.FromArgb(255, 0, 0));
            brGr[2] = new SolidBrush(Color.FromArgb(0, 255, 0));
            brGr[3] = new SolidBrush(Color.FromArgb(255, 255, 0));
            brGr[4] = new SolidBrush(Color.FromArgb(255, 0, 255));
            brGr[5] = new SolidBrush(Color.FromArgb(0, 255, 255));
            brGr[6] = new SolidBrush(Color.FromArgb(255, 128, 0));
            brGr[7] = new SolidBrush(Color.FromArgb(0, 128, 0));
            brGr0 = new SolidBrush(SystemColors.ButtonFace);
        }
        ~Fader()
        {
            // Clean up any resources being used.
            brGr0 = null;
            brGr = null;
        }
        public void SetSlNumber(int nNum)
        {
            // This only stores the number; nothing in this class reads it.
            nSlNum = nNum;
        }
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            // The parent sends custom-draw notifications back to the control under the reflected
            // code. Every other message goes to the TrackBar's own handling in the else branch.
            if (m.Msg == (int)OCM.OCM_NOTIFY)
            {
                NMHDR nm = (NMHDR)m.GetLParam(typeof(NMHDR));
                if (nm.code == (int)NM.NM_CUSTOMDRAW)
                {
                    NMCUSTOMDRAW nmcd = (NMCUSTOMDRAW)m.GetLParam(typeof(NMCUSTOMDRAW));
                    UInt32 dwDrawStage = nmcd.dwDrawStage;
                    UInt32 dwItemSpec = (UInt32)nmcd.dwItemSpec.ToUInt64();

                    switch (dwDrawStage)
                    {
                        case (uint)CDDS.CDDS_PREPAINT:
                            // Request items be drawn afterwards
                            m.Result = (IntPtr)((int)CDRF.CDRF_NOTIFYITEMDRAW | (int)CDRF.CDRF_NOTIFYPOSTPAINT);
                            break;
                        // The erase stages and item post-paint keep the system's own behaviour.
                        case (int)CDDS.CDDS_PREERASE:
                        case (int)CDDS.CDDS_POSTERASE:
                        case (int)CDDS.CDDS_ITEMPREERASE:
                        case (int)CDDS.CDDS_ITEMPOSTERASE:
                        case (int)CDDS.CDDS_ITEMPOSTPAINT:
                            m.Result = (IntPtr)(int)CDRF.CDRF_DODEFAULT;
                            break;
                        // Adding the CDDS_ITEM bit to 0x10001 leaves 0x10001 unchanged, so this
                        // case is the item pre-paint stage.
                        case (int)CDDS.CDDS_ITEMPREPAINT | (int)CDDS.CDDS_ITEM:
                            if (dwItemSpec == (uint)TBCD.TBCD_THUMB)
                            {
                                rcThumb = new Rectangle(nmcd.rc.left, nmcd.rc.top, nmcd.rc.right - nmcd.rc.left, nmcd.rc.bottom - nmcd.rc.top);
                                Graphics gr = Graphics.FromHdc(nmcd.hdc);
                                try
                                {
                                    Rectangle rTx1 = new Rectangle(
                                        rcThumb.Left + 6,
                                        rcThumb.Top - 4,
                                        rcThumb.Width - 9,
                                        rcThumb.Height - 7);
                                }
                                finally
                                {
                                    // Clean up any resources being used.
                                    if (gr != null)
                                    {
                                        ((IDisposable)gr).Dispose();
                                    }
                                }
                            }
                            else if (dwItemSpec == (uint)TBCD.TBCD_CHANNEL)
                            {
                                // Post-paint places the scale marks from this rectangle's top edge
                                // and height.
                                rcChannel = new Rectangle(nmcd.rc.left, nmcd.rc.top, nmcd.rc.right - nmcd.rc.left, nmcd.rc.bottom - nmcd.rc.top);
                            }
                            // Default drawing still runs for every part, so post-paint draws over
                            // a channel and thumb the system has already drawn.
                            m.Result = (IntPtr)(int)CDRF.CDRF_DODEFAULT;
                            break;
                        case (int)CDDS.CDDS_POSTPAINT:
                            Graphics gr1 = Graphics.FromHdc(nmcd.hdc);
                            try
                            {
                                int sc = 2;
                                // The marks start half a thumb-height below the channel top and
                                // are 6/25 of the free travel apart. Example: channel Y 10,
                                // channel height 120, thumb height 20 gives cs = 10 + 10 = 20 and
                                // es = 6 × 100 / 25 = 24. The five marks land at y = 20, 44, 68,
                                // 92 and 116.
                                float cs = rcChannel.Y + rcThumb.Height / 2f;
                                float es = 6.0f * (rcChannel.Height - rcThumb.Height) / 25f;
                                Rectangle mark0 = new Rectangle(3, (int) (cs), 6, sc);
                                Rectangle mark1 = new Rectangle(3, (int) (cs + es), 6, sc);
                                Rectangle mark2 = new Rectangle(3, (int) (cs + 2 * es), 6, sc);
                                Rectangle mark3 = new Rectangle(3, (int) (cs + 3 * es), 6, sc);
                                Rectangle mark4 = new Rectangle(3, (int) (cs + 4 * es), 6, sc);
                                gr1.FillRectangle(Brushes.Black, mark0);
                                gr1.FillRectangle(Brushes.Black, mark1);
                                gr1.FillRectangle(Brushes.Black, mark2);
                                gr1.FillRectangle(Brushes.Black, mark3);
                                gr1.FillRectangle(Brushes.Black, mark4);

                                // This insets the thumb face from the rectangle recorded in
                                // pre-paint. Example: a thumb at (30, 50) that is 21 × 20 gives
                                // (37, 53) sized 10 × 14. Inflate(-2, -1) then turns it into (39,
                                // 54) sized 6 × 12.
                                Rectangle rTx1 = new Rectangle(
                                    rcThumb.Left + 7,
                                    rcThumb.Top + 3,
                                    rcThumb.Width - (1 + 2 * 5),
                                    rcThumb.Height - 6);
                                if (bGroup)
                                {
                                    if (nGroup == -1)
                                    {
                                        rTx1.Inflate(-2, -1);
                                    }
                                    // The range check keeps the index inside the eight-entry brGr
                                    // array.
                                    if (nGroupCol >= 0 && nGroupCol < 8)
                                    {
                                        gr1.FillRectangle(brGr[nGroupCol], rTx1);
                                    }
                                    else
                                    {
                                        gr1.FillRectangle(brGr0, rTx1);
                                    }
                                }
                                else
                                {
                                    gr1.FillRectangle(brGr0, rTx1);
                                }
                            }
                            finally
                            {
                                // Clean up any resources being used.
                                if (gr1 != null)
                                {
                                    ((IDisposable)gr1).Dispose();
                                }
                            }
                            // After the custom post-paint, this tells the system to skip any
                            // further default drawing.
                            m.Result = (IntPtr)(int)(CDRF.CDRF_SKIPDEFAULT);
                            break;
                    }
                    // Handled custom-draw messages return here without calling the base WndProc,
                    // so the base class cannot replace the Result set above.
                    return;
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }
        #endregion
    }
}
