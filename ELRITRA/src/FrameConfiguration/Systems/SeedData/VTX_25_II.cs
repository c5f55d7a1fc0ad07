/*
 * Seeds the frame options of the VTX_25_II system through three overrides of the template.
 * DefaultFrame returns one frame per mode and suspension layout. InitializeRepository lists the
 * frames offered for each layout. InitializeFrameDetails registers, per mode, layout and frame, a
 * delegate that fills the allowed extension-bar locations, bar positions and pull-back frames.
 * Only tension mode appears in any of the three, so every other mode gets NoFrame and no entries.
 * The data matches VTX_S28 line for line apart from the system type.
 */
using ELRITRA.FrameConfiguration.Enumerations;
using ELRITRA.FrameConfiguration.Systems.Template;
using LACModel;
using System.Collections.Generic;
using System.Linq;

namespace ELRITRA.FrameConfiguration.Systems.SeedData
{
    internal class VTX_25_II : SystemConfigurationTemplate
    {
        /// <summary>
        /// Passes the fixed system type to the base template; the class adds no state of its own.
        /// </summary>
        public VTX_25_II() : base(SystemTypes.VTX_25_II)
        {
        }

        /// <summary>
        /// Starts from NoFrame and replaces it only in tension mode: Single and Dual_Front_Back
        /// give V25EBFrame, while Dual_Side_By_Side and Quad give V25EB2xFrame. For example,
        /// (Tension, Quad) returns V25EB2xFrame, while any other mode or suspension value returns
        /// NoFrame.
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
            // Each entry is keyed by FormKey of mode, layout and frame, and its delegate fills the
            // lists only when invoked. On a single hang the extension-bar frame offers rear or
            // front bars at positions 1 to 6, since Enumerable.Range(1, 6) yields six values, and
            // it offers no pull-back frames.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Single, FrameCtrlType.V25EBFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.Position.AddRange(Enumerable.Range(1, 6));
                });
            // VT48AFFrame on a single hang takes a bar location but gets no positions or pull-back
            // frames. V25Frame and VT48SFFrame are offered for this layout in the repository but
            // get no entry here.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Single, FrameCtrlType.VT48AFFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                });

            // From front-to-back hangs onward, every entry offers the same three pull-back
            // choices, with NoFrame first so a hang can still go without a pull-back frame.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V25Frame),
                f =>
                {
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.VT25PB, FrameCtrlType.VT48SFFrame });
                });
            // Unlike the single-hang entry, the front-to-back extension-bar frame allows only the
            // None location while keeping positions 1 to 6.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V25EBFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.None });
                    f.Position.AddRange(Enumerable.Range(1, 6));
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.VT25PB, FrameCtrlType.VT48SFFrame });
                });
            // Both VT48 frames on a front-to-back hang take rear or front bars and have no
            // positions list.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.VT48AFFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.PullBackFrame.AddRange(new FrameCtrlType[] {  FrameCtrlType.NoFrame, FrameCtrlType.VT25PB, FrameCtrlType.VT48SFFrame });
                });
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
            // Quad hangs repeat the side-by-side entry exactly. The 2x frame is the only frame
            // besides NoFrame that the repository offers for Quad.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Quad, FrameCtrlType.V25EB2xFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.Position.AddRange(Enumerable.Range(1, 6));
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.VT25PB, FrameCtrlType.VT48SFFrame });
                });
        }

        /// <summary>
        /// Rebuilds the whole table, keyed first by mode and then by suspension layout. Only the
        /// Tension key is added, so the table holds no list for any other mode.
        /// </summary>
        protected override void InitializeRepository()
        {
            // The lists shrink as layouts widen: five frames for single and front-to-back, three
            // for side-by-side and two for quad. Each list starts with NoFrame and contains the
            // default DefaultFrame gives for that layout.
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
