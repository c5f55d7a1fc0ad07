namespace LACModel
{
    /// <summary>
    /// Pull-back chosen for a frame. The number is written into the rigging QR code.
    /// Names that share a value are declared in the order that makes ToString return the main name.
    /// </summary>
    public enum PullBackOption
    {
        None = 0,
        NONE = None,
        Yes = 1,
        Standard = 2,
        PushStraps = 3,
        PBout = 4,
    }
}
