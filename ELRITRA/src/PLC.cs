/*
 * Holds two selection enums for the wider program. Each CrossoverModes member carries a
 * Description attribute with its display text, and NONE shows as "Fullrange".
 */
namespace ELRITRA
{
    /// <summary>
    /// NONE is 0 and the 20 members after it take the values 1 to 20 in declaration order.
    /// Inserting or reordering members therefore changes the number stored for each mode.
    /// </summary>
    public enum CrossoverModes
    {
        [System.ComponentModel.Description("Fullrange")]
        NONE = 0,
        [System.ComponentModel.Description("X")]
        CX,
        [System.ComponentModel.Description("60")]
        C60,
        [System.ComponentModel.Description("80")]
        C80,
        [System.ComponentModel.Description("3WX")]
        C3WX,
        [System.ComponentModel.Description("5WX")]
        C5WX,
        [System.ComponentModel.Description("5W60")]
        C5W60,
        [System.ComponentModel.Description("2W")]
        C2W,
        [System.ComponentModel.Description("2WX")]
        C2WX,
        [System.ComponentModel.Description("DF")]
        CDF,
        [System.ComponentModel.Description("100")]
        C100,
        [System.ComponentModel.Description("4W80")]
        C4W80,
        [System.ComponentModel.Description("120")]
        C120,
        [System.ComponentModel.Description("160")]
        C160,
        [System.ComponentModel.Description("300")]
        C300,
        [System.ComponentModel.Description("60_120")]
        C60_120,
        [System.ComponentModel.Description("60_160")]
        C60_160,
        [System.ComponentModel.Description("60_300")]
        C60_300,
        [System.ComponentModel.Description("3W60")]
        C3W60,
        [System.ComponentModel.Description("3W80")]
        C3W80,
        [System.ComponentModel.Description("3W120")]
        C3W120,
    }

    /// <summary>
    /// With no explicit values, these members are numbered 0 to 3 in the order written.
    /// </summary>
    public enum DSPmode
    {
        SHORTTHROW,
        LONGTHROW,
        MAXSPL,
        EXTRALONGTHROW
    }
    
}
