namespace LACModel
{
    /// <summary>
    /// Boxes per amplifier circuit.
    /// Names that share a value are declared in the order that makes ToString return the main name.
    /// </summary>
    public enum CircuitModeType
    {
        NONE = 0,
        One_Box = 1,
        Two_Box = 2,
        Three_Box = 3,
        Custom = 4,
        CUSTOM = Custom,
        Single4Ohm = 5,
        Single8Ohm = 6,
        Dual4Ohm = 7,
        Dual8Ohm = 8,
    }
}
