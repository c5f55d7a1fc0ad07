/*
 * Seed data for the VTX_A8 system, Tension mode only. Single and Dual_Front_Back default to
 * A8Frame, while Dual_Side_By_Side and Quad default to A8EBBackFrame. The repository gives each
 * suspension point NoFrame plus three or four frame types. Only two Single frames receive details,
 * and both get Rear and Front extension bar locations. The other frames keep empty locations,
 * positions and pull-back options, and their pull-back load stays disabled.
 */
using ELRITRA.FrameConfiguration.DataContractClasses;
using ELRITRA.FrameConfiguration.Enumerations;
using ELRITRA.FrameConfiguration.Systems.Template;
using LACModel;
using System.Collections.Generic;
using System.Linq;
namespace ELRITRA.FrameConfiguration.Systems.SeedData
{
    class VTX_A8 : SystemConfigurationTemplate
    {
        public VTX_A8() : base(SystemTypes.VTX_A8)
        {
        }

        protected override FrameCtrlType DefaultFrame(ModeEnum mode, SuspensionPointEnum type)
        {
            // Any mode other than Tension, or a suspension point the switch does not handle, stays
            // NoFrame.
            FrameCtrlType result = FrameCtrlType.NoFrame;
            switch(mode)
            {
                case ModeEnum.Tension:
                    switch(type)
                    {
                        case SuspensionPointEnum.Single:
                        case SuspensionPointEnum.Dual_Front_Back:
                            result = FrameCtrlType.A8Frame;
                            break;
                        case SuspensionPointEnum.Dual_Side_By_Side:
                        case SuspensionPointEnum.Quad:
                            result = FrameCtrlType.A8EBBackFrame;
                            break;
                    }
                    break;
            }
            return result;
        }

        protected override void InitializeFrameDetails()
        {
            // These details apply only to A8Frame under Single. A8Frame under Dual_Front_Back gets
            // a different FormKey and gets no locations.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Single, FrameCtrlType.A8Frame), (FrameType f) =>
            {
                f.Location.AddRange(new ExtensionBarLocationEnum[]
                {
                    ExtensionBarLocationEnum.Rear,
                    ExtensionBarLocationEnum.Front
                });
            });
            // A8MFFrame also appears under Dual_Side_By_Side, but only the Single entry receives
            // these Rear and Front locations.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Single, FrameCtrlType.A8MFFrame), (FrameType f) =>
            {
                f.Location.AddRange(new ExtensionBarLocationEnum[]
                {
                    ExtensionBarLocationEnum.Rear,
                    ExtensionBarLocationEnum.Front
                });
            });
        }

        protected override void InitializeRepository()
        {
            // Single and Dual_Side_By_Side also offer A8MFFrame; the other two suspension points
            // do not. The key order here sets the order of the built tree.
            Repository = new Dictionary<ModeEnum, Dictionary<SuspensionPointEnum, List<FrameCtrlType>>>()
            {
                { ModeEnum.Tension,  new Dictionary<SuspensionPointEnum, List<FrameCtrlType>>()
                    {
                        { SuspensionPointEnum.Single, new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.A8Frame, FrameCtrlType.A8MFFrame, FrameCtrlType.A8SBFrame } },
                        { SuspensionPointEnum.Dual_Front_Back, new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.A8Frame, FrameCtrlType.A8SBFrame} },
                        { SuspensionPointEnum.Dual_Side_By_Side, new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.A8EBBackFrame, FrameCtrlType.A8MFFrame, FrameCtrlType.A8SBFrame}},
                        { SuspensionPointEnum.Quad, new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.A8EBBackFrame, FrameCtrlType.A8SBFrame} }
                    }
                }
            };
        }
    }
}
