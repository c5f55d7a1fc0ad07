namespace LACModel
{
    /// <summary>
    /// Colour map of the SPL plot: smooth shading or stepped isobars. Stored as a number in the settings.
    /// </summary>
    public enum IsobarType
    {
        Smooth = 0,
        Stepped = 1,
    }
}
