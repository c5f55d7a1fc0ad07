using System.ComponentModel;

namespace LACModel
{
    /// <summary>
    /// Suspension points of a flown array, shown with their Description text.
    /// Names that share a value are declared in the order that makes ToString return the main name.
    /// </summary>
    public enum SuspensionPointType
    {
        None = Normal,
        [Description("Single-Point")]
        Normal = 0,
        SINGLE = Normal,
        [Description("Dual-Point Front-Back")]
        Quad = 1,
        [Description("Dual-Point Side-By-Side")]
        ExtendedB = 2,
        [Description("Quad-Point")]
        T160 = 3,
        [Description("Single-Point + Rear Bar")]
        SPandRB = 4,
        [Description("Dual-Point Plate")]
        PLATEdual = 5,
        [Description("Side Dual-Point Plate")]
        PLATE_sDual = 6,
    }
}
