/*
 * Extension methods on ArrayModel that work out per-box rigging data for a speaker array:
 * Orientation and Polarity flags around the run of sub boxes, splay angles in degrees, pin limits,
 * and centre-of-gravity points. Most angles come from BoxAngleByPinNumber, a per-type list in
 * which the pin index picks the degree value. V20 pins whose angle depends on the preceding box
 * are handled by hard-coded switches. SetAngPin turns an integer angle into a pin, and
 * SetModelAngle and GetRAng turn a pin back into degrees. Two loops write Speakers indices up to
 * 23, so Speakers is expected to hold at least 24 entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public static class ArrayModelLogic
    {
        /// <summary>
        /// Sets Orientation and Polarity to true on every box outside the sub run and on the
        /// non-sub boxes inside it. When the run spans more than one index, its lowest sub is also
        /// set and the other subs keep their flags. Full and GSoE clusters are left untouched.
        /// Example with six boxes and subs at 2 and 4: boxes 0 and 1 are set, sub 2 is set as the
        /// lowest sub, non-sub 3 is set, sub 4 keeps its flags, and indices 5 to 23 are set.
        /// </summary>
        public static void FRModelCheck(this ArrayModel ArrayMdl)
        {
            if (ArrayMdl.ClusterType == ClusterType.Full || ArrayMdl.ClusterType == ClusterType.GSoE)
            {
                // Nothing to check
                return;
            }

            // Find bottom of the subs
            int NumBottomSubs = -1;
            // NumBottomSubs and NumTopSubs hold box indices, not counts: the lowest and the
            // highest position whose box IsSub, or -1 while none has been found.
            int NumTopSubs = -1;
            // One pass scans from both ends at once and stops when both are found; with a single
            // sub box, both indices end up equal.
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                if (NumBottomSubs == -1 && ArrayMdl.Speakers[i].IsSub)
                    NumBottomSubs = i;

                int iTop = ArrayMdl.NumBoxes - 1 - i;

                if (NumTopSubs == -1 && ArrayMdl.Speakers[iTop].IsSub)
                    NumTopSubs = iTop;

                if (NumBottomSubs != -1 && NumTopSubs != -1)
                    break;

            }

            // No sub box anywhere: boxes 0 to NumBoxes-1 get both flags set to true and nothing
            // else applies.
            if (NumBottomSubs == -1)
            {
                ArrayMdl.SetAllOrientation(true);
                return;
            }


            // Set all boxes from 0- to first sub to Up - facing.
            if(NumBottomSubs > 0)
                for (int i = 0; i < NumBottomSubs; i++)
                {
                    ArrayMdl.Speakers[i].Orientation = true;
                    ArrayMdl.Speakers[i].Polarity = true;
                }

            // With a single sub box this range is skipped, so that sub keeps its current flags.
            if (NumBottomSubs != NumTopSubs)
            {
                for (int i = NumBottomSubs; i <= NumTopSubs; i++)
                {

                    // Boxes flagged IsTopBox inside the sub range are never changed here.
                    if (ArrayMdl.Speakers[i].IsTopBox == false)
                    {
                        // Inside the range, non-sub boxes are always set, while a sub box is set
                        // only at the lowest sub index.
                        if (ArrayMdl.Speakers[i].IsSub == true || ArrayMdl.ClusterType == ClusterType.GSoE)
                        {
                            if (i == NumBottomSubs)
                            {
                                ArrayMdl.Speakers[i].Orientation = true;
                                ArrayMdl.Speakers[i].Polarity = true;
                            }
                        }
                        else
                        {
                            ArrayMdl.Speakers[i].Orientation = true;
                            ArrayMdl.Speakers[i].Polarity = true;
                        }                        
                    }
                }

            }

            // The bound is 24, not NumBoxes, so entries past the last box are set too; Speakers
            // must hold at least 24 entries.
            for (int i = NumTopSubs + 1; i < 24; i++) //Start after last sub box
            {
                ArrayMdl.Speakers[i].Orientation = true;
                ArrayMdl.Speakers[i].Polarity = true;
            }

        }
        /// <summary>
        /// Gives degrees for V20 pins 1 to 3, whose table entries are -1. Pin 1 gives 0.5 after a
        /// V20, 4.5 after a T12, 3.5 after a V12 or V12D, and 0 otherwise. Pins 2 and 3 give 7.5
        /// and 11 after a V12 or V12D, and 0.75 and 1 after anything else. Any other pin gives 0.
        /// </summary>
        private static float calculateAngleForV20Family(BoxTypes prevBox , int pinNumber)
        {
            float angle = 0;
            switch (pinNumber)
            {
                case 1:
                    if (prevBox == BoxTypes.V20)
                    {
                        angle = .5f;
                    }
                    else if (prevBox == BoxTypes.T12)
                    {
                        angle = 4.5f;
                    }
                    else if (prevBox == BoxTypes.V12 || prevBox == BoxTypes.V12D)
                    {
                        angle = 3.5f;
                    }
                    break;
                case 2:
                    if (prevBox == BoxTypes.V12 || prevBox == BoxTypes.V12D)
                    {
                        angle = 7.5f;
                    }
                    else
                    {
                        angle = .75f;
                    }
                    break;
                case 3:
                    if (prevBox == BoxTypes.V12 || prevBox == BoxTypes.V12D)
                    {
                        angle = 11;
                    }
                    else
                    {
                        angle = 1;
                    } 
                    break;
            }
            return angle;

        }
        /// <summary>
        /// Sets AngDeg for box n from its pin AngPin, its type bt and the previous type btPrev,
        /// then caps the result in Compact clusters. AngDeg starts as the raw pin number, which
        /// types without a case below keep. Table lookups index BoxAngleByPinNumber with AngPin, so
        /// the pin must lie within that type's list. Example: a V20 on pin 2 reads -1 from the
        /// table and falls back to calculateAngleForV20Family, giving 7.5 after a V12 and 0.75
        /// after a V20.
        /// </summary>
        public static void SetModelAngle(this ArrayModel ArrayMdl, int n, BoxTypes bt, BoxTypes btPrev, bool bUp)
        {
            // skip autocalc for accessories
            if (ArrayMdl.Speakers[n].Accessory.IsEnabled)
                return;

            ArrayMdl.Speakers[n].AngDeg = ArrayMdl.Speakers[n].AngPin;

            switch (bt)
            {
                case BoxTypes.A128:
                case BoxTypes.V12DM:
                    ArrayMdl.Speakers[n].AngDeg = BoxAngleByPinNumber[bt][ArrayMdl.Speakers[n].AngPin];
                    // Directly after a VRA900W-family box, these two types are set to 0 degrees
                    // whatever their pin.
                    if (Helper.IsOneOf(btPrev, BoxTypes.VRA900W, BoxTypes.VRA900WX, BoxTypes.VRA900WDXL, BoxTypes.VRA900WDXLDM))
                        ArrayMdl.Speakers[n].AngDeg = 0;
                    break;

                case BoxTypes.V12D:
                case BoxTypes.V18SW:
                case BoxTypes.CWT:
                    ArrayMdl.Speakers[n].AngDeg = BoxAngleByPinNumber[bt][ArrayMdl.Speakers[n].AngPin];
                    break;

                case BoxTypes.C18SP:
                    ArrayMdl.Speakers[n].AngDeg = BoxAngleByPinNumber[bt][ArrayMdl.Speakers[n].AngPin];
                    // A C18SP directly after one of these C18SP variants is set to 0 degrees.
                    if (btPrev == BoxTypes.C18SPH || btPrev == BoxTypes.C18SPHF || btPrev == BoxTypes.C18SPFX || btPrev == BoxTypes.C18SPHFX)
                        ArrayMdl.Speakers[n].AngDeg = 0;
                    break;

                case BoxTypes.C18S:
                    ArrayMdl.Speakers[n].AngDeg = BoxAngleByPinNumber[bt][ArrayMdl.Speakers[n].AngPin];
                    // A C18S directly after one of these C18SB variants is set to 0 degrees.
                    if (btPrev == BoxTypes.C18SB || btPrev == BoxTypes.C18SBH || btPrev == BoxTypes.C18SBFX || btPrev == BoxTypes.C18SBHFX)
                        ArrayMdl.Speakers[n].AngDeg = 0;
                    break;

                case BoxTypes.V20:
                    float angleBelowV20 = BoxAngleByPinNumber[bt][ArrayMdl.Speakers[n].AngPin];
                    // -1 marks pins 1 to 3, whose angle depends on the previous box.
                    if (angleBelowV20 != -1)
                    {
                        ArrayMdl.Speakers[n].AngDeg = angleBelowV20;
                    }
                    else
                    {
                        ArrayMdl.Speakers[n].AngDeg = calculateAngleForV20Family(btPrev, ArrayMdl.Speakers[n].AngPin);
                    }
                    break;

                case BoxTypes.T12:
                    // A T12 keeps its raw pin as degrees, except that pin 1 after a V20 becomes
                    // 4.5.
                    if (ArrayMdl.Speakers[n].AngPin == 1 && btPrev == BoxTypes.V20)
                        ArrayMdl.Speakers[n].AngDeg = 4.5f;
                    break;

                case BoxTypes.C18SPH:
                case BoxTypes.C18SPHF:
                case BoxTypes.C18SPFX:
                case BoxTypes.C18SPHFX:
                case BoxTypes.C18SB:
                case BoxTypes.C18SBH:
                case BoxTypes.C18SBFX:
                case BoxTypes.C18SBHFX:
                case BoxTypes.VRA900W:
                case BoxTypes.VRA900WX:
                case BoxTypes.VRA900WDXL:
                case BoxTypes.VRA900WDXLDM:
                    // These types take no splay: both angle and pin are reset to 0, overwriting
                    // the stored pin.
                    ArrayMdl.Speakers[n].AngDeg = 0;
                    ArrayMdl.Speakers[n].AngPin = 0;
                    break;
                default:
                    // For any other type, pin 14 is stepped down to 13 with 13.5 degrees when bUp
                    // is false; every other pin stays as raw degrees.
                    if (ArrayMdl.Speakers[n].AngPin == 14 && bUp == false)
                    {
                        ArrayMdl.Speakers[n].AngPin--;
                        ArrayMdl.Speakers[n].AngDeg = 13.5f;
                    }
                    break;

            }

            // In compact clusters, limit the angle to the allowed maximum
            if ((ArrayMdl.ClusterType == ClusterType.Compact) && (n > 0))
            {
                // A V12 following a V20SPDGD is held to 10 degrees before the general limit is
                // applied.
                if (ArrayMdl.Speakers[n].AngDeg > 10 && ArrayMdl.Speakers[n].Type == BoxTypes.V12 && ArrayMdl.Speakers[n - 1].Type == BoxTypes.V20SPDGD)
                {
                    ArrayMdl.Speakers[n].AngDeg = 10;
                }

                // Box n-1's type goes in as GetAngMax's bt and box n's type as btPrev, so the
                // limit is chosen mainly by the previous box. Example: a V20 followed by a T12
                // gives 4.5.
                float AngMax = ArrayMdl.GetAngMax(n, ArrayMdl.Speakers[n-1].Type, ArrayMdl.Speakers[n].Type);
                if (ArrayMdl.Speakers[n].AngDeg > AngMax)
                {
                    ArrayMdl.Speakers[n].AngDeg = AngMax;
                }
            }
        }

        /// <summary>
        /// Returns a degree limit. A V20 gets 12.5, lowered to 4.5 when btPrev is T12 or to 11 when
        /// btPrev is V12D. C18S, A128 and V12DM get the last entry of their BoxAngleByPinNumber
        /// list (15, 12 and 12). Everything else gets 10.
        /// </summary>
        public static float GetAngMax(this ArrayModel ArrayMdl, int n, BoxTypes bt, BoxTypes btPrev)
        {
            float AngMax = 10;

            if (bt == BoxTypes.V20)
            {
                AngMax = 12.5f;
                if (btPrev == BoxTypes.T12)
                    AngMax = 4.5f;
                else if (btPrev == BoxTypes.V12D)
                    AngMax = 11;
            }
            else if (bt == BoxTypes.C18S || bt == BoxTypes.A128 || bt == BoxTypes.V12DM)
            {
                AngMax = BoxAngleByPinNumber[bt].Last();
            }
            return AngMax;
        }
        /// <summary>
        /// Returns the highest pin allowed at box n. In Compact clusters it rates box n+1 against
        /// box n, so n+1 must be a valid index. Otherwise it rates box n against box n-1, or
        /// against None for the first box. Example: a V20 after a V12 allows pins 0 to 3, matching
        /// the four V12 cases in GetRAng.
        /// </summary>
        public static int GetAngTMax(this ArrayModel ArrayMdl, int n)
        {
            BoxTypes bt = ArrayMdl.Speakers[n].Type;
            // None marks that there is no previous box, where a V20 takes its full pin range.
            BoxTypes btPrev = BoxTypes.None;

            if (ArrayMdl.ClusterType == ClusterType.Compact)
            {
                bt = ArrayMdl.Speakers[n + 1].Type;
                btPrev = ArrayMdl.Speakers[n].Type;
            }
            else
            {
                if (n > 0)
                    btPrev = ArrayMdl.Speakers[n - 1].Type;
            }

            int AngTMax = 0;
            if (bt == BoxTypes.V20)
            {
                // A V20 after any type not listed here gets 0, allowing only pin 0.
                if (btPrev == BoxTypes.V20 || btPrev == BoxTypes.None)
                    AngTMax = 12;
                else if (btPrev == BoxTypes.T12)
                    AngTMax = 1;
                else if (btPrev == BoxTypes.V12 || btPrev == BoxTypes.V12D)
                    AngTMax = 3;
            }
            else if (bt == BoxTypes.V18SW || bt == BoxTypes.CWT)
            {
                AngTMax = 10;
            }
            else if (bt == BoxTypes.T12)
            {
                // Outside Compact clusters, or after anything but a V20, a T12 stays at 0.
                if (btPrev == BoxTypes.V20 && ArrayMdl.ClusterType ==
                    ClusterType.Compact)
                {
                    AngTMax = 1;
                }
            }
            else if (bt == BoxTypes.C18S)
            {
                // Count - 1 is the last valid pin: 10 for the eleven C18S entries.
                AngTMax = BoxAngleByPinNumber[bt].Count - 1;
            }
            else if (bt == BoxTypes.A128 || bt == BoxTypes.V12DM)
            {
                // Gives 12 for the thirteen-entry A128 and V12DM lists.
                AngTMax = BoxAngleByPinNumber[bt].Count - 1;
            }
            else
            {
                AngTMax = 10;
            }



            // Limit for accessories
            if (ArrayMdl.Speakers[n].Accessory.Value == AccessoryType.Gooseneck)
            {
                // A gooseneck on box n replaces whatever limit was found with 3, even where the
                // type gave 0.
                AngTMax = 3;
            }

            return AngTMax;
        }


        /// <summary>
        /// Like GetAngTMax, but it always rates box n against box n-1 whatever the cluster type. A
        /// V20 gets 12 (1 after a T12), A128 and V12DM get 12, and the rest get 10. A gooseneck on
        /// box n gives 3.
        /// </summary>
        public static int GetMaxAngle(this ArrayModel ArrayMdl, int n)
        {
            int AngMax;
            BoxTypes bt = ArrayMdl.Speakers[n].Type;
            BoxTypes btPrev = BoxTypes.None;

            if (n > 0)
                btPrev = ArrayMdl.Speakers[n - 1].Type;

            switch (bt)
            {
                case BoxTypes.V20:
                    AngMax = 12;
                    if (btPrev == BoxTypes.T12)
                        AngMax = 1;

                    break;

                case BoxTypes.V18SW:
                case BoxTypes.CWT:
                case BoxTypes.C18SP:
                    AngMax = 10;
                    break;

                case BoxTypes.A128:
                case BoxTypes.V12DM:
                    AngMax = 12;
                    break;

                default:
                    AngMax = 10;
                    break;
            }



            // Limit for accessories
            if (ArrayMdl.Speakers[n].Accessory.Value == AccessoryType.Gooseneck)
            {
                AngMax = 3;
            }

            return AngMax;
        }

        /// <summary>
        /// Converts pin ang of box n into degrees. The table is chosen by box type and, for a V20,
        /// also by the previous type; a rigging offset is added for flown arrays. An ang with no
        /// matching case, or a type not handled, returns ang as a float. Example: a regular V20 on
        /// pin 10 gives 7.5, which becomes 7.2 with Bishop rigging or 8.2 with Hangfire rigging
        /// when flown.
        /// </summary>
        public static float GetRAng(this ArrayModel ArrayMdl, int ang, int n, Rigging RiggingBot)
        {
            float rAng = (float)ang;
            BoxTypes btPrev = BoxTypes.None;
            BoxTypes bt = ArrayMdl.Speakers[n].Type;

            // Flown offsets indexed by pin 0 to 12; an ang outside that range makes the indexing
            // below throw.
            float[] BishopRigFlownV12Offset = new float[]
            {
                -0.2f,
                -0.3f,
                -0.2f,
                -0.2f,
                -0.2f,
                -0.2f,
                -0.2f,
                -0.2f,
                -0.2f,
                -0.2f,
                -0.3f,
                -0.2f,
                -0.2f
            };
            float[] GrundyHangFlownV12Offset = new float[]
            {
                 0.5f,
                 0.4f,
                 0.4f,
                 0.4f,
                 0.4f,
                 0.4f,
                 0.5f,
                 0.6f,
                 0.6f,
                 0.6f,
                 0.7f,
                 0.8f,
                 0.8f
            };

            if (n > 0)
                btPrev = ArrayMdl.Speakers[n - 1].Type;

            // A128 and V12DM pins map to their own number, except pin 0, which gives 0.5; this
            // matches their BoxAngleByPinNumber list.
            if (bt == BoxTypes.A128 || bt == BoxTypes.V12DM)
            {
                if (ang == 0)
                    return 0.5f;
                return rAng;
            }

            if (bt == BoxTypes.V20)
            {
                // After a T12, only pins 0 and 1 have values, 0 and 4.5; GetAngTMax limits a V20
                // here to pin 1 outside Compact clusters.
                if (btPrev == BoxTypes.T12)
                {
                    if (ang == 0)
                        rAng = 0;
                    else if (ang == 1)
                        rAng = 4.5f;
                }
                else if (btPrev == BoxTypes.V12 || btPrev == BoxTypes.V12D)
                {
                    // After a V12 or V12D, pins 0 to 3 give the same angles as
                    // calculateAngleForV20Family.
                    switch (ang)
                    {
                        case 0:
                            rAng = 0f;
                            break;

                        case 1:
                            rAng = 3.5f;
                            break;

                        case 2:
                            rAng = 7.5f;
                            break;

                        case 3:
                            rAng = 11;
                            break;
                    }
                }
                else  // Regular
                {
                    // Pin 0 has no case and stays 0; pins 4 to 12 match the V20 entries of
                    // BoxAngleByPinNumber.
                    switch (ang)
                    {
                        case 1:
                            rAng = .5f;
                            break;

                        case 2:
                            rAng = .75f;
                            break;

                        case 3:
                            rAng = 1f;
                            break;

                        case 4:
                            rAng = 1.5f;
                            break;

                        case 5:
                            rAng = 2f;
                            break;

                        case 6:
                            rAng = 2.5f;
                            break;

                        case 7:
                            rAng = 3f;
                            break;

                        case 8:
                            rAng = 4f;
                            break;

                        case 9:
                            rAng = 5f;
                            break;

                        case 10:
                            rAng = 7.5f;
                            break;

                        case 11:
                            rAng = 10f;
                            break;

                        case 12:
                            rAng = 12.5f;
                            break;
                    }

                    // Off-center offset for flown arrays
                    if (ArrayMdl.IsFlown)
                    {
                        // The offset is added only on this regular V20 path and only for Bishop or
                        // the two Hangfire riggings.
                        if (RiggingBot == Rigging.Bishop)
                        {
                            rAng += BishopRigFlownV12Offset[ang];
                        }
                        else if (RiggingBot == Rigging.Hangfire21mm ||
                            RiggingBot == Rigging.Hangfire26mm)
                        {
                            rAng += GrundyHangFlownV12Offset[ang];
                        }
                    }
                }
            }
            else if (bt == BoxTypes.V18SW || bt == BoxTypes.CWT || bt == BoxTypes.C18SP)
            {
                // Same values as the V18SW, CWT and C18SP lists in BoxAngleByPinNumber, pins 0 to
                // 10.
                switch (ang)
                {
                    case 0:
                        rAng = .25f;
                        break;
                    case 1:
                        rAng = .5f;
                        break;

                    case 2:
                        rAng = 1f;
                        break;

                    case 3:
                        rAng = 1.5f;
                        break;

                    case 4:
                        rAng = 2f;
                        break;

                    case 5:
                        rAng = 2.5f;
                        break;

                    case 6:
                        rAng = 3f;
                        break;

                    case 7:
                        rAng = 4f;
                        break;

                    case 8:
                        rAng = 6f;
                        break;

                    case 9:
                        rAng = 8f;
                        break;

                    case 10:
                        rAng = 10f;
                        break;
                }

            }
            else if (bt == BoxTypes.C18S)
            {
                // Same values as the C18S list, pins 0 to 10.
                switch (ang)
                {
                    case 0:
                        rAng = .5f;
                        break;

                    case 1:
                        rAng = 1f;
                        break;

                    case 2:
                        rAng = 1.5f;
                        break;

                    case 3:
                        rAng = 2f;
                        break;

                    case 4:
                        rAng = 3f;
                        break;

                    case 5:
                        rAng = 4f;
                        break;

                    case 6:
                        rAng = 6f;
                        break;

                    case 7:
                        rAng = 8f;
                        break;

                    case 8:
                        rAng = 10f;
                        break;

                    case 9:
                        rAng = 12f;
                        break;

                    case 10:
                        rAng = 15f;
                        break;
                }
            }
            else if (bt == BoxTypes.V12D)
            {
                // Same values as the V12D list; pin 0 has no case and stays 0, matching its table
                // entry.
                switch (ang)
                {
                    case 1:
                        rAng = .5f;
                        break;

                    case 2:
                        rAng = .75f;
                        break;

                    case 3:
                        rAng = 1;
                        break;

                    case 4:
                        rAng = 2f;
                        break;

                    case 5:
                        rAng = 3f;
                        break;

                    case 6:
                        rAng = 4f;
                        break;

                    case 7:
                        rAng = 5f;
                        break;

                    case 8:
                        rAng = 7f;
                        break;

                    case 9:
                        rAng = 9f;
                        break;

                    case 10:
                        rAng = 10f;
                        break;
                }
            }

            return rAng;
        }


        /// <summary>
        /// Stores a pin for box n from an integer angle. V20 boxes translate it through GetAngV20,
        /// and V18SW, CWT and C18SP boxes through GetAngA12. Every other type stores ang directly
        /// as the pin.
        /// </summary>
        public static void SetAngPin(this ArrayModel ArrayMdl, int n, int ang)
        {
            switch (ArrayMdl.Speakers[n].Type)
            {
                case BoxTypes.V20:
                    ArrayMdl.Speakers[n].AngPin = GetAngV20(ArrayMdl,ang);
                    break;
                case BoxTypes.V18SW:
                case BoxTypes.CWT:
                case BoxTypes.C18SP:
                    ArrayMdl.Speakers[n].AngPin = GetAngA12(ArrayMdl, ang);
                    break;
                default:
                    ArrayMdl.Speakers[n].AngPin = ang;
                    break;
            }
        }

        /// <summary>
        /// Maps an integer 0 to 12 to a V20 pin, and anything outside that range to 0. The mapping
        /// is chosen by the type of the first box, Speakers[0], not by the box being set. Example:
        /// with a regular first box, 4 maps to pin 8, which GetRAng reads as 4 degrees for a
        /// regular V20. With a V12D first box, 7 maps to pin 2, which GetRAng reads as 7.5 degrees
        /// after a V12 or V12D.
        /// </summary>
        private static int GetAngV20(this ArrayModel ArrayMdl, int ang2)
        {
            if (ArrayMdl.Speakers[0].Type == BoxTypes.V12D)
            {
                switch (ang2)
                {
                    case 0:
                    case 1:
                        return 0;
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        return 1;
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                        return 2;
                    case 10:
                    case 11:
                    case 12:
                        return 3;
                }
            }
            else       // Regular
            {
                switch (ang2)
                {
                    case 0:
                        return 0;
                    case 1:
                        return 3;
                    case 2:
                        return 5;
                    case 3:
                        return 7;
                    case 4:
                        return 8;
                    case 5:
                    case 6:
                        return 9;
                    case 7:
                    case 8:
                        return 10;
                    case 9:
                    case 10:
                    case 11:
                        return 11;
                    case 12:
                        return 12;
                }
            }

            return 0;
        }

        /// <summary>
        /// Maps an integer 0 to 12 to a pin of the V18SW/CWT/C18SP table, and anything outside that
        /// range to 0; values 9 and above all give pin 10. Example: 4 gives pin 7, read as 4
        /// degrees, and 5 gives pin 8, read as 6 degrees.
        /// </summary>
        private static int GetAngA12(this ArrayModel ArrayMdl, int ang2)
        {
            switch (ang2)
            {
                case 0:
                    return 0;
                case 1:
                    return 2;
                case 2:
                    return 4;
                case 3:
                    return 6;
                case 4:
                    return 7;
                case 5:
                case 6:
                    return 8;
                case 7:
                case 8:
                    return 9;
                case 9:
                case 10:
                case 11:
                case 12:
                    return 10;
            }

            return 0;
        }

        /// <summary>
        /// Only boxes 0 to NumBoxes-1 are changed; later entries keep their flags.
        /// </summary>
        public static void SetAllOrientation(this ArrayModel ArrayMdl, bool val)
        {
            // Set all to down or up facing
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                ArrayMdl.Speakers[i].Orientation = val;
                ArrayMdl.Speakers[i].Polarity = val;
            }

        }

        /// <summary>
        /// Computes each box's centre-of-gravity point (XGravityX, XGravityY) from its top point,
        /// its ActualPointingAngle in radians and dimensions from RiggingSpeakerModel. Entries from
        /// NumBoxes to 23 are then zeroed. The point lies at a distance d from the top point, at an
        /// angle equal to the pointing angle minus a CG angle: x decreases by d·cos and y increases
        /// by d·sin.
        /// </summary>
        public static void CalcXGravityVals(this ArrayModel ArrayMdl, Data Data)
        {

            int i = 0;
            for (; i < ArrayMdl.NumBoxes; i++)
            {
                SpeakerModel currModel = ArrayMdl.Speakers[i];
                // Boxes with Orientation set, and every box of a GSoE cluster with horizontal
                // boxes, use CGDepth and CGAngleRad directly, with d = CGDepth / cos(CGAngleRad).
                if (currModel.Orientation || ((ArrayMdl.ClusterType == ClusterType.GSoE) && ArrayMdl.HorizontalGSoEBoxes))
                {
                    currModel.XGravityX = currModel.XTopOfBox - (float)(RiggingSpeakerModel.CGDepth(currModel, Data) / System.Math.Cos(RiggingSpeakerModel.CGAngleRad(currModel, Data)) * System.Math.Cos(currModel.ActualPointingAngle - RiggingSpeakerModel.CGAngleRad(currModel, Data)));
                    currModel.XGravityY = currModel.YTopOfBox + (float)(RiggingSpeakerModel.CGDepth(currModel, Data) / System.Math.Cos(RiggingSpeakerModel.CGAngleRad(currModel, Data)) * System.Math.Sin(currModel.ActualPointingAngle - RiggingSpeakerModel.CGAngleRad(currModel, Data)));
                    continue;
                }
                // Other boxes first move the top point by BoxDepth·tan(Draft) along the pointing
                // direction.
                float draftOffset = (float)(RiggingSpeakerModel.BoxDepth(currModel, Data) * System.Math.Tan(currModel.Draft));
                // CG depth measured from the opposite face: BoxDepth minus CGDepth.
                float cgOffset = RiggingSpeakerModel.BoxDepth(currModel, Data) - RiggingSpeakerModel.CGDepth(currModel, Data);
                // The CG is taken at half box height, so cgOffset / cos(cgAngle) is the straight
                // distance to it. Example: cgOffset 0.3 and height 0.4 give cgAngle = atan(0.2 /
                // 0.3), about 33.7 degrees, and a distance of about 0.361, the hypotenuse of 0.3
                // and 0.2.
                double cgAngle = System.Math.Atan(RiggingSpeakerModel.BoxHeight(currModel, Data,ArrayMdl.HorizontalGSoEBoxes) / (2f * cgOffset));
                float topX = currModel.XTopOfBox + (float)((double)draftOffset * System.Math.Sin(currModel.ActualPointingAngle));
                float topY = currModel.YTopOfBox + (float)((double)draftOffset * System.Math.Cos(currModel.ActualPointingAngle));
                currModel.XGravityX = topX - (float)((double)cgOffset / System.Math.Cos(cgAngle) * System.Math.Cos(currModel.ActualPointingAngle - cgAngle));
                currModel.XGravityY = topY + (float)((double)cgOffset / System.Math.Cos(cgAngle) * System.Math.Sin(currModel.ActualPointingAngle - cgAngle));
            }
            // i carries on from NumBoxes; Speakers must hold at least 24 entries for this reset.
            for (; i < 24; i++)
            {
                ArrayMdl.Speakers[i].XGravityX = 0.0f;
                ArrayMdl.Speakers[i].XGravityY = 0.0f;
            }

        }

        /// <summary>
        /// Degrees per pin for each box type, indexed by pin number; the list lengths set the
        /// ranges used by GetAngTMax and GetAngMax. The -1 entries in the V20 list mark pins 1 to
        /// 3, which SetModelAngle resolves through calculateAngleForV20Family.
        /// </summary>
        private static Dictionary<BoxTypes, List<float>> BoxAngleByPinNumber = new Dictionary<BoxTypes, List<float>>()
        {   
            {BoxTypes.V18SW,  new List<float>{0.25f,0.5f,1,1.5f,2,2.5f,3,4,6,8,10}},
            {BoxTypes.CWT,  new List<float>{0.25f,0.5f,1,1.5f,2,2.5f,3,4,6,8,10}},
            {BoxTypes.C18SP,  new List<float>{0.25f,0.5f,1,1.5f,2,2.5f,3,4,6,8,10}},

            {BoxTypes.V12D, new List<float>{0   ,0.5f,0.75f,1,2,3,4,5,7,9,10}},
            {BoxTypes.V20, new List<float>{0,-1,-1,-1, 1.5f,2,2.5f,3,4,5,7.5f,10,12.5f}},
            {BoxTypes.C18S, new List<float>{0.5f,1,1.5f,2,3,4,6,8,10,12,15}},
            {BoxTypes.A128, new List<float>{0.5f,1,2,3,4,5,6,7,8,9,10,11,12}},
            {BoxTypes.V12DM, new List<float>{0.5f,1,2,3,4,5,6,7,8,9,10,11,12}},

            };
    }
}
