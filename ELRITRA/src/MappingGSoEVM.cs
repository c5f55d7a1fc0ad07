/*
 * Exposes a MappingGSoEModel as bindable view-model parts: two pick lists for calculation method
 * and frequency, container spacing, container and per-container counts, array length and coverage
 * angle. Spacing and array length read and write model fields through ValueType accessors, and
 * both pass the options model's distance converter. Coverage angle goes through CoverageAngleValue
 * on this class, which turns the model's half angle into a full angle. Each part is created once
 * in the constructor behind a private setter, and each setter raises a change notification only
 * when the new value differs by Equals.
 */
using System;
using System.Linq.Expressions;
using LACModel;
using LACUtilities;
using ELRITRA.ViewModel;

namespace ELRITRA
{
    public class MappingGSoEVM : BaseVM
    {
		private ItemSelectionVM _calcMethod;
		public ItemSelectionVM CalcMethod
		{
			get { return _calcMethod; }
			// Only the constructor assigns this, so in practice it raises its notification once.
			private set
			{
				if (Equals(_calcMethod, value))
					return;

				_calcMethod = value;
				OnPropertyChanged("CalcMethod");
			}
		}

		private ItemSelectionVM _gSoEFrequency;
		public ItemSelectionVM Frequency
		{
			get { return _gSoEFrequency; }
			private set
			{
				if (Equals(_gSoEFrequency, value))
					return;

				_gSoEFrequency = value;
				OnPropertyChanged("Frequency");
			}
		}

		private FloatVM _availableSpacing;
		public FloatVM Spacing
		{
			get { return _availableSpacing; }
			private set 
			{
				if (Equals(_availableSpacing, value))
					return;

				_availableSpacing = value;
				OnPropertyChanged("Spacing");
			}
		}

		private ScrollableInteger _numContainers;
		public ScrollableInteger NumContainers
		{
			get { return _numContainers; }
			private set
			{
				if (Equals(_numContainers, value))
					return;

				_numContainers = value;
				OnPropertyChanged("NumContainers");
			}
		}

		private ScrollableInteger _numSubsPerContainer;
		public ScrollableInteger NumSubsPerContainer
		{
			get { return _numSubsPerContainer; }
			private set
			{
				if (Equals(_numSubsPerContainer, value))
					return;

				_numSubsPerContainer = value;
				OnPropertyChanged("NumSubsPerContainer");
			}
		}

		private FloatVM _subwooferArrayLength;
		public FloatVM SubwooferArrayLength
		{
			get { return _subwooferArrayLength; }
			private set
			{
				if (Equals(_subwooferArrayLength, value))
					return;

				_subwooferArrayLength = value;
				OnPropertyChanged("SubwooferArrayLength");
			}
		}

		private ScrollableFloatVM _coverageAngle;
		public ScrollableFloatVM CoverageAngle
		{
			get { return _coverageAngle; }
			private set
			{
				if (Equals(_coverageAngle, value))
					return;

				_coverageAngle = value;
				OnPropertyChanged("CoverageAngle");
			}
		}

        public float CoverageAngleValue
		{
            // The model holds half the angle: a model value of 45 is shown as 90 degrees.
            get { return _model.CoverAngle * 2f; }
            set
            {
                // The comparison uses the doubled value, so setting 90 while the model holds 45
                // returns early, while setting 120 stores 60 in the model.
                if (CoverageAngleValue == value)
                    return;

                _model.CoverAngle = value / 2f;
                OnPropertyChanged("CoverageAngleValue");
            }
        }

		internal MappingGSoEModel _model;
		internal ArrayModel arrayModel;

		/// <summary>
		/// The model and optionsMdl are dereferenced here, for the two counts and the distance
		/// converter, so either one being null throws during construction.
		/// </summary>
		public MappingGSoEVM(MappingGSoEModel model, ArrayModel arrayModel, OptionsModel optionsMdl)
        {
            _model = model;
	        this.arrayModel = arrayModel;
            CalcMethod = new ItemSelectionVM();
            // Option order fixes the indexes: Single Frequency is 0 and Average is 1.
            CalcMethod.SetOptionsAndIndex(new string[] {"Single Frequency", "Average"});
            
			Frequency = new ItemSelectionVM();
			// Entries are numeric strings so they can be read back as frequencies; the order fixes
			// the index of each one.
			Frequency.SetOptionsAndIndex(new string[]
			{
				"20",
				"31",
				"40",
				"50",
				"63",
				"80",
				"100",
				"125",
				"160",
				"200",
				"250",
				"315",
				"400",
				"500",
				"630",
				"800",
			});

        	// Reads and writes through CoverageAngleValue, not the model field, so the doubling
        	// and halving is applied.
        	CoverageAngle = new ScrollableFloatVM(new ValueType<MappingGSoEVM, float>(this ,x => x.CoverageAngleValue), null) { Units = LAC.strSymDeg };
            // Edits write straight back to ContDistance on the model through the accessor.
            Spacing = new FloatVM(new ValueType<MappingGSoEModel, float>( _model, x => x.ContDistance ), optionsMdl.distanceConverter);
			// These two counts start from the model's but are not tied to it, unlike the spacing
			// and length values.
			NumContainers = new ScrollableInteger { Value = _model.numSubStacks };
			NumSubsPerContainer = new ScrollableInteger { Value = _model.nSubsNum };
			// Tied to the model like Spacing, and uses the same distance converter, so both
			// lengths are shown and entered in one unit setting.
			SubwooferArrayLength = new FloatVM(new ValueType<MappingGSoEModel,float>( _model, x => x.SubArrayLength), optionsMdl.distanceConverter);
        }
    }
}
