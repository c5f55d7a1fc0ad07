namespace ApplicationUpdater.Models
{
    /// <summary>
    /// The kind of a message; it picks the icon shown with it.
    /// </summary>
    public enum MessageType
    {
        Default,
        Information,
        OK,
        Alert,
        Error
    }
}
