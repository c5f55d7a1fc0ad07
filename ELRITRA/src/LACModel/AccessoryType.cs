namespace LACModel
{
    /// <summary>
    /// Accessory fitted to a box (base plates, fly bars, brackets, cover kits).
    /// Names that share a value are declared in the order that makes ToString return the main name.
    /// </summary>
    public enum AccessoryType
    {
        none = None,
        None = 0,
        Gooseneck = 1,
        Undefined = 2,
        JPTS = 3,
        B10_TILT_BRACKET = 4,
        B20T_TILT_BRACKET = 5,
        HF2_TILT_BRACKET = 6,
        Boss = 7,
        COVER_KIT_X1_SRX906P = 8,
        COVER_KIT_SRX906LA = 9,
        COVER_KIT_X1 = 10,
        COVER_KIT_X1_L = 11,
        COVER_KIT_X2 = 12,
        COVER_KIT_X2_L = 13,
        ACCESSORY_ADDON = 14,
        Underhung_Truss_w_BSBase = 15,
        Underhung_w__BSBase = 16,
        Underhung_w_Struts = 17,
        RiggingFrame = 18,
        SeriesA6Base = 19,
        A8BasePlate = 20,
        DF = 21,
        A12BasePlate = 22,
        SRX906_BasePlate = 23,
        B28_SoundBase = 24,
        A12VT = 25,
        Series28VT = 26,
        SRX906_BasePlate_LA = 27,
        SRX910_BasePlate_LA = 28,
        B18_S_SoundBase = 29,
        A12_SoundBaseFlyBar = 30,
        A8_SoundBaseFlyBar = 31,
        A6_SoundBaseFlyBar = 32,
        B28_S_FlyBar = 33,
        B28_T_FlyBar = 34,
        B18_S_FlyBar = 35,
        B18_T_FlyBar = 36,
        Wedge = 37,
        SUBFLYBAR = 38,
        Accessory_3D_Printable = 39,
    }
}
