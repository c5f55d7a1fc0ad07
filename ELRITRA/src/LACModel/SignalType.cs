namespace LACModel
{
    /// <summary>
    /// Test signal used for the SPL map.
    /// </summary>
    public enum SignalType
    {
        Correlated = 0,
        Uncorrelated = 1,
        SineWaves = 2,
        Tone = 3,
        Warble = 4,
    }
}
