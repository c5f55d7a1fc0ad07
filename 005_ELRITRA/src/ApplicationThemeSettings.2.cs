namespace ELRITRA
{
    public partial class ApplicationThemeSettings
    {
        /// <summary>The engine whose options hold the user's theme choice.</summary>
        private LAC _lac;

        /// <summary>Applies the theme chosen in the options of this engine (called by LACinit).</summary>
        public void ApplyTheme(LAC lac)
        {
            _lac = lac;
            ApplyTheme();
        }

        /// <summary>
        /// The option names its theme; a name with "Dark" or "Light" picks that theme, any other
        /// (such as a system default) follows Windows.
        /// </summary>
        partial void ReadUserTheme()
        {
            if (_lac == null || _lac.OptionsMdl == null) return;
            string name = _lac.OptionsMdl.Theme.ToString();
            if (name.IndexOf("Dark", System.StringComparison.OrdinalIgnoreCase) >= 0)
                _userDark = true;
            else if (name.IndexOf("Light", System.StringComparison.OrdinalIgnoreCase) >= 0)
                _userDark = false;
            else
                _userDark = null;
        }
    }
}
