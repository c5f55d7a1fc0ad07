/*
 * Models a stepped gain control: each GainRefinement builds an ascending gain scale from minus to
 * plus a limit and keeps one cursor, _index, which also selects the matching entry of its
 * frequency and slope tables. GainRefinementCollection finds a refinement by its filter index.
 * GainRefinementRepository holds static collections built from fixed tables and shared by all
 * callers. Callers move the cursor with SetGain, SetIndex or the step methods, then read Gain,
 * Freq and Slope, which all use that same cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EQGraphControl
{
    public class GainRefinement
    {
        /// <summary>
        /// Key that GainRefinementCollection matches when looking this refinement up.
        /// </summary>
        public int FilterIndex { get; private set; }
        public double Gain
        {
            get { return Gains[_index]; }
        }

		public int Freq
		{
			get { return Frequencies[_index]; }
		}
		
		public double Slope
        {
            get { return Slopes[_index]; }
		 }

        /// <summary>
        /// Frequencies and Slopes are read at the same _index as Gains, so each table needs at
        /// least as many entries as Gains, or Freq and Slope throw IndexOutOfRangeException.
        /// </summary>
        public int[] Frequencies { get; private set; }
        public double[] Gains { get; private set; }
        public double[] Slopes { get; private set; }

        double _maxLimit;
        double _minLimit;
        double _steps;
        /// <summary>
        /// Position in Gains. It stays 0, the lowest gain, until a setter moves it, and only
        /// SetGain clamps it to the valid range.
        /// </summary>
        int _index;

        public bool CanIncrementGain
        {
            // True exactly when _index is not 0: at index 0 Gain equals Gains.First(), so both
            // tests fail. IncrementGain lowers _index, so check this before calling it.
            get { return Gain != Gains.First() || _index != 0; }

        }

        public bool CanDecrementGain
        {
            // False only at the last index, because Gains holds distinct values; DecrementGain
            // would step past it.
            get { return Gain != Gains.Last() || _index != Gains.Count() - 1 ; }
        }

        public GainRefinement(int filterIndex, double limit, double steps, int[] freq, double[] slope)
        {
            FilterIndex = filterIndex;

            _maxLimit = limit * 1;
            _minLimit = limit * -1;
            _steps = steps;

            List<double> g = new List<double>();

            // For limit 16 and steps 0.5 the loop adds 65 values: -16, -15.5, ..., 16. The <= test
            // keeps +limit only because repeatedly adding 0.5 or 1 stays exact in floating point.
            for (double gain = _minLimit; gain <= _maxLimit; gain += _steps)
            {
                g.Add(gain);
            }

            Gains = g.ToArray();

            // The arrays are kept by reference, not copied, so refinements built from the same
            // static tables share them.
            Frequencies = freq;
            Slopes = slope;
        }

        public void SetGain(double gainVaue)
        {
            // Values above the top of the scale go to the last index, and values below the bottom
            // go to index 0.
            if (gainVaue > _maxLimit)
            {
                _index = Gains.Count() - 1;
            }
            else if (gainVaue < _minLimit)
            {
                _index = 0;
            }
            else
            {
                // The offset from -limit divided by the step, truncated. With limit 16 and step
                // 0.5, 3.3 gives (3.3 + 16) / 0.5 = 38.6, so the index is 38 and Gain is 3.
                _index = (int)((gainVaue + _maxLimit) / _steps);
            }
        }

        /// <summary>
        /// No range check: an index outside Gains makes the next Gain, Freq or Slope read throw.
        /// </summary>
        public void SetIndex(int index)
        {
            _index = index;
        }

        public void IncrementGain()
        {
            // Moves one entry toward Gains[0], the lowest value, with no bounds check; callers
            // test CanIncrementGain first.
            _index--;
        }

        public void DecrementGain()
        {
            // Moves one entry toward the end of Gains, also unchecked; pair it with
            // CanDecrementGain.
            _index++;
        }
    }

    public class GainRefinementCollection
    {
        public GainRefinement this[int filterIndex]
        {
            // First throws InvalidOperationException when no refinement has this filter index, so
            // call Contains beforehand. With duplicate filter indexes, the earliest one added
            // wins.
            get { return _gainRefinements.First((g) => g.FilterIndex == filterIndex); }
        }

        private List<GainRefinement> _gainRefinements = new List<GainRefinement>();
        public GainRefinementCollection(params GainRefinement[] gains)
        {
            _gainRefinements = new List<GainRefinement>();

            // A null or empty params array leaves the collection empty.
            if (gains != null && gains.Length > 0)
            {
                _gainRefinements.AddRange(gains);
            }
        }

        public bool Contains(int filterIndex)
        {
            return _gainRefinements.Any((g) => g.FilterIndex == filterIndex);
        }
    }

    public sealed class GainRefinementRepository
    {
        /// <summary>
        /// Frequency and slope tables laid out in step with the gain scale of the refinement that
        /// uses them, one entry per gain index.
        /// </summary>
        private static int[] VTXFreqASC = { 230, 250, 272, 300, 335, 375, 412, 462, 515, 580, 650, 730, 825, 925, 1000, 1000, 1150, 1280, 1450, 1650, 1850, 2060, 2300, 2580, 2900, 3250, 3650, 4120, 4620, 5150, 5800 };
		private static double[] VTXSlopeASC = { 4, 4, 4, 4, 4.1, 4.2, 4.3, 4.4, 4.5, 4.6, 4.7, 4.8, 5, 5.2, 5.4, 6, 5.4, 5.2, 5, 4.8, 4.7, 4.6, 4.5, 4.4, 4.3, 4.2, 4.1, 4, 4, 4, 4 };

		private static int[] SRXFreqASC = { 140, 160, 180, 210, 230, 240, 250, 261, 272, 286, 300, 317, 335, 355, 375, 394, 412, 437, 462, 487, 515, 547, 580, 615, 650, 690, 730, 780, 825, 875, 925, 965, 1000, 1075, 1150, 1210, 1280, 1380, 1450, 1550, 1650, 1750, 1850, 1955, 2060, 2180, 2300, 2440, 2580, 2740, 2900, 3070, 3250, 3450, 3650, 3885, 4120, 4320, 4620, 4900, 5150, 5450, 5800, 6200, 6500 };
		private static double[] SRXSlopeASC = { 4, 4, 4, 4, 4.1, 4.2, 4.3, 4.4, 4.5, 4.6, 4.7, 4.8, 5, 5.2, 5.4, 6, 5.4, 5.2, 5, 4.8, 4.7, 4.6, 4.5, 4.4, 4.3, 4.2, 4.1, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4.1, 4.2, 4.3, 4.4, 4.5, 4.6, 4.7, 4.8, 5, 5.2, 5.4, 6, 5.4, 5.2, 5, 4.8, 4.7, 4.6, 4.5, 4.4, 4.3, 4.2, 4.1, 4, 4, 4, 4, 4 };
		
		private static int[] SRXFreqTDC = { 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 20000, 18000, 17500, 17000, 16500, 16000, 15500, 15000, 14500, 14000, 13500, 13100, 12800, 12600, 12400, 12200, 12000, 11500, 11000, 10500, 10100, 9800, 9500, 9100, 8800, 8500, 8200, 7800, 7500, 7000, 6800, 6500, 6000 };
		private static double[] SRXSlopeTDC = { 4, 4, 4, 4, 4.1, 4.2, 4.3, 4.4, 4.5, 4.6, 4.7, 4.8, 5, 5.2, 5.4, 6, 5.4, 5.2, 5, 4.8, 4.7, 4.6, 4.5, 4.4, 4.3, 4.2, 4.1, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4.1, 4.2, 4.3, 4.4, 4.5, 4.6, 4.7, 4.8, 5, 5.2, 5.4, 6, 5.4, 5.2, 5, 4.8, 4.7, 4.6, 4.5, 4.4, 4.3, 4.2, 4.1, 4, 4, 4, 4, 4 };

		/// <summary>
		/// These static instances are shared by every caller. Each GainRefinement carries its own
		/// _index, so moving the gain through one reference moves it for all.
		/// </summary>
		public static GainRefinementCollection VTXValue = new GainRefinementCollection(
                                                        new GainRefinement(0, 15, 1, VTXFreqASC, VTXSlopeASC));

        public static GainRefinementCollection SRXValue = new GainRefinementCollection(
														new GainRefinement(0, 16, 0.5, SRXFreqASC, SRXSlopeASC),
														new GainRefinement(4, 16, 0.5, SRXFreqTDC, SRXSlopeTDC));
    }
}
