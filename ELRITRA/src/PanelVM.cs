/*
 * Tracks which main panel is shown and maps a zoom factor to a zoom slider position.
 */
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public class PanelVM : BaseVM
    {
        public enum PanelModes
        {
            None,
            Venue,
            Mapping,
            Config,
            Startup,

            // Names the WPF front end uses for the same panels.
            ICON = Startup,
            VENUE = Venue,
            GroundRange = Venue,
            MAPPING = Mapping,
            Prediction = Mapping,
            CONFIG = Config,
            Arrays = Config,
            Operational = Config,
            ConfigurationOutput = Config
        }

        private PanelModes _curPanelMode;
        private IFileManager _fileManager;

        public PanelModes CurPanelMode
        {
            get { return _curPanelMode; }
            set
            {
                if (value == _curPanelMode)
                    return;

                // The dirty flag read before the change is handed back to MarkDirty after
                // listeners have run.
                var dirty = _fileManager.IsDirty();
                _curPanelMode = value;
                OnPropertyChanged();
                _fileManager.MarkDirty(dirty);
            }
        }

        public PanelVM(IFileManager fileManager)
        {
            _fileManager = fileManager;
        }

        public static float ZoomValueToSlider(float zoomValue)
        {
            // Above 1 the position is zoom times 20. At or below 1 it comes from 1/zoom on a
            // straight line: zoom 1 gives 20, matching the upper branch, and zoom 0.5 gives 1.
            if (zoomValue > 1.0f)
            {
                return zoomValue * 20.0f;
            }

            float slope = -0.05263158f;
            float yintcp = 2.0f - slope;

            return (1.0f / zoomValue - yintcp) / slope;
        }
    }
}
