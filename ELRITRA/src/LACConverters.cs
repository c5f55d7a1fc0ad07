/*
 * Extension helpers that fit LAC state to the panel view models. They pick the cluster type,
 * restyle and enter a tab when the panel mode changes, and rebuild the cabinet view-model list.
 * SelectedTabChanged writes the shared panRoom colour fields through SetBackground before each
 * tab's enter routine runs. BoxesFromOld clears old cabinets before creating new ones wired to the
 * array view model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using LACModel;
using LACUtilities;
using static ELRITRA.PanelVM;

namespace ELRITRA
{
    public static class LACConverters
    {
        public static ClusterType ArrayTypeFromOld(LAC lac)
        {
            // With no WPF application or main window, Two_Way is returned and lac is never read.
            if (System.Windows.Application.Current == null || System.Windows.Application.Current.MainWindow == null)
            {
                return ClusterType.Two_Way;
            }
            return lac.ArrayMdl.ClusterType;
        }

        public static void SelectedTabChanged(this LAC lac, PanelModes mode)
        {
            Color color = ColorUtility.Instance.GetColor("GraphBackgroundColor");
            lac.annotationBrush = ColorUtility.Instance.GetDrawingBrush("WhiteColor", 255);
            // Modes other than Venue, Mapping and Config, Startup included, skip restyling; only
            // the brush reset and the speaker check apply.
            switch (mode)
            {
                case PanelModes.Venue:
                    lac.SetBackground(color, lac.VenueVM.panelTextV);
                    lac.SetBackground(color, lac.VenueVM.panelRoomV);
                    lac.TabVenue_Enter(null, null);
                    break;
                case PanelModes.Mapping:
                    lac.SetBackground(color, lac.MappingVM.MappingPanel.panelText);
                    lac.SetBackground(color, lac.MappingVM.MappingPanel.splOverDistancePanelText);
                    lac.TabMapping_Enter(null, null);
                    // The fixed count of four requires both FrequencyCheckbox and FreqColor to
                    // hold at least four entries.
                    for (int i=0; i<4; i++)
                    {
                        lac.MappingVM.FrequencyCheckbox[i].Color = lac.MappingVM.FreqColor[i];
                    }
                    break;
                case PanelModes.Config:
                    lac.SetBackground(color, lac.ConfigVM.panelTextC);
                    lac.TabArrayConf_Enter();
                    break;
            }
            // Speaker settings are built only when the list is empty, so later tab switches reuse
            // them.
            if (mode != PanelModes.Startup)
            {
                if (lac.MappingVM.SpeakerSettings.Count == 0)
                {
                    lac.MappingVM.EvaluateSpeakerSettings(true);
                }
            }
        }
        
        /// <summary>
        /// Each call overwrites panRoomR/G/B, so they hold the colour of the last panel restyled.
        /// </summary>
        private static void SetBackground(this LAC lac, Color color, DoubleBufferPanel panel)
        {
            lac.panRoomR = color.R;
            lac.panRoomG = color.G;
            lac.panRoomB = color.B;

            panel.BackColor = ColorUtility.Instance.GetDrawingColor((int)color.A, (int)color.R, (int)color.G, (int)color.B);
        }

        public static void BoxesFromOld(this ArrayVM arrayVM, LAC lac)
        {
            // RDNet systems keep their existing cabinet list untouched.
            if (lac.MappingMdl.GetCurrentSystemType() == LACModel.SystemTypes.RDNet)
            {
                return;
            }

            // The list is copied before Clear so the old cabinets can still be unsubscribed and
            // disposed, which stops disposed cabinets from reaching Cabinet_PropertyChanged.
            List<CabinetVM> cabinets = lac.ArrayVM.CabinetList.ToList();
            lac.ArrayVM.CabinetList.Clear();
            foreach (CabinetVM a_cab in cabinets)
            {
                a_cab.PropertyChanged -= arrayVM.Cabinet_PropertyChanged;
                a_cab.Dispose();
            }

            if (lac.ArrayMdl.ClusterType == ClusterType.Sub_Only)
            {
                for (int i = 0; i < lac.MappingGSoEMdl.NumContainers; i++)
                {
                    for (int j = 0; j < lac.MappingGSoEMdl.NumSubsPerContainer; j++)
                    {
                        // The index runs across containers: with 3 subs per container, container
                        // 1, sub 2 gets 1*3+2 = 5.
                        CabinetVM cabinet = new CabinetVM(lac, j, i, i * lac.MappingGSoEMdl.NumSubsPerContainer + j);
                        lac.ArrayVM.CabinetList.Add(cabinet);
                        cabinet.RaiseAllProperties();
                        cabinet.PropertyChanged += arrayVM.Cabinet_PropertyChanged;
                    }
                }
            }
            else
            {
                // Other cluster types get one cabinet per box, all in container 0, with index
                // equal to position.
                for (int i = 0; i < lac.ArrayMdl.NumBoxes; i++)
                {
                    CabinetVM cabinet = new CabinetVM(lac, i, 0, i);
                    lac.ArrayVM.CabinetList.Add(cabinet);
                    cabinet.RaiseAllProperties();
                    cabinet.PropertyChanged += arrayVM.Cabinet_PropertyChanged;
                }
            }
            // A single notification is raised once the whole list is rebuilt.
            arrayVM.TriggerBoxesChanged();
        }
    }
}
