/*
 * Seed data for the VTX_25_II_CS system. It defines only the Compression mode, with Single and
 * Dual_Front_Back suspension points. The base constructor calls InitializeRepository, then
 * InitializeFrameDetails, then builds the tree. Because of that, these overrides run before this
 * class's constructor body and must not depend on anything that body sets. Repository chooses
 * which frames exist. FrameDetails, keyed by FormKey, fills extra data into particular frames.
 * DefaultFrame names the preselected frame for each suspension point.
 */
using ELRITRA.FrameConfiguration.DataContractClasses;
using ELRITRA.FrameConfiguration.Enumerations;
using ELRITRA.FrameConfiguration.Systems.Template;
using LACModel;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ELRITRA.FrameConfiguration.Systems.SeedData
{
    class VTX_25_II_CS : SystemConfigurationTemplate
    {
        public VTX_25_II_CS() : base(SystemTypes.VTX_25_II_CS)
        {
        }

        protected override FrameCtrlType DefaultFrame(ModeEnum mode, SuspensionPointEnum type)
        {
            // NoFrame is the fallback for every mode other than Compression and for any suspension
            // point the switch does not set.
            FrameCtrlType result = FrameCtrlType.NoFrame;
            switch(mode)
            {
                case ModeEnum.Compression:
                    switch(type)
                    {
                        case SuspensionPointEnum.Single:
                        case SuspensionPointEnum.Dual_Front_Back:
                            result = FrameCtrlType.V25EBFrame;
                            break;
                        case SuspensionPointEnum.Dual_Side_By_Side:
                        case SuspensionPointEnum.Quad:
                            // Side-by-side and quad keep NoFrame. This system's repository has no
                            // entries for them anyway.
                            break;
                    }
                    break;
            }
            return result;
        }

        protected override void InitializeFrameDetails()
        {
            // Single and Dual_Front_Back V25EBFrame get identical details. These are a Front
            // location, and positions from Enumerable.Range(1, 6), which is the six values 1, 2,
            // 3, 4, 5 and 6. They also get two pull-back frame options and an enabled pull-back
            // load.
            FrameDetails.Add(FormKey(ModeEnum.Compression, SuspensionPointEnum.Single, FrameCtrlType.V25EBFrame), (FrameType f) =>
            {
                f.Location.AddRange(new ExtensionBarLocationEnum[]
                {
                    ExtensionBarLocationEnum.Front
                });
                f.Position.AddRange(Enumerable.Range(1, 6));
                f.PullBackFrame.AddRange(new FrameCtrlType[] {
                    FrameCtrlType.VT25PB,
                    FrameCtrlType.V20DF
                });

                f.PullBackLoadValue.IsEnabled = true;
            });
            FrameDetails.Add(FormKey(ModeEnum.Compression, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V25EBFrame), (FrameType f) =>
            {
                f.Location.AddRange(new ExtensionBarLocationEnum[]
                {
                    ExtensionBarLocationEnum.Front
                });
                f.Position.AddRange(Enumerable.Range(1, 6));
                f.PullBackFrame.AddRange(new FrameCtrlType[] {
                    FrameCtrlType.VT25PB,
                    FrameCtrlType.V20DF
                });

                f.PullBackLoadValue.IsEnabled = true;
            });
            // The 2x frame gets the pull-back options and the enabled load, but no location or
            // position, so those collections stay empty.
            FrameDetails.Add(FormKey(ModeEnum.Compression, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V25EB2xFrame), (FrameType f) =>
            {
                f.PullBackFrame.AddRange(new FrameCtrlType[] {
                    FrameCtrlType.VT25PB,
                    FrameCtrlType.V20DF
                });

                f.PullBackLoadValue.IsEnabled = true;
            });
        }

        protected override void InitializeRepository()
        {
            // The order of the keys sets the order of modes and suspension points in the built
            // tree. Every default from DefaultFrame, V25EBFrame, appears in its list.
            Repository = new Dictionary<ModeEnum, Dictionary<SuspensionPointEnum, List<FrameCtrlType>>>()
            {
                { ModeEnum.Compression, new Dictionary<SuspensionPointEnum, List<FrameCtrlType>>()
                    {
                        { SuspensionPointEnum.Single,  new List<FrameCtrlType>() { FrameCtrlType.V25EBFrame } },
                        { SuspensionPointEnum.Dual_Front_Back, new List<FrameCtrlType>() { FrameCtrlType.V25EBFrame, FrameCtrlType.V25EB2xFrame } },
                    }
                }
            };
        }
    }
}
