/*
 * Declares Box1, a plain struct of float fields holding one box's angles and the X/Y positions of
 * its top, bottom, centre point and aperture edges. It also declares BoxDimension_, a list of
 * dimension and drawing keys. Neither type holds logic, and a default Box1 has every field at 0.
 */
using System.Runtime.CompilerServices;



namespace ELRITRA
{
    public struct Box1 
    {


        public float SA;                            // Splay angle between top and bottom of box
        public float Inclination_angle;             // Rigging to horizon
        public float Actual_pointing_angle;         // Center of box to horizon

        public float X_top_of_box;
        public float Y_top_of_box;

        public float X_bottom_of_box;
        public float Y_bottom_of_box;

        public float X_center_point;                // Generally pivot point for rigging
        public float Y_center_point;

        public float X_top_of_aperture;
        public float Y_top_of_aperture;

        public float X_bottom_of_aperture;
        public float Y_bottom_of_aperture;


    }

    /// <summary>
    /// Members take implicit values from 0 in declaration order, HEIGHT 0 through
    /// BOX_SIZE_FOR_DRAWING 27, so inserting or moving one renumbers every member that follows it.
    /// </summary>
    public enum BoxDimension_
    {
        HEIGHT,
        WIDTH,
        DEPTH,
        HALF_ANGLE_DRAFT,
        WEIGHT,
        CG_DEPTH,
        CG_HEIGHT,
        AF_FRAME_HEIGHT,
        AF_FRAME_DEPTH,
        SF_FRAME_HEIGHT,
        SF_FRAME_DEPTH,
        AF_OFF_SET_DEPTH,
        AF_CG_DEPTH,
        SF_CG_DEPTH,
        SF_REAR_HOLE_DEPTH,
        REV_AF_OFF_SET_DEPTH,
        REV_SF_OFF_SET_DEPTH,
        AF_FRAME_WEIGHT,
        SF_FRAME_WEIGHT,
        BLOCK_NOTE,
        MODEL_OLD,
        EXT_BAR_SHIFT,
        X_OFFSET,
        FRONT_OFFSET,
        FRONT_X_OFFSET,
        FRONT_X_REVERSE,
        FRONT_Y_REVERSE,
        BOX_SIZE_FOR_DRAWING,


    };


}
