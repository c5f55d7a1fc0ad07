namespace LACModel
{
    /// <summary>
    /// Orientation of the top frame: Type1 is the normal (forward) one, Type2 the reversed one.
    /// Names that share a value are declared in the order that makes ToString return the main name.
    /// </summary>
    public enum FrameOrientationType
    {
        Normal = Type1,
        ORIGINAL = Type1,
        Type1 = 0,
        Forward = Type1,
        Reverse = Type2,
        Reversed = Type2,
        Type2 = 1,
        REVERSED = Type2,
        mirrored = Type2,
        BREAKBACK = 2,
        Horizontal = 3,
        Vertical = 4,
        Landscape = 5,
    }
}
