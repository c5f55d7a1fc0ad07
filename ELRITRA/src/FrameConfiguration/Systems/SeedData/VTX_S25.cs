/*
 * Seeds the frame options of the VTX_S25 system with the V20 frame family. DefaultFrame returns
 * one frame per mode and layout, and InitializeRepository lists the frames offered per tension
 * layout. InitializeFrameDetails registers per-frame delegates that fill bar locations, positions
 * 1 to 5 and pull-back frames. Unlike the V25 systems, it also has compression entries, which
 * switch on the pull-back load value and allow only V20PB as the pull-back frame. Compression
 * appears in neither DefaultFrame nor the repository, so its default is NoFrame and no compression
 * list is built.
 */
using ELRITRA.FrameConfiguration.Enumerations;
using ELRITRA.FrameConfiguration.Systems.Template;
using LACModel;
using System.Collections.Generic;
using System.Linq;

namespace ELRITRA.FrameConfiguration.Systems.SeedData
{
    internal class VTX_S25 : SystemConfigurationTemplate
    {
        /// <summary>
        /// Binds the class to VTX_S25; the second constructor lets the same seed data be built
        /// under another SystemTypes value.
        /// </summary>
        public VTX_S25() : base(SystemTypes.VTX_S25)
        {
        }

        /// <summary>
        /// Forwards whatever type is given, so a caller of this overload gets the V20 data under
        /// that type.
        /// </summary>
        public VTX_S25(SystemTypes type) : base(type)
        {
        }

        /// <summary>
        /// Falls back to NoFrame unless the mode is Tension. In tension, single and front-to-back
        /// layouts give V20EBFrame, and side-by-side and quad give V20EB2xFrame. So (Compression,
        /// Single) returns NoFrame even though a compression entry exists for V20EBFrame.
        /// </summary>
        protected override FrameCtrlType DefaultFrame(ModeEnum mode, SuspensionPointEnum type)
        {
            FrameCtrlType result = FrameCtrlType.NoFrame;
            if (mode == ModeEnum.Tension)
            {
                if (type == SuspensionPointEnum.Single || type == SuspensionPointEnum.Dual_Front_Back)
                {
                    result = FrameCtrlType.V20EBFrame;
                }
                else if (type == SuspensionPointEnum.Dual_Side_By_Side || type == SuspensionPointEnum.Quad)
                {
                    result = FrameCtrlType.V20EB2xFrame;
                }
            }
            return result;
        }

        protected override void InitializeFrameDetails()
        {
            // Enumerable.Range(1, 5) yields 1 through 5, one position fewer than the V25 systems
            // offer. A single tension hang gets no pull-back options.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Single, FrameCtrlType.V20EBFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.Position.AddRange(Enumerable.Range(1, 5));
                });

            // The plain V20 frame takes only pull-back choices, NoFrame or V20PB, with no bar
            // locations or positions.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V20Frame),
                f =>
                {
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.V20PB });
                });
            // The front-to-back extension-bar frame keeps rear and front bar locations, where the
            // V25 systems allow only None for this layout.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V20EBFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.Position.AddRange(Enumerable.Range(1, 5));
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.V20PB });
                });

            // Side-by-side hangs get a plain V20Frame entry as well as the 2x frame, matching the
            // three-frame repository list for that layout.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Side_By_Side, FrameCtrlType.V20Frame),
                f =>
                {
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.V20PB });
                });
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Dual_Side_By_Side, FrameCtrlType.V20EB2xFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.Position.AddRange(Enumerable.Range(1, 5));
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.V20PB });
                });

            // Quad has only the 2x frame, with the same bars, positions and pull-backs as
            // side-by-side.
            FrameDetails.Add(FormKey(ModeEnum.Tension, SuspensionPointEnum.Quad, FrameCtrlType.V20EB2xFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.Rear, ExtensionBarLocationEnum.Front });
                    f.Position.AddRange(Enumerable.Range(1, 5));
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.NoFrame, FrameCtrlType.V20PB });
                });

            // Compression entries allow only the None location and leave out NoFrame, so V20PB is
            // the only pull-back choice. They also switch on PullBackLoadValue, which no tension
            // entry touches.
            FrameDetails.Add(FormKey(ModeEnum.Compression, SuspensionPointEnum.Single, FrameCtrlType.V20EBFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.None });
                    f.Position.AddRange(Enumerable.Range(1, 5));
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.V20PB });
                    f.PullBackLoadValue.IsEnabled = true;
                });

            // The front-to-back compression entry is identical to the single one; there are no
            // compression entries for the side-by-side or quad layouts.
            FrameDetails.Add(FormKey(ModeEnum.Compression, SuspensionPointEnum.Dual_Front_Back, FrameCtrlType.V20EBFrame),
                f =>
                {
                    f.Location.AddRange(new ExtensionBarLocationEnum[] { ExtensionBarLocationEnum.None });
                    f.Position.AddRange(Enumerable.Range(1, 5));
                    f.PullBackFrame.AddRange(new FrameCtrlType[] { FrameCtrlType.V20PB });
                    f.PullBackLoadValue.IsEnabled = true;
                });
        }

        /// <summary>
        /// Only the Tension branch is built, so the compression frame details above have no
        /// matching repository list.
        /// </summary>
        protected override void InitializeRepository()
        {
            // Single and front-to-back offer the same three frames, side-by-side swaps in the 2x
            // frame, and quad keeps just NoFrame and V20EB2xFrame. Each default from DefaultFrame
            // appears in its layout's list.
            Repository = new Dictionary<ModeEnum, Dictionary<SuspensionPointEnum, List<FrameCtrlType>>>()
            {
                {
                    ModeEnum.Tension, new Dictionary<SuspensionPointEnum, List<FrameCtrlType>>()
                    {
                        {
                            SuspensionPointEnum.Single, new List<FrameCtrlType> (){
                                FrameCtrlType.NoFrame,
                                FrameCtrlType.V20Frame,
                                FrameCtrlType.V20EBFrame
                            }
                        },
                        {
                            SuspensionPointEnum.Dual_Front_Back, new List<FrameCtrlType> (){
                                FrameCtrlType.NoFrame,
                                FrameCtrlType.V20Frame,
                                FrameCtrlType.V20EBFrame
                            }
                        },
                        {
                            SuspensionPointEnum.Dual_Side_By_Side, new List<FrameCtrlType> (){
                               FrameCtrlType.NoFrame,
                               FrameCtrlType.V20Frame,
                               FrameCtrlType.V20EB2xFrame
                            }
                        },
                        {
                            SuspensionPointEnum.Quad, new List<FrameCtrlType> (){
                                FrameCtrlType.NoFrame,
                                FrameCtrlType.V20EB2xFrame
                            }
                        }
                    }

                }
            };
        }
    }
}
