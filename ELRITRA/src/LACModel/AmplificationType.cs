namespace LACModel
{
    /// <summary>
    /// Amplifier platform of a speaker.
    /// </summary>
    public enum AmplificationType
    {
        None = 0,
        HD = 1,
        HD4 = 2,
        Centric = 3,
        Speakon = 4,
        BiAmp = 5,
        NA = 6,
    }
}
