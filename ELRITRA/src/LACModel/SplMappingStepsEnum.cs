namespace LACModel
{
    /// <summary>
    /// Step between SPL map levels (0.1 dB or 1 dB). Stored by name in the settings.
    /// </summary>
    public enum SplMappingStepsEnum
    {
        Each_dot_1dB = 0,
        Each_1dB = 1,
    }
}
