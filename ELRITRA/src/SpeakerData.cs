namespace ELRITRA
{
    /// <summary>
    /// What the native acoustic engine (LACprima.dll) is given about the speakers. Path is where
    /// the library was loaded from. IPValue is the block SetSpData takes, sized by DllLoad from
    /// the library's GetDataValue: [0] = number of boxes n, then five ints per box i at 1 + 5*i:
    /// on-axis level at 1 m in 0.01 dB, aperture height in mm, aperture width in mm, delay in
    /// microseconds, flags (bit 0: subwoofer).
    /// </summary>
    public class SpeakerData
    {
        public string Path = "LACprima.dll";
        public int[] IPValue;
    }
}
