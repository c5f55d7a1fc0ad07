/*
 * Enums for load mode, suspension point layout and extension bar location. Description attributes
 * supply the display text HasType.ToString returns, such as "Back" for Rear.
 */
using System.ComponentModel;

namespace ELRITRA.FrameConfiguration.Enumerations
{
    public enum ModeEnum
    {
        Tension,
        Compression,
        COUNT
    }

    public enum SuspensionPointEnum
    {
        Single,
        [Description("Dual Front-Back")]
        Dual_Front_Back,
        [Description("Dual Side-By-Side")]
        Dual_Side_By_Side,
        Quad,
        COUNT
    }

    public enum ExtensionBarLocationEnum
    {
        [Description("Back")] Rear,
        Front,
        None
    }
}
