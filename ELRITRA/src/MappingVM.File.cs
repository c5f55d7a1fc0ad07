using System;
using System.Collections.Generic;
using LACModel;

namespace ELRITRA
{
    /// <summary>
    /// The mapping settings a project file brings back (LAC.OpenProject), in the form
    /// LAC.SaveProject stored them.
    /// </summary>
    public partial class MappingVM
    {
        /// <summary>The file's product line; a file without one keeps the current line.</summary>
        public void InitializeProductType(ProductType? productType)
        {
            if (productType.HasValue)
                _model.ProductType = productType.Value;
            InitializeProductType();
        }

        /// <summary>
        /// The SPL-over-distance graph of a file: signal, frequency range, the two compared
        /// frequencies (enabled, list index) and the legends.
        /// </summary>
        public void InitializeSLPOverDistance(SignalType signalType, int freqRangeStart, int freqRangeStop,
            Tuple<bool, int> splodFreq1, Tuple<bool, int> splodFreq2, bool showLegends)
        {
            SignalTypeCollection.ModelValue = signalType;
            StartFrequency.Index = freqRangeStart;
            StopFrequency.Index = freqRangeStop;
            SPLODFreq1.Enabled = splodFreq1.Item1;
            SPLODFreq1.Index = splodFreq1.Item2;
            SPLODFreq2.Enabled = splodFreq2.Item1;
            SPLODFreq2.Index = splodFreq2.Item2;
            ShowSPLODLegends.Value = showLegends;
        }

        /// <summary>
        /// The flown subwoofers of a file: their delay settings, then the delays (box order),
        /// set last so that no settings change resets them.
        /// </summary>
        public void InitializeFlownSubwoofer(List<float> delays, string calcMethod, string frequency,
            string coverageDirection, float coverageAngle)
        {
            FlownSubwooferCalcMethod.ModelValue = calcMethod;
            FlownSubwooferFrequency.ModelValue = frequency;
            FlownSubwooferCoverageDirection.ModelValue = coverageDirection;
            FlownSubwooferCoverageAngle.Value = coverageAngle;
            for (int i = 0; delays != null && i < delays.Count && i < _lac.ArrayMdl.Speakers.Length; i++)
                _lac.ArrayMdl.Speakers[i].FlownSubDelay = delays[i];
            InitializeFlownSubwoofer();
        }
    }
}
