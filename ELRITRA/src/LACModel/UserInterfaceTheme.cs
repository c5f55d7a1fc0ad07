namespace LACModel
{
    /// <summary>
    /// Colour theme of the user interface. Stored by name in the settings.
    /// </summary>
    public enum UserInterfaceTheme
    {
        Light = 0,
        Dark = 1,
    }
}
