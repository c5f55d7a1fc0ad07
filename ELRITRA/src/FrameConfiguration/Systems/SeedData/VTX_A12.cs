/*
 * Seed data for the VTX_A12 system, Tension mode only. All four suspension points offer NoFrame
 * plus two frame types. Single and Dual_Front_Back default to A12EBBackFrame, while
 * Dual_Side_By_Side and Quad default to A12Frame. Only one frame gets extra details. Every other
 * frame keeps the empty collections that FrameType's constructor creates.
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
    class VTX_A12 : SystemConfigurationTemplate
    {
        public VTX_A12() : base(SystemTypes.VTX_A12)
        {
        }

        protected override FrameCtrlType DefaultFrame(ModeEnum mode, SuspensionPointEnum type)
        {
            // Any mode other than Tension falls back to NoFrame.
            FrameCtrlType result = FrameCtrlType.NoFrame;
            switch(mode)
            {
                case ModeEnum.Tension:
                    switch(type)
                    {
                        case SuspensionPointEnum.Single:
                        case SuspensionPointEnum.Dual_Front_Back:
                            result = FrameCtrlType.A12EBBackFrame;
                            break;
                        case SuspensionPointEnum.Dual_Side_By_Side:
                        case SuspensionPointEnum.Quad:
                            result = FrameCtrlType.A12Frame;
                            break;
                    }
                    break;
            }
            return result;
        }

        protected override void InitializeFrameDetails()
        {
            // Only the A12SBFrame under Dual_Front_Back gets these pull-back options. The same
            // frame type under the other suspension points gets different keys from FormKey and
            // stays empty. This single entry also satisfies the base class's check that
            // FrameDetails is not empty.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.A12SBFrame), (FrameType f) =>
            {
                f.PullBackFrame.AddRange(new FrameCtrlType[] {
                    FrameCtrlType.NoFrame,
                    FrameCtrlType.VT48AFFrame
                });
            });
        }

        protected override void InitializeRepository()
        {
            // Each list starts with NoFrame, so no frame is always one of the choices. Each
            // default from DefaultFrame appears in the list of its own suspension point.
            Repository = new Dictionary<ModeEnum, Dictionary<SuspensionPointEnum, List<FrameCtrlType>>>()
            {
                { ModeEnum.Tension,  new Dictionary<SuspensionPointEnum, List<FrameCtrlType>>()
                    {
                        { SuspensionPointEnum.Single, new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.A12EBBackFrame, FrameCtrlType.A12SBFrame } },
                        { SuspensionPointEnum.Dual_Front_Back, new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.A12EBBackFrame, FrameCtrlType.A12SBFrame} },
                        { SuspensionPointEnum.Dual_Side_By_Side, new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.A12Frame, FrameCtrlType.A12SBFrame}},
                        { SuspensionPointEnum.Quad, new List<FrameCtrlType>() { FrameCtrlType.NoFrame, FrameCtrlType.A12Frame, FrameCtrlType.A12SBFrame} }
                    }
                }
            };
        }
    }
}
