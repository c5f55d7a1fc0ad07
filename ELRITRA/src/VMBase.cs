/*
 * Base view model that exposes the LAC's unit settings. It listens to the options model and
 * re-raises UnitsFeet, UnitsCF and LengthSym whenever IsImperial changes.
 */
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public class VMBase : BaseVM
    {
        protected const string strSymFt = "'";
        protected const string strSymM = " m";

        /// <summary>
        /// Shows at most one decimal: 2.46 becomes "2.5" and 3 becomes "3".
        /// </summary>
        protected const string Form01 = "0.#";

        protected LAC _lac;
        public float UnitsCF
        {
            get { return _lac.UnitsCF; }
        }

        public bool UnitsFeet
        {
            get { return _lac.OptionsMdl.IsImperial; }
        }
        public string LengthSym
        {
            get { return UnitsFeet ? strSymFt : strSymM; }
        }
        public VMBase(LAC lac)
        {
            _lac = lac;
            _lac.OptionsMdl.PropertyChanged += (o, e) =>
            {
                if(e.PropertyName == "IsImperial")
                {
                    OnPropertyChanged("UnitsFeet");
                    OnPropertyChanged("UnitsCF");
                    OnPropertyChanged("LengthSym");
                }
            };
        }
    }
}
