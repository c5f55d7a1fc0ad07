namespace LACModel
{
    /// <summary>
    /// How a flown array is held: in tension or in compression (mechanically flown).
    /// Names that share a value are declared in the order that makes ToString return the main name.
    /// </summary>
    public enum SuspensionMode
    {
        None = 0,
        MechanicalRigged = Tension,
        Tension = 1,
        Compression = 2,
        MechanicalFlown = Compression,
    }
}
