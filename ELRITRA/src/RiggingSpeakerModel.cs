using System;
using LACModel;

namespace ELRITRA
{
    /// <summary>
    /// Rigging dimensions of one speaker, read from its box type's figures in Data (m, kg).
    /// </summary>
    public static class RiggingSpeakerModel
    {
        /// <summary>
        /// Height of the box; boxes laid horizontally in a GSoE stand on their side, so their
        /// width counts instead.
        /// </summary>
        public static float BoxHeight(SpeakerModel speaker, Data data, bool horizontalGSoEBoxes)
        {
            return Dimension(speaker, data, horizontalGSoEBoxes ? BoxDimension_.WIDTH : BoxDimension_.HEIGHT);
        }

        public static float BoxDepth(SpeakerModel speaker, Data data) => Dimension(speaker, data, BoxDimension_.DEPTH);

        public static float BoxWeight(SpeakerModel speaker, Data data) => Dimension(speaker, data, BoxDimension_.WEIGHT);

        /// <summary>
        /// Depth of the centre of gravity behind the front top corner.
        /// </summary>
        public static float CGDepth(SpeakerModel speaker, Data data) => Dimension(speaker, data, BoxDimension_.CG_DEPTH);

        /// <summary>
        /// Angle (radians) below the top face at which the centre of gravity lies, seen from the
        /// front top corner.
        /// </summary>
        public static float CGAngleRad(SpeakerModel speaker, Data data)
        {
            float depth = CGDepth(speaker, data);
            return depth == 0f ? 0f : (float)Math.Atan(Dimension(speaker, data, BoxDimension_.CG_HEIGHT) / depth);
        }

        public static float AFFrameOffset(SpeakerModel speaker, Data data) => Dimension(speaker, data, BoxDimension_.AF_OFF_SET_DEPTH);

        public static float AFFrameHeight(SpeakerModel speaker) => Data.getValueForDimension(speaker.Type, BoxDimension_.AF_FRAME_HEIGHT);

        public static float AFFrameDepth(SpeakerModel speaker, Data data) => Dimension(speaker, data, BoxDimension_.AF_FRAME_DEPTH);

        public static float AFFrameCG(SpeakerModel speaker, Data data) => Dimension(speaker, data, BoxDimension_.AF_CG_DEPTH);

        public static float SFFrameHeight(SpeakerModel speaker, Data data) => Dimension(speaker, data, BoxDimension_.SF_FRAME_HEIGHT);

        public static float SFFrameDepth(SpeakerModel speaker, Data data) => Dimension(speaker, data, BoxDimension_.SF_FRAME_DEPTH);

        public static float SFFrameCG(SpeakerModel speaker, Data data) => Dimension(speaker, data, BoxDimension_.SF_CG_DEPTH);

        private static float Dimension(SpeakerModel speaker, Data data, BoxDimension_ dimension)
        {
            float value;
            data.getValueForDimension(speaker.Type, dimension, out value);
            return value;
        }
    }
}
