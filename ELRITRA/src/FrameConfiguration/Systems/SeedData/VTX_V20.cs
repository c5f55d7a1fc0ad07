/*
 * Seed data for the VTX_V20 system: which frames each load mode and suspension layout allows,
 * which frame is the default, and how each mode, layout and frame combination fills its option
 * collections. The three overrides feed SystemConfigurationTemplate, built with
 * SystemTypes.VTX_V20. Repository lists the choices, DefaultFrame picks one, and FrameDetails maps
 * keyed combinations to setup callbacks.
 */
using System.Collections.Generic;
using ELRITRA.FrameConfiguration.BaseClasses;
using ELRITRA.FrameConfiguration.Enumerations;
using ELRITRA.FrameConfiguration.Systems.Template;
using System;
using System.Linq;
using LACModel;

namespace ELRITRA.FrameConfiguration.Systems.SeedData
{
    class VTX_V20 : SystemConfigurationTemplate
    {
        /// <summary>
        /// Only passes SystemTypes.VTX_V20 to the template base, so the body has nothing to do.
        /// </summary>
        public VTX_V20() : base(SystemTypes.VTX_V20)
        {

        }

        protected override FrameCtrlType DefaultFrame(ModeEnum mode, SuspensionPointEnum type)
        {
            // Compression, and any layout not matched below, stays NoFrame, so only Tension ever
            // gets a real default frame.
            FrameCtrlType frame = FrameCtrlType.NoFrame;

            if (mode == ModeEnum.Tension)
                switch (type)
                {
                    // Single and front-back layouts use the single extension-bar frame, while
                    // side-by-side and quad layouts use the 2x variant. Each pick appears in
                    // Repository's list for that layout.
                    case SuspensionPointEnum.Single:
                    case SuspensionPointEnum.Dual_Front_Back:
                        frame = FrameCtrlType.V20EBFrame;
                        break;
                    case SuspensionPointEnum.Dual_Side_By_Side:
                    case SuspensionPointEnum.Quad:
                        frame = FrameCtrlType.V20EB2xFrame;
                        break;
                }

            return frame;
        }

        protected override void InitializeFrameDetails()
        {
            // Each entry keys a mode, layout and frame through FormKey to a callback that fills
            // the option collections of the object it receives. Combinations not added here, such
            // as Tension with Single and V20Frame, get no callback from this class.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Single, FrameCtrlType.V20EBFrame),
                (f) =>
                {
                    f.Location.AddRange(ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front);
                    // Range(1, 5) yields positions 1, 2, 3, 4 and 5.
                    f.Position.AddRange(Enumerable.Range(1, 5));
                });

            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V20Frame),
                (f) =>
                {
                    // Listing NoFrame alongside V20PB leaves the pull-back frame optional in
                    // Tension.
                    f.PullBackFrame.AddRange(FrameCtrlType.NoFrame, FrameCtrlType.V20PB);
                });

            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V20EBFrame),
                (f) =>
                {
                    f.Location.AddRange(ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front);
                    f.Position.AddRange(Enumerable.Range(1, 5));
                    f.PullBackFrame.AddRange(FrameCtrlType.NoFrame, FrameCtrlType.V20PB);
                });

            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Side_By_Side, FrameCtrlType.V20Frame),
                (f) =>
                {
                    f.PullBackFrame.AddRange(FrameCtrlType.NoFrame, FrameCtrlType.V20PB);
                });

            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Side_By_Side, FrameCtrlType.V20EB2xFrame),
                (f) =>
                {
                    f.Location.AddRange(ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front);
                    f.Position.AddRange(Enumerable.Range(1, 5));
                    f.PullBackFrame.AddRange(FrameCtrlType.NoFrame, FrameCtrlType.V20PB);
                });

            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Quad, FrameCtrlType.V20EB2xFrame),
                (f) =>
                {
                    f.Location.AddRange(ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front);
                    f.Position.AddRange(Enumerable.Range(1, 5));
                    f.PullBackFrame.AddRange(FrameCtrlType.NoFrame, FrameCtrlType.V20PB);
                });

            FrameDetails.Add(FormKey(ModeEnum.Compression, SuspensionPointEnum.Single, FrameCtrlType.V20EBFrame),
                (f) =>
                {
                    // Compression offers only the Rear location and only V20PB as pull-back frame,
                    // with no NoFrame option. It also enables the pull-back load value, which no
                    // Tension entry touches.
                    f.Location.AddRange(ExtensionBarLocationEnum.Rear);
                    f.Position.AddRange(Enumerable.Range(1, 5));
                    f.PullBackFrame.AddRange(FrameCtrlType.V20PB);
                    f.PullBackLoadValue.IsEnabled = true;
                });

            FrameDetails.Add(FormKey(ModeEnum.Compression, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V20EBFrame),
                (f) =>
                {
                    f.Location.AddRange(ExtensionBarLocationEnum.Rear);
                    f.Position.AddRange(Enumerable.Range(1, 5));
                    f.PullBackFrame.AddRange(FrameCtrlType.V20PB);
                    f.PullBackLoadValue.IsEnabled = true;
                });
        }

        protected override void InitializeRepository()
        {
            // Nested map from mode to layout to allowed frames. Compression has no side-by-side or
            // quad entries, and Tension Quad omits V20Frame. Every list starts with NoFrame.
            Repository = new Dictionary<ModeEnum, Dictionary<SuspensionPointEnum, List<FrameCtrlType>>>
            {
                {
                    ModeEnum.Tension, new Dictionary<SuspensionPointEnum, List<FrameCtrlType>>
                    {
                        { SuspensionPointEnum.Single, new List<FrameCtrlType> { FrameCtrlType.NoFrame, FrameCtrlType.V20Frame, FrameCtrlType.V20EBFrame } },
                        { SuspensionPointEnum.Dual_Front_Back, new List<FrameCtrlType> { FrameCtrlType.NoFrame, FrameCtrlType.V20Frame, FrameCtrlType.V20EBFrame} },
                        { SuspensionPointEnum.Dual_Side_By_Side, new List<FrameCtrlType> { FrameCtrlType.NoFrame, FrameCtrlType.V20Frame, FrameCtrlType.V20EB2xFrame } },
                        { SuspensionPointEnum.Quad, new List<FrameCtrlType> { FrameCtrlType.NoFrame, FrameCtrlType.V20EB2xFrame } }
                    }
                },
                {
                    ModeEnum.Compression, new Dictionary<SuspensionPointEnum, List<FrameCtrlType>>
                    {
                        { SuspensionPointEnum.Single, new List<FrameCtrlType> { FrameCtrlType.NoFrame, FrameCtrlType.V20EBFrame } },
                        { SuspensionPointEnum.Dual_Front_Back, new List<FrameCtrlType> { FrameCtrlType.NoFrame, FrameCtrlType.V20EBFrame } }
                    }
                }
            };
        }
    }
}
