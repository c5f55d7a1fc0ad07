using System.Configuration;

namespace ELRITRA.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Mono writes a setting that was not read or set in this run, or still holds its
        /// default, as an empty value, which a string setting (Theme) then reads back as "".
        /// Setting each value to itself first makes every value be written as it is.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsProperty property in Properties)
            {
                this[property.Name] = this[property.Name];
            }
            base.Save();
        }
    }
}
