namespace LACModel
{
    /// <summary>
    /// How a speaker is driven. The spelling Paralel is written to UCF files.
    /// </summary>
    public enum AmplificationModeEnum
    {
        None = 0,
        Discrete = 1,
        Paralel = 2,
        Four_CH_Active = 3,
        Two_CH_BiAmp = 4,
        Line = 5,
        Link = 6,
        Group = 7,
        Clust = 8,
    }
}
