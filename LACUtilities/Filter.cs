namespace LACUtilities
{
    /// <summary>
    /// Kinds of EQ filter. The EQ graph reads a filter's shape from its name; a cabinet filter
    /// record names its kind by the same text (filter.type, e.g. "PEQ").
    /// </summary>
    public enum FilterType
    {
        None,
        PEQ,
        HPSh1,
        HPSh2,
        PARAMETRIC_2,
        Peak,
        LPBt12,
        HighShelf,
        LowShelf,
        LowAndHighPass,
        ParametricEQ,
        HPBt12,
        LPSh1
    }

    /// <summary>
    /// One EQ filter of a cabinet (a row of LAC.Flts). type is a FilterType name; q applies to
    /// parametric filters and slope to shelves.
    /// </summary>
    public struct filter
    {
        public bool enable;
        public string type;
        public int freq;
        public float gain;
        public float q;
        public float slope;
    }

    public static class FilterUtility
    {
        private const float DefaultQ = 4.0f;
        private const float DefaultSlope = 4.0f;

        /// <summary>
        /// The factory setting of filter slot index: off, 0 dB, Q 4. Slots 0 (array size), 3 (air
        /// absorption) and 4 (throw distance) are shelves, the others parametric. Default
        /// frequencies: slot 0 1 kHz, 1 3 kHz, 2 6.3 kHz, 3 12 kHz, 4 6.3 kHz (20 kHz when
        /// highBand4, for products whose throw filter sits at the top of the band), others 1 kHz.
        /// </summary>
        public static void ResetToDefault(int index, ref filter f, bool highBand4)
        {
            f.enable = false;
            f.gain = 0;
            f.q = DefaultQ;
            f.slope = DefaultSlope;
            f.type = (index == 0 || index == 3 || index == 4) ? FilterType.HPSh1.ToString() : FilterType.PEQ.ToString();
            switch (index)
            {
                case 1: f.freq = 3000; break;
                case 2: f.freq = 6300; break;
                case 3: f.freq = 12000; break;
                case 4: f.freq = highBand4 ? 20000 : 6300; break;
                default: f.freq = 1000; break;
            }
        }
    }
}
