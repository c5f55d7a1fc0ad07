namespace LACModel
{
    /// <summary>
    /// Product line of the project. Portable is the SRX portable line.
    /// Names that share a value are declared in the order that makes ToString return the main name.
    /// </summary>
    public enum ProductType
    {
        VTX = 0,
        SRX = 1,
        Portable = SRX,
        VENUE = 2,
        PRX900 = 3,
        AL155 = 4,
        OLD = 5,
        c1x8 = 6,
        APS = 7,
    }
}
