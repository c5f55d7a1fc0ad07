/*
 * Holds the layout settings for mapping an array: cover angle, container spacing, the container
 * count, the subarrays per container, and a subarray length stored in the given ArrayModel's last
 * box.
 */
using LACModel;

namespace ELRITRA
{
    public class MappingGSoEModel
    {
        private ArrayModel arrayModel;

        public float CoverAngle { get; set; }
        public float SubArrayLength
        {
            // Read and written as the negated YBotOfBox: setting 3 stores -3, and a YBotOfBox of
            // -3 reads back as 3.
            get { return -arrayModel.LastBox.YBotOfBox; }
            set { arrayModel.LastBox.YBotOfBox = -value; }
        }
        // each container element
        public int NumContainers
        {
            get { return numSubStacks; }
        }
        // each subarray within each container element
        public int NumSubsPerContainer
        {
            get { return nSubsNum; }
        }
        public float ContDistance { get; set; } = 10;
        public int numSubStacks { get; set; } = 1;
        public int nSubsNum { get; set; } = 6;

        public MappingGSoEModel(ArrayModel arrayModel)
        {
            this.arrayModel = arrayModel;
        }
    }
}
