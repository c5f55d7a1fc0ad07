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

        /// <summary>The theme chosen in the engine's options.</summary>
        partial void ReadUserTheme()
        {
            if (_lac == null || _lac.OptionsMdl == null) return;
            _userDark = _lac.OptionsMdl.Theme == LACModel.UserInterfaceTheme.Dark;
        }
    }
}
