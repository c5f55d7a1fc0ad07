namespace ELRITRA
{
    /// <summary>
    /// Window message numbers (WM_*) of the Win32 API, as in WinUser.h.
    /// </summary>
    internal static class WM
    {
        public const int CTLCOLOR = 0x0019;
        public const int DRAWITEM = 0x002B;
        public const int MEASUREITEM = 0x002C;
        public const int DELETEITEM = 0x002D;
        public const int VKEYTOITEM = 0x002E;
        public const int CHARTOITEM = 0x002F;
        public const int COMPAREITEM = 0x0039;
        public const int NOTIFY = 0x004E;
        public const int COMMAND = 0x0111;
        public const int HSCROLL = 0x0114;
        public const int VSCROLL = 0x0115;
        public const int CTLCOLORMSGBOX = 0x0132;
        public const int CTLCOLOREDIT = 0x0133;
        public const int CTLCOLORLISTBOX = 0x0134;
        public const int CTLCOLORBTN = 0x0135;
        public const int CTLCOLORDLG = 0x0136;
        public const int CTLCOLORSCROLLBAR = 0x0137;
        public const int CTLCOLORSTATIC = 0x0138;
        public const int PARENTNOTIFY = 0x0210;
    }

    /// <summary>
    /// Common control notification codes (NM_*) of the Win32 API, as in CommCtrl.h.
    /// </summary>
    internal enum NM
    {
        NM_CUSTOMDRAW = -12
    }
}
