/*
 * Moves user options between an OptionsModel and the application's stored settings,
 * Settings.Default. ReadProperties loads them, first upgrading the stored settings when they are
 * flagged for it. SaveProperties writes and saves them. The two SPL mapping steps are stored and
 * read separately, as enum names, by their own pair of methods.
 */
using System;

using LACModel;

namespace ELRITRA
{
    public static class OptionsModelLogic
    {
        /// <summary>
        /// Every method reads and writes this one shared default settings instance.
        /// </summary>
        private static ELRITRA.Properties.Settings Properties
        {
            get { return ELRITRA.Properties.Settings.Default; }
        }

        public static void ReadProperties(this OptionsModel OptionsMdl)
        {
            // Upgrade copies values from a previous application version's settings; clearing the
            // flag and saving makes this happen only once.
            if (Properties.UpgradeRequired)
            {
                // Properties in property file need to be upgraded
                Properties.Upgrade();
                Properties.UpgradeRequired = false;
                Properties.Save();
            }

            // Stored code 1 means Imperial and any other value means Metric; SaveProperties writes
            // 1 or 2.
            OptionsMdl.Units = (Properties.SystemUnits == 1) ? DataUnits.Imperial : DataUnits.Metric;
            OptionsMdl.SnapToGrid = Properties.SnapToGrid;
            OptionsMdl.GridSize = Properties.GridSize;
            // Isobars is stored as the enum's integer value.
            OptionsMdl.Isobars = (IsobarType)Properties.Isobars;
            OptionsMdl.ShowErrorMessagesInAcousticalMappingPage = Properties.ShowMappingErrors;
            OptionsMdl.EnableCoverageShadowing = Properties.EnableCoverageShadowing;
            OptionsMdl.Temperature = Properties.Temperature;
            OptionsMdl.Humidity = Properties.Humidity;
            OptionsMdl.AutomaticallyCheckUpdatesOnStart = Properties.AutomaticallyCheckUpdatesOnStart;
            OptionsMdl.SittingHt = Properties.SittingHt;
            OptionsMdl.StandingHt = Properties.StandingHt;
            OptionsMdl.Temperature = Properties.Temperature;
            OptionsMdl.Humidity = Properties.Humidity;
            OptionsMdl.AutomaticallyCalculateSPLMapping = Properties.AutomaticallyCalculateSPLMapping;
            OptionsMdl.AutoSaveProjectName = Properties.AutoSaveProjectName;
            OptionsMdl.AutoSaveProjectDate = Properties.AutoSaveProjectDate;
            // Theme is stored as an enum name; Enum.Parse throws if the text names no
            // UserInterfaceTheme member.
            OptionsMdl.Theme = (UserInterfaceTheme)Enum.Parse(typeof(UserInterfaceTheme), Properties.Theme);
        }

        public static void SaveProperties(this OptionsModel OptionsMdl) 
        {
            if (OptionsMdl.Units == DataUnits.Imperial)
                Properties.SystemUnits = 1;
            else
                Properties.SystemUnits = 2;
            Properties.SnapToGrid = OptionsMdl.SnapToGrid;
            Properties.GridSize = OptionsMdl.GridSize;
            Properties.Isobars = (int)OptionsMdl.Isobars;
            Properties.ShowMappingErrors = OptionsMdl.ShowErrorMessagesInAcousticalMappingPage;
            Properties.EnableCoverageShadowing = OptionsMdl.EnableCoverageShadowing;
            Properties.Temperature = OptionsMdl.Temperature;
            Properties.Humidity = OptionsMdl.Humidity;
            Properties.AutomaticallyCheckUpdatesOnStart = OptionsMdl.AutomaticallyCheckUpdatesOnStart;
            Properties.SittingHt = OptionsMdl.SittingHt;
            Properties.StandingHt = OptionsMdl.StandingHt;
            Properties.AutomaticallyCalculateSPLMapping = OptionsMdl.AutomaticallyCalculateSPLMapping;
            Properties.AutoSaveProjectName = OptionsMdl.AutoSaveProjectName;
            Properties.AutoSaveProjectDate = OptionsMdl.AutoSaveProjectDate;
            Properties.Theme = OptionsMdl.Theme.ToString();
            // Nothing persists until Save; the mapping steps are written only by
            // SaveSPLMappingStep.
            Properties.Save();
        }
        public static void SaveSPLMappingStep(this OptionsModel OptionsMdl)
        {
            // Enum names are saved as text, which GetSPLMappingStep reads back with TryParse.
            Properties.GSoESPLMappingStep = OptionsMdl.GSoESPLMappingStep.ToString();
            Properties.SPLMappingStep = OptionsMdl.SPLMappingStep.ToString();
            Properties.Save();
        }

        /// <summary>
        /// A stored value that does not parse falls back to Each_1dB for GSoE and to Each_dot_1dB
        /// for the other step.
        /// </summary>
        public static void GetSPLMappingStep(this OptionsModel OptionsMdl)
        {
            SplMappingStepsEnum GSoEStep;
            if(Enum.TryParse(Properties.GSoESPLMappingStep,out GSoEStep))
            {
                OptionsMdl.GSoESPLMappingStep = GSoEStep;
            }else
            {
                OptionsMdl.GSoESPLMappingStep = SplMappingStepsEnum.Each_1dB;
            }

            SplMappingStepsEnum Step;
            if (Enum.TryParse(Properties.SPLMappingStep, out Step))
            {
                OptionsMdl.SPLMappingStep = Step;
            }else
            {
                OptionsMdl.SPLMappingStep = SplMappingStepsEnum.Each_dot_1dB;
            }
        }
    }
}
