/*
 * Links one frequency-response probe, chosen by index from the venue model's probe list, to the
 * UI. Checked mirrors the probe model's enabled flag and starts a recalculation and refresh.
 * Enabled is a separate flag kept only in this view model.
 */
using LACModel;
using LACUtilities;
using System;

namespace ELRITRA
{
    /// <summary>
    /// view model for single probe in frequency response graph
    /// </summary>
    public class ProbeVM : BaseVM
    {
        private LAC _lac;
        private int _index;
        private bool _enabled;

        public ProbeModel Model
        {
            // Looked up again on each access, so it reflects whatever probe is at _index in the
            // current venue model.
            get { return _lac.VenueMdl.FreqProbes[_index]; }
        }
        public int Index
        {
            get { return _index; }
        }
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;

                _enabled = value;
                OnPropertyChanged("Enabled");
            }
        }

        public bool Checked
        {
            get { return Model.enabled; }
            set
            {
                if (Checked == value) return;

                // For a probe with plane -1 and an index other than 8, the model stays unchanged.
                // The Checked notification below still fires, so bindings read back the old value.
                if (Model.plane == -1 && Index != 8)
                {
                }
                else
                {
                    Model.enabled = value;

                    if (value)
                    {
                        // Turning a probe on starts the frequency-response calculation before the
                        // refresh; turning it off skips that step.
                        _lac.MappingVM.StartFRcalc();
                    }

                    Enabled = true;
                    // The graph update and the DataChanged call run only when the LAC, its graph
                    // and its venue model all exist.
                    if (_lac != null && _lac.FrRespGraph != null && _lac.VenueMdl != null)
                    {
                        _lac.FrRespUpdate();
                        _lac.DataChanged();
                    }
                }
                OnPropertyChanged("Checked");
            }
        }

        public ProbeVM(LAC lac, int index)
        {
            _index = index;
            _lac = lac;
        }

        public void Clear()
        {
            Enabled = false;
            Model.Clear();
        }
    }
}
