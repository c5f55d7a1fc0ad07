using LACModel;

namespace ELRITRA
{
    /// <summary>
    /// Weights and weight moments of the boxes of an array (kg, kg·m).
    /// </summary>
    public static class RiggingArrayModel
    {
        /// <summary>
        /// Weight of the boxes of the array, frames not included.
        /// </summary>
        public static float ArrayWt(ArrayModel arrayMdl, Data data)
        {
            float weight = 0f;
            for (int i = 0; i < arrayMdl.NumBoxes; i++)
            {
                weight += RiggingSpeakerModel.BoxWeight(arrayMdl.Speakers[i], data);
            }
            return weight;
        }

        /// <summary>
        /// Sum of each box's centre-of-gravity X times its weight; divide by ArrayWt for the
        /// array's centre of gravity.
        /// </summary>
        public static float CGx(ArrayModel arrayMdl, Data data)
        {
            float moment = 0f;
            for (int i = 0; i < arrayMdl.NumBoxes; i++)
            {
                moment += arrayMdl.Speakers[i].XGravityX * RiggingSpeakerModel.BoxWeight(arrayMdl.Speakers[i], data);
            }
            return moment;
        }

        /// <summary>
        /// Sum of each box's centre-of-gravity Y times its weight.
        /// </summary>
        public static float CGy(ArrayModel arrayMdl, Data data)
        {
            float moment = 0f;
            for (int i = 0; i < arrayMdl.NumBoxes; i++)
            {
                moment += arrayMdl.Speakers[i].XGravityY * RiggingSpeakerModel.BoxWeight(arrayMdl.Speakers[i], data);
            }
            return moment;
        }

        /// <summary>
        /// Weight of the array frame (AF) that fits the top box.
        /// </summary>
        public static float ArrayFrameWeight(ArrayModel arrayMdl, Data data)
        {
            float weight;
            data.getValueForDimension(arrayMdl.BoxZero.Type, BoxDimension_.AF_FRAME_WEIGHT, out weight);
            return weight;
        }

        /// <summary>
        /// Weight of the short frame (SF) that fits the top box.
        /// </summary>
        public static float SmallFrameWeight(ArrayModel arrayMdl, Data data)
        {
            float weight;
            data.getValueForDimension(arrayMdl.BoxZero.Type, BoxDimension_.SF_FRAME_WEIGHT, out weight);
            return weight;
        }
    }
}
