/*
 * Seeds the frame options of the VTX_S28 system with V25 and VT48 frames. The data is the same as
 * VTX_25_II line for line, with only the system type differing, so a change meant for both must be
 * made in both. DefaultFrame returns one frame per mode and layout, and InitializeRepository lists
 * the frames offered per tension layout. InitializeFrameDetails registers delegates that fill bar
 * locations, positions 1 to 6 and pull-back frames for each mode, layout and frame. Tension is the
 * only mode in all three.
 */
using ELRITRA.FrameConfiguration.Enumerations;
using ELRITRA.FrameConfiguration.Systems.Template;
using LACModel;
using System.Collections.Generic;
using System.Linq;

namespace ELRITRA.FrameConfiguration.Systems.SeedData
{
    internal class VTX_S28 : SystemConfigurationTemplate
    {
        /// <summary>
        /// Passes the fixed VTX_S28 type to the base; there is no overload that takes another type.
        /// </summary>
        public VTX_S28() : base(SystemTypes.VTX_S28)
        {
        }

        /// <summary>
        /// Only tension mode changes the NoFrame fallback. (Tension, Single) or (Tension,
        /// Dual_Front_Back) returns V25EBFrame, (Tension, Dual_Side_By_Side) or (Tension, Quad)
        /// returns V25EB2xFrame, and every other combination returns NoFrame.
        /// </summary>
        protected override FrameCtrlType DefaultFrame(ModeEnum mode, SuspensionPointEnum type)
        {
            FrameCtrlType result = FrameCtrlType.NoFrame;
            if (mode == ModeEnum.Tension)
            {
                if (type == SuspensionPointEnum.Single || type == SuspensionPointEnum.Dual_Front_Back)
                {
                    result = FrameCtrlType.V25EBFrame;
                }
                else if (type == SuspensionPointEnum.Dual_Side_By_Side || type == SuspensionPointEnum.Quad)
                {
                    result = FrameCtrlType.V25EB2xFrame;
                }
            }
            return result;
        }

        protected override void InitializeFrameDetails()
        {
            // The delegates run only when invoked, and each appends to the lists of the object
            // passed in. The single-hang extension-bar frame offers rear or front bars at
            // positions 1 to 6 and no pull-back frames.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Single, FrameCtrlType.V25EBFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.Position.AddRange(Enumerable.Range(1, 6));
                });
            // VT48AFFrame gets bar locations only. Frames listed in the repository but missing
            // here, such as V25Frame on a single hang, get no detail entry.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Single, FrameCtrlType.VT48AFFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                });

            // Every tension entry from front-to-back onward offers the same pull-back set of
            // NoFrame, VT25PB and VT48SFFrame.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V25Frame),
                f =>
                {
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.VT25PB, FrameCtrlType.VT48SFFrame});
                });
            // Here the extension-bar frame is limited to the None location, unlike its
            // rear-or-front options on a single hang, while still offering positions 1 to 6.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V25EBFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.None });
                    f.Position.AddRange(Enumerable.Range(1, 6));
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.VT25PB, FrameCtrlType.VT48SFFrame });
                });
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.VT48AFFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.PullBackFrame.AddRange(new FrameCtrlType[] {  FrameCtrlType.NoFrame, FrameCtrlType.VT25PB, FrameCtrlType.VT48SFFrame });
                });
            // The VT48SFFrame entry matches the VT48AFFrame one: rear or front bars and no
            // positions.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.VT48SFFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.VT25PB, FrameCtrlType.VT48SFFrame });
                });
            // The 2x extension-bar frame, the default of side-by-side and quad hangs, takes its
            // bars like the single-width one.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Side_By_Side, FrameCtrlType.V25EB2xFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.Position.AddRange(Enumerable.Range(1, 6));
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.VT25PB, FrameCtrlType.VT48SFFrame });
                });
            // The quad entry duplicates the side-by-side one, so changing bar positions for the 2x
            // frame means editing both keys.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Quad, FrameCtrlType.V25EB2xFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.Position.AddRange(Enumerable.Range(1, 6));
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.VT25PB, FrameCtrlType.VT48SFFrame });
                });
        }

        /// <summary>
        /// Replaces the repository with a Tension-only table, so no list exists for any other mode.
        /// </summary>
        protected override void InitializeRepository()
        {
            // Each layout's list starts with NoFrame and narrows as the layout widens, from five
            // frames down to two for Quad. Each list also holds the default that DefaultFrame
            // returns for that layout.
            Repository = new Dictionary<ModeEnum, Dictionary<SuspensionPointEnum, List<FrameCtrlType>>>()
            {
                {
                    ModeEnum.Tension, new Dictionary<SuspensionPointEnum, List<FrameCtrlType>>()
                    {
                        {
                            SuspensionPointEnum.Single, new List<FrameCtrlType> (){
                                FrameCtrlType.NoFrame,
                                FrameCtrlType.V25Frame,
                                FrameCtrlType.V25EBFrame,
                                FrameCtrlType.VT48AFFrame,
                                FrameCtrlType.VT48SFFrame
                            }
                        },
                        {
                            SuspensionPointEnum.Dual_Front_Back, new List<FrameCtrlType> (){
                                FrameCtrlType.NoFrame,
                                FrameCtrlType.V25Frame,
                                FrameCtrlType.V25EBFrame,
                                FrameCtrlType.VT48AFFrame,
                                FrameCtrlType.VT48SFFrame
                            }
                        },
                        {
                            SuspensionPointEnum.Dual_Side_By_Side, new List<FrameCtrlType> (){
                               FrameCtrlType.NoFrame,
                               FrameCtrlType.V25Frame,
                               FrameCtrlType.V25EB2xFrame
                            }
                        },
                        {
                            SuspensionPointEnum.Quad, new List<FrameCtrlType> (){
                                FrameCtrlType.NoFrame,
                                FrameCtrlType.V25EB2xFrame
                            }
                        }
                    }

                }
            };
        }
    }
}
