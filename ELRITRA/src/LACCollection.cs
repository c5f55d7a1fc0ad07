/*
 * Validates and applies the per-box splay angles typed into the speaker grid, recomputes the
 * array's overall angle, and keeps box types, angle inputs, box groups and frequency choices
 * consistent as the array changes. GetSA checks the text against an angle set and writes the
 * accepted value to the model. It then reinitialises the boxes and, for T2 clusters, recomputes
 * the top angle with CalcSA1 before configuration and rigging are recalculated. The members share
 * the model ArrayMdl, the view models ArrayVM and MappingVM, and the group list ColGroups, which
 * holds 1-based box numbers.
 */
using System;
using System.Windows.Forms;
using LACModel;
using LACUtilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ELRITRA
{
    public partial class LAC
    {
        /// <summary>
        /// Validates the text in speaker n's angle box against the angle set chosen by ind; on
        /// success it stores the value in sAg and recalculates the layout. ind picks both the
        /// warning text and maxAng. For ind 5 to 13 the stored value is an index into an AnglesN
        /// table rather than degrees, so maxAng is the highest allowed index. Returns false after a
        /// warning, with the box text restored. Returns true when the value is accepted, including
        /// when it equals sAg, in which case nothing is recalculated.
        /// </summary>
        public bool GetSA(int n, ref int sAg, int ind)
        {
            LACUtilities.FloatVM tbSAg = ArrayVM.Speakers[n].BoxAngleString;
            int val = 0;
            string mess = "";
            // These defaults apply when ind matches no case: the default parse branch below then
            // accepts whole numbers 0 to 10 with an empty warning text.
            int maxAng = 10;
            switch (ind)
            {
                case 1:
                    mess = "Whole numbers from 0 to 10 only";
                    maxAng = 10;
                    break;
                case 2:
                    mess = "Whole numbers from 0 to 5 only";
                    maxAng = 5;
                    break;
                case 3:
                    // Set 3 allows up to 15 with 13.5 stored as 13. 14 is rejected by an explicit
                    // text check below, because as a whole number it would pass the range check.
                    mess = "Valid angles are: " + FormValidAngleMessage("0, 1, 2, ... 12, 13.5, 15");
                    maxAng = 15;
                    break;
                case 4:
                    // In this set 7.5 degrees is stored as 8. So maxAng of 8 permits 0 to 6 and
                    // 7.5, and the check for more than 6 below rejects 7.
                    mess = "Whole numbers from 0 to 6 or " + FormValidAngleMessage("7.5");
                    maxAng = 8;
                    break;
                case 5:
                    // From here on, except set 8's special check, maxAng bounds the table index
                    // found below, not a degree value. For example, in set 10 the highest accepted
                    // index is 3.
                    mess = "Valid angles are: " + FormValidAngleMessage("0, 1, 2, ... 6, 7.5, 8, 8.5, 9, 9.5, 10, 10.5, 11, 11.5, 12.5");
                    maxAng = 16;
                    break;
                case 6:
                    mess = "Valid angles are: " + FormValidAngleMessage("0, 1, 2, ... 5, 5.5, 6, 6.5, 7, 7.5, 8, 8.5, 9, 9.5, 10.5");
                    maxAng = 15;
                    break;
                case 7:
                    mess = "Valid angles are: " + FormValidAngleMessage("0, 0.5, 0.75, 1, 1.5, 2, 2.5, 3, 4, 5, 7.5, 10, 12.5");
                    maxAng = 12;
                    break;
                case 8:
                    mess = "Valid angles are: 0 and " + FormValidAngleMessage("4.5");
                    // Set 8 holds only 0 and 4.5, stored as 0 and 1, hence maxAng 1.
                    maxAng = 1;
                    break;
                case 9:
                    mess = "Valid angles are: " + FormValidAngleMessage("0, 0.5, 0.75, 1, 2, 3, 4, 5, 7, 9, 10");
                    maxAng = 10;
                    break;
                case 10:
                    mess = "Valid angles are: " + FormValidAngleMessage("0, 3.5, 7.5, 11");
                    maxAng = 3;
                    break;
                case 11:
                    mess = "Valid angles are: " + FormValidAngleMessage("0.25, 0.5, 1, 1.5, 2, 2.5, 3, 4, 6, 8, 10");
                    maxAng = 10;
                    break;
                case 12:
                    mess = "Valid angles are: " + FormValidAngleMessage("0.5, 1, 1.5, 2, 3, 4, 6, 8, 10, 12, 15");
                    maxAng = 15;
                    break;
                case 13:
                    mess = "Valid angles are: " + FormValidAngleMessage("0.5, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12");
                    maxAng = 12;
                    break;
            }

            try
            {
                switch (ind)
                {
                    case 3:
                        // "13" and "14" are tested as text because as whole numbers they fit
                        // within maxAng 15. Only the exact text "13.5" maps to the stored value
                        // 13.
                        if (tbSAg.Text == "13" || tbSAg.Text == "14")
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            // The restore shows a stored 13 as "13.5", mirroring the mapping used
                            // on acceptance.
                            tbSAg.Text = sAg == 13 ? "13.5" : sAg.ToString();
                            return false;
                        }
                        // Any other text, e.g. "12", goes through parseUIInt. If that throws, the
                        // catch below warns and restores the box.
                        val = tbSAg.Text == "13.5" ? 13 : Local.parseUIInt(tbSAg.Text);
                        break;
                    case 4:
                        if (tbSAg.Text == "7.5")
                        {
                            val = 8;
                        }
                        else if (Local.parseUIFloat(tbSAg.Text) > 6)
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = sAg == 8 ? "7.5" : sAg.ToString();
                            return false;
                        }
                        else
                        {
                            val = Local.parseUIInt(tbSAg.Text);
                        }
                        break;
                    case 5:
                        // The float sets 5 to 13, except 8, share one pattern. The text is parsed
                        // with float.TryParse, which follows the current culture, and the exact
                        // float is looked up in the set's table; val becomes the table index.
                        // Failures in these cases restore the box from the model's AngDeg, not
                        // from sAg as the catch and the range check do.
                        if (!float.TryParse(tbSAg.Text, out float fval))
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        // val is reset to -1 at the start of every pass, so after a non-empty loop
                        // it is either the matching index or -1. Example: if Angles5 held 7.5 at
                        // index 7, typing "7.50" would parse to 7.5, give val 7, and the box would
                        // be rewritten from the table.
                        for (int i = 0; i < Angles5.Length; i++)
                        {
                            val = -1;
                            if (fval == Angles5[i])
                            {
                                val = i;
                                break;
                            }
                        }
                        if (val >= 0)
                        {
                            // Rewriting the text from the table value normalises how the accepted
                            // angle is shown.
                            tbSAg.Text = Angles5[val].ToString();
                        }
                        else
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        break;
                    case 6:
                        if (!float.TryParse(tbSAg.Text, out fval))
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        for (int i = 0; i < Angles6.Length; i++)
                        {
                            val = -1;
                            if (fval == Angles6[i])
                            {
                                val = i;
                                break;
                            }
                        }
                        if (val >= 0)
                        {
                            tbSAg.Text = Angles6[val].ToString();
                        }
                        else
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        break;
                    case 7:
                        if (!float.TryParse(tbSAg.Text, out fval))
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        for (int i = 0; i < Angles7.Length; i++)
                        {
                            val = -1;
                            if (fval == Angles7[i])
                            {
                                val = i;
                                break;
                            }
                        }
                        if (val >= 0)
                        {
                            tbSAg.Text = Angles7[val].ToString();
                        }
                        else
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        break;
                    case 8:
                        if (!float.TryParse(tbSAg.Text, out fval))
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        // Exact comparison works here because 0 and 4.5 are both exactly
                        // representable as float.
                        if (fval == 0)
                        {
                            val = 0;
                        }
                        else if (fval == 4.5)
                        {
                            val = 1;
                        }
                        else
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        break;
                    case 9:
                        if (!float.TryParse(tbSAg.Text, out fval))
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        for (int i = 0; i < Angles9.Length; i++)
                        {
                            val = -1;
                            if (fval == Angles9[i])
                            {
                                val = i;
                                break;
                            }
                        }
                        if (val >= 0)
                        {
                            tbSAg.Text = Angles9[val].ToString();
                        }
                        else
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        break;
                    case 10:
                        if (!float.TryParse(tbSAg.Text, out fval))
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        for (int i = 0; i < Angles10.Length; i++)
                        {
                            val = -1;
                            if (fval == Angles10[i])
                            {
                                val = i;
                                break;
                            }
                        }
                        if (val >= 0)
                        {
                            tbSAg.Text = Angles10[val].ToString();
                        }
                        else
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        break;
                    case 11:
                        if (!float.TryParse(tbSAg.Text, out fval))
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        for (int i = 0; i < Angles11.Length; i++)
                        {
                            val = -1;
                            if (fval == Angles11[i])
                            {
                                val = i;
                                break;
                            }
                        }
                        if (val >= 0)
                        {
                            tbSAg.Text = Angles11[val].ToString();
                        }
                        else
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        break;
                    case 12:
                        if (!float.TryParse(tbSAg.Text, out fval))
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        for (int i = 0; i < Angles12.Length; i++)
                        {
                            val = -1;
                            if (fval == Angles12[i])
                            {
                                val = i;
                                break;
                            }
                        }
                        if (val >= 0)
                        {
                            tbSAg.Text = Angles12[val].ToString();
                        }
                        else
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        break;
                    case 13:
                        if (!float.TryParse(tbSAg.Text, out fval))
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        for (int i = 0; i < Angles13.Length; i++)
                        {
                            val = -1;
                            if (fval == Angles13[i])
                            {
                                val = i;
                                break;
                            }
                        }
                        if (val >= 0)
                        {
                            tbSAg.Text = Angles13[val].ToString();
                        }
                        else
                        {
                            ShowWarningForWrongAngle(mess, tbSAg);
                            tbSAg.Text = ArrayMdl.Speakers[n].AngDeg.ToString();
                            return false;
                        }
                        break;
                    default:
                        // Sets 1 and 2, and any ind with no case, accept whole numbers only.
                        val = Local.parseUIInt(tbSAg.Text);
                        break;
                }
            }
            catch (Exception)
            {
                // Any exception thrown while parsing in the try block ends here. The box is
                // restored from the last accepted sAg, using the same 13 to "13.5" and 8 to "7.5"
                // display rules as above.
                ShowWarningForWrongAngle(mess, tbSAg);

                if (ind == 3)
                {
                    tbSAg.Text = sAg == 13 ? "13.5" : sAg.ToString();
                }
                else if (ind == 4)
                {
                    tbSAg.Text = sAg == 8 ? "7.5" : sAg.ToString();
                }
                else
                {
                    tbSAg.Text = sAg.ToString();
                }

                return false;
            }

            // For the table sets val is already a found index, so this mainly catches the
            // whole-number sets. For example, set 2 with "7" gives val 7, which is above maxAng 5
            // and is rejected.
            if (val < 0 || val > maxAng)
            {
                ShowWarningForWrongAngle(mess, tbSAg);

                if (ind == 3)
                {
                    tbSAg.Text = sAg == 13 ? "13.5" : sAg.ToString();
                }
                else if (ind == 4)
                {
                    tbSAg.Text = sAg == 8 ? "7.5" : sAg.ToString();
                }
                else if (ind == 5)
                {
                    // Set 5 restores a stored 12 as "12.5", a display rule only this range-check
                    // path applies.
                    tbSAg.Text = sAg == 12 ? "12.5" : sAg.ToString();
                }
                else
                {
                    tbSAg.Text = sAg.ToString();
                }

                return false;
            }

            // An unchanged value reports success without touching the model, so a repeated entry
            // triggers no recalculation.
            if (sAg == val) return true;
            sAg = val;
            // The layout reads the splay in degrees, which the pin gives (as after a spin).
            ArrayMdl.SetModelAngle(n, ArrayMdl.Speakers[n].Type, ArrayMdl.Speakers[n - TraverseOneBox].Type, true);

            BoxesInit();

            // Only T2 clusters recompute ArrayMdl.Angle from the updated box angles and then
            // initialise the boxes a second time with it. Other clusters keep the angle they had.
            if (ArrayMdl.ClusterType == ClusterType.T2)
            {
                CalcSA1();
                BoxesInit();
            }

            // Configuration boxes and rigging values are recalculated last, after all angle
            // changes have been applied.
            ConfigVM.CalcBoxes();
            ConfigVM.CalcRiggingValues();
            return true;
        }

        /// <summary>
        /// Shows a modal OK warning titled "WRONG ANGLE!" with the set's message. Each caller
        /// resets the box text itself after this returns.
        /// </summary>
        private void ShowWarningForWrongAngle(string mess, LACUtilities.ValueVM<float> tbSAg)
        {
            LACUtilities.BaseMessageBox.Show(
                        mess,
                        "WRONG ANGLE!",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Sets the array's overall angle ArrayMdl.Angle and then calls SetSightAngles. With no
        /// boxes nothing happens. When the first box is T6, the angle becomes 0 and SetSightAngles
        /// is not called. Otherwise the signed splay of every box except the last is summed into
        /// _cumBoxAngle: boxes with Orientation true add their SAngle, the others subtract it.
        /// Example: three boxes with SAngle 2, 3, 5 and orientations true, false, true give 2 - 3 =
        /// -1; the last box's 5 is left out.
        /// </summary>
        public void CalcSA1()
        {
            if (ArrayMdl.NumBoxes == 0) return;
            if (ArrayMdl.FirstBox.Type == BoxTypes.T6)
            {
                ArrayMdl.Angle = 0;
                return;
            }

            _cumBoxAngle = 0;

            for (int i = 0; i < ArrayMdl.NumBoxes - 1; i++)
            {
                if (ArrayMdl.Speakers[i].Orientation)
                {
                    _cumBoxAngle += ArrayMdl.Speakers[i].SAngle;
                }
                else
                {
                    _cumBoxAngle -= ArrayMdl.Speakers[i].SAngle;
                }
            }

            // The last box's model number indexes the GSPosition tables. An unknown type (-1)
            // returns before SetSightAngles is called.
            int intType = ArrayMdl.GetBoxModelNum(ArrayMdl.LastBox.Type);
            if (intType == -1) return;

            // Only T5 systems with bottom rigging V8 or V9 take the angle from a table. SbSA1
            // values 0 to 7 select GSPosition1A to GSPosition8A. Any other value, like any other
            // system or rigging, leaves ArrayMdl.Angle unchanged.
            if (MappingMdl.GetCurrentSystemType() == SystemTypes.T5)
            {
                if (ConfigMdl.RiggingBot == Rigging.V8 || ConfigMdl.RiggingBot == Rigging.V9)
                {
                    switch (ArrayVM.SbSA1.Value)
                    {
                        case 0:
                            ArrayMdl.Angle = ConfigVM.Data.GSPosition1A[intType];
                            break;
                        case 1:
                            ArrayMdl.Angle = ConfigVM.Data.GSPosition2A[intType];
                            break;
                        case 2:
                            ArrayMdl.Angle = ConfigVM.Data.GSPosition3A[intType];
                            break;
                        case 3:
                            ArrayMdl.Angle = ConfigVM.Data.GSPosition4A[intType];
                            break;
                        case 4:
                            ArrayMdl.Angle = ConfigVM.Data.GSPosition5A[intType];
                            break;
                        case 5:
                            ArrayMdl.Angle = ConfigVM.Data.GSPosition6A[intType];
                            break;
                        case 6:
                            ArrayMdl.Angle = ConfigVM.Data.GSPosition7A[intType];
                            break;
                        case 7:
                            ArrayMdl.Angle = ConfigVM.Data.GSPosition8A[intType];
                            break;
                    }
                }
            }
            SetSightAngles();
        }

        /// <summary>
        /// Returns the description mapped to bt in MappingModel.BoxTypesDescriptionMap, or null
        /// when bt has none.
        /// </summary>
        public static string GetStrType(BoxTypes bt)
        {
            string res;
            if (MappingModel.BoxTypesDescriptionMap.TryGetValue(bt, out res))
            {
                return res;
            }
            return null;
        }

        /// <summary>
        /// Refills boxNames, which must not be null, with one description per given type in the
        /// same order. Unmapped types add null entries, so list positions always match boxTypes
        /// positions.
        /// </summary>
        public static void GetStrType(ref List<string> boxNames, params BoxTypes[] boxTypes)
        {
            boxNames.Clear();
            foreach (BoxTypes bt in boxTypes)
            {
                boxNames.Add(GetStrType(bt));
            }
        }

        /// <summary>
        /// Sets the enabled state of the angle inputs of box n and of the box after it, from
        /// neighbouring box types and orientations; BoxAngleString and BoxAngleStringC are always
        /// set together. Boxes of type None are left alone. Where a branch also zeroes AngPin,
        /// AngDeg and SAngle in the model, it shows "0" in both inputs as well.
        /// </summary>
        private void CheckEnableAngle(int n)
        {
            if (ArrayMdl.Speakers[n].Type == BoxTypes.None)
                return;

            int ni = n + 1;
            // A T6 next to another T6 has the lower box's inputs disabled. Its model angles are
            // not zeroed here. Example: types T6, T6 with n = 0 disable box 1.
            if (ArrayMdl.Speakers[n].Type == BoxTypes.T6)
            {
                if (n > 0)
                {
                    bool isMatched = ArrayMdl.Speakers[n - 1].Type == BoxTypes.T6;
                    ArrayVM.Speakers[n].BoxAngleString.Enabled = !isMatched;
                    ArrayVM.Speakers[n].BoxAngleStringC.Enabled = !isMatched;
                }
                if (n < ArrayMdl.NumBoxes - 1)
                {
                    bool isMatched = ArrayMdl.Speakers[ni].Type == BoxTypes.T6;
                    ArrayVM.Speakers[ni].BoxAngleString.Enabled = !isMatched;
                    ArrayVM.Speakers[ni].BoxAngleStringC.Enabled = !isMatched;
                }
            }
            else if (ArrayMdl.Speakers[n].Type == BoxTypes.T5)
            {
                // A T5 below another T5, or below a T3 in a T1 cluster, gets a fixed angle of 0
                // and disabled inputs. Any other box above it re-enables them.
                if (n > 0)
                {
                    if (ArrayMdl.Speakers[n - 1].Type == BoxTypes.T5 ||
                        (ArrayMdl.Speakers[n - 1].Type == BoxTypes.T3 && ArrayMdl.ClusterType == ClusterType.T1))
                    {
                        ArrayMdl.Speakers[n].AngPin = 0;
                        ArrayMdl.Speakers[n].AngDeg = 0;
                        ArrayMdl.Speakers[n].SAngle = 0;

                        (ArrayVM.Speakers[n].BoxAngleString).Text = "0";
                        (ArrayVM.Speakers[n].BoxAngleStringC).Text = "0";

                        ArrayVM.Speakers[n].BoxAngleString.Enabled = false;
                        ArrayVM.Speakers[n].BoxAngleStringC.Enabled = false;
                    }
                    else
                    {
                        ArrayVM.Speakers[n].BoxAngleString.Enabled = true;
                        ArrayVM.Speakers[n].BoxAngleStringC.Enabled = true;
                    }
                }
                // The next box is disabled only when it is also T5, and its angle values are not
                // reset here.
                if (n < ArrayMdl.NumBoxes - 1)
                {
                    bool isMatched = ArrayMdl.Speakers[ni].Type == BoxTypes.T5;
                    ArrayVM.Speakers[ni].BoxAngleString.Enabled = !isMatched;
                    ArrayVM.Speakers[ni].BoxAngleStringC.Enabled = !isMatched;
                }
            }
            else
            {
                // Box 0 in a T2 cluster with bottom rigging T1 keeps whatever enabled state it
                // already had. Every other box is enabled first, and the orientation checks below
                // may then disable it.
                if (ArrayMdl.ClusterType != ClusterType.T2 ||
                    ConfigMdl.RiggingBot != Rigging.T1 ||
                    n != 0)
                {
                    ArrayVM.Speakers[n].BoxAngleString.Enabled = true;
                    ArrayVM.Speakers[n].BoxAngleStringC.Enabled = true;
                }
                // A change of orientation between neighbours forces the lower box's angle to 0 and
                // locks its inputs.
                if (n > 0 && ArrayMdl.Speakers[n].Orientation != ArrayMdl.Speakers[n - 1].Orientation)
                {
                    ArrayVM.Speakers[n].BoxAngleString.Enabled = false;
                    ArrayVM.Speakers[n].BoxAngleStringC.Enabled = false;

                    (ArrayVM.Speakers[n].BoxAngleString).Text = "0";
                    (ArrayVM.Speakers[n].BoxAngleStringC).Text = "0";

                    ArrayMdl.Speakers[n].AngPin = 0;
                    ArrayMdl.Speakers[n].AngDeg = 0;
                    ArrayMdl.Speakers[n].SAngle = 0;
                }
                if (n < ArrayMdl.NumBoxes - 1)
                {
                    // Example: orientation true at n and false at n + 1 zeroes and locks box n +
                    // 1. Matching orientations re-enable it.
                    if (ArrayMdl.Speakers[n].Orientation != ArrayMdl.Speakers[n + 1].Orientation)
                    {
                        ArrayVM.Speakers[ni].BoxAngleString.Enabled = false;
                        ArrayVM.Speakers[ni].BoxAngleStringC.Enabled = false;

                        (ArrayVM.Speakers[ni].BoxAngleString).Text = "0";
                        (ArrayVM.Speakers[ni].BoxAngleStringC).Text = "0";

                        ArrayMdl.Speakers[ni].AngPin = 0;
                        ArrayMdl.Speakers[ni].AngDeg = 0;
                        ArrayMdl.Speakers[ni].SAngle = 0;
                        return;
                    }
                    else
                    {
                        ArrayVM.Speakers[ni].BoxAngleString.Enabled = true;
                        ArrayVM.Speakers[ni].BoxAngleStringC.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a change of box n to type bt in arrays built from A12 and SP boxes. If any box
        /// is neither A12 nor SP, every box is reset to main types with all orientations true, and
        /// the non-A12/SP boxes are given bt. Specific A12/SP placements are then applied through
        /// SetBoxType, SetA12SpDown or SetA12SpUp and return early. Otherwise rigging and angle are
        /// set for the cluster type and the boxes recalculated.
        /// </summary>
        private void CheckAllA12(int n, BoxTypes bt)
        {
            bool bIsSetFromA12 = true;
            for (int i = 0; i < ArrayMdl.NumBoxes; i++)
            {
                if (ArrayMdl.Speakers[i].Type != BoxTypes.A12 && ArrayMdl.Speakers[i].Type != BoxTypes.SP)
                {
                    bIsSetFromA12 = false; break;
                }
            }
            if (!bIsSetFromA12)
            {
                // The previous DoRecalc value is put back afterwards rather than forced to true,
                // so a caller that had it off keeps it off.
                bool bBackStatus = DoRecalc;
                DoRecalc = false;

                ArrayModelLogic.SetAllOrientation(ArrayMdl, true);
                for (int i = 0; i < ArrayMdl.NumBoxes; i++)
                {
                    ResetBoxSelectionsToMainTypes(i);
                    if (ArrayMdl.Speakers[i].Type != BoxTypes.A12 && ArrayMdl.Speakers[i].Type != BoxTypes.SP)
                        SetTypeDataAngle(i, bt, true);
                }
                DoRecalc = bBackStatus;
            }
            // In a two-box array with A12 above SP, the requested type is applied directly.
            if (ArrayMdl.NumBoxes == 2 && ((n == 0 && bt == BoxTypes.A12 && ArrayMdl.Speakers[1].Type == BoxTypes.SP)
                                        || (n == 1 && bt == BoxTypes.SP && ArrayMdl.BoxZero.Type == BoxTypes.A12)))
            {
                SetBoxType(n, bt, false);
                return;
            }
            if ((ArrayMdl.BoxZero.Type == BoxTypes.A12) && (bt == BoxTypes.SP))
            {
                // Testing for the last box first keeps the n + 1 lookups below within the array.
                if (n == ArrayMdl.NumBoxes - 1)
                {
                    SetBoxType(n, bt, false);
                    return;
                }
                else if (ArrayMdl.Speakers[n + 1].Type == BoxTypes.SP)
                {
                    SetBoxType(n, bt, false); return;
                }
                else if ((n < ArrayMdl.NumBoxes - 1) && (ArrayMdl.Speakers[n + 1].Type == BoxTypes.A12))
                {
                    SetA12SpDown(n, bt, GetStrType(bt)); return;
                }
            }
            // This mirrors the case above for the bottom: the last box is SP and bt is A12, and
            // the n > 0 guards keep n - 1 in range.
            if ((ArrayMdl.Speakers[ArrayMdl.NumBoxes - 1].Type == BoxTypes.SP) && (bt == BoxTypes.A12))
            {
                if (n == 0 && ArrayMdl.BoxZero.Type == BoxTypes.SP)
                {
                    SetBoxType(n, bt, false); return;
                }
                else if (n > 0 && ArrayMdl.Speakers[n - 1].Type == BoxTypes.A12)
                {
                    SetBoxType(n, bt, false); return;
                }
                else if (n > 0 && (ArrayMdl.Speakers[n - 1].Type == BoxTypes.SP))
                {
                    SetA12SpUp(n, bt, GetStrType(bt)); return;
                }
            }
            // In the fallthrough case, T2 clusters get a frame angle of -15 with top rigging T1
            // and bottom rigging V32. Other clusters get top V20 and bottom T1.
            if (ArrayMdl.ClusterType == ClusterType.T2)
            {
                GSFrAng = -15;
                ArrayMdl.Angle = GSFrAng;
                ConfigMdl.RiggingTop = Rigging.T1;
                ConfigMdl.RiggingBot = Rigging.V32;
            }
            else
            {
                ConfigMdl.RiggingTop = Rigging.V20;
                ConfigMdl.RiggingBot = Rigging.T1;
            }
            BoxesInit();
            ConfigVM.CalcBoxes();
            // For any box other than 0, box 0's change handler also runs, after the recalculation.
            if (n != 0) CBBoxChanged(0);
        }

        /// <summary>
        /// ColGroups stores box index i as the number i + 1. This removes the box from the first
        /// group holding it. Example: group {3, 4} with boxIndex 2 removes 3, leaving {4}, so the
        /// group is deleted.
        /// </summary>
        private void RemoveFromGroup(int boxIndex)
        {
            var gIndex = GetGroupIndex(boxIndex);
            if (gIndex >= 0)
            {
                ColGroups[gIndex].Remove(boxIndex + 1);
                if (ColGroups[gIndex].Count <= 1)
                {//delete whole group if there is only one element
                    ColGroups.RemoveAt(gIndex);
                }
            }
        }

        /// <summary>
        /// Linear search returning the position of the first group that contains box number
        /// boxIndex + 1, or -1 when none does.
        /// </summary>
        public int GetGroupIndex(int boxIndex)
        {
            for (int i = 0; i < ColGroups.Count; i++)
            {
                var gItem = ColGroups[i];
                if (gItem.Contains(boxIndex + 1))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Copies the type of box targetBoxIndex to every other member of its group: in the model,
        /// in dataTMprev and in each box's type selector, which is matched by description text.
        /// _bSetDataloc is true while this runs. Returns -1 when the box is in no group. If the
        /// change is not feasible, the group is dissolved, the groups are refreshed and
        /// targetBoxIndex is returned.
        /// </summary>
        private int commitChangesToGroup(int targetBoxIndex)
        {
            var groupIndex = GetGroupIndex(targetBoxIndex);
            if (groupIndex == -1)
            {
                return -1;
            }

            _bSetDataloc = true;
            var oBoxType = ArrayMdl.Speakers[targetBoxIndex].Type;
            string strType = GetStrType(oBoxType);
            int newTargetBoxIndex = targetBoxIndex;
            if (isGroupChangeFeasible(targetBoxIndex, groupIndex))
            {
                int i = -1;
                foreach (int fId in ColGroups[groupIndex])
                {
                    i = fId - 1;
                    if (i != targetBoxIndex)
                    {
                        ArrayMdl.Speakers[i].Type = oBoxType;
                        dataTMprev[i] = oBoxType;
                        ArrayVM.Speakers[i].BoxType.Index = ArrayVM.Speakers[i].BoxType.IndexOf(strType);
                    }
                }
                // After the loop, i holds the last member visited, which may be the target itself.
                // Example: group {2, 5, 7} with target index 4 returns 6.
                newTargetBoxIndex = i;
            }
            else
            {
                ColGroups.RemoveAt(groupIndex);
                RefreshGroups();
            }
            _bSetDataloc = false;
            return newTargetBoxIndex;
        }

        /// <summary>
        /// Finds the group and position of box ind, stored as ind + 1. If any other member is not
        /// T3, box ind is taken out of the group; a group left with one member is deleted, and the
        /// groups are refreshed whenever the box was found. Example: group {1, 2, 3} with ind 1,
        /// box 0 of type T3 and box 2 of another type removes number 2, leaving {1, 3}. If all the
        /// others are T3, the group is unchanged.
        /// </summary>
        private void CheckGroupsV20(int ind)
        {
            if (ColGroups.Count == 0) return;

            int i;
            int gInd = -1;
            int bInd = -1;
            for (i = 0; i < ColGroups.Count; i++)
            {
                for (int j = 0; j < ColGroups[i].Count; j++)
                {
                    if (ind == ColGroups[i][j] - 1)
                    {
                        gInd = i;
                        bInd = j;
                        break;
                    }
                }
                if (gInd != -1) break;
            }
            if (gInd == -1) return;

            for (i = 0; i < ColGroups[gInd].Count; i++)
            {
                int d = ColGroups[gInd][i] - 1;
                if (d != ind && ArrayMdl.Speakers[d].Type != BoxTypes.T3)
                {
                    // Removal uses the position found earlier, and the break right after it stops
                    // the loop from running over the shortened list.
                    ColGroups[gInd].RemoveAt(bInd);
                    break;
                }
            }
            if (ColGroups[gInd].Count == 1) ColGroups.RemoveAt(gInd);
            RefreshGroups();
        }

        /// <summary>
        /// Sets bSub and bTop from the non-None boxes: top boxes set bTop and all others set bSub.
        /// The frequency option lists follow these flags, with Frequencies[0] taken as
        /// representative of all lists. Subs only trims every list to 16 options; any top box with
        /// exactly 16 options restores entries 16 to FREQUENCY_SIZE - 1 from _frequency. With no
        /// boxes both flags stay false and no list is touched.
        /// </summary>
        public void CheckSubs()
        {
            bSub = false;
            bTop = false;
            int nBoxes = ArrayMdl.NumBoxes;
            for (int i = 0; i < nBoxes; i++)
            {
                if (ArrayMdl.Speakers[i].Type != BoxTypes.None)
                {
                    if (ArrayMdl.Speakers[i].IsTopBox)
                    {
                        bTop = true;
                    }
                    else
                    {
                        bSub = true;
                    }
                }
            }

            if (bSub && !bTop && MappingVM.Frequencies[0].Options.Count > 16)
            {
                // Every selection moves to index 3 before trimming, so none points at a removed
                // option. Trimming runs from the end down to 16, leaving indices 0 to 15.
                this.MappingVM.Frequencies.ToList().ForEach(c => c.Index = 3);
                for (int i = MappingVM.Frequencies[0].Options.Count - 1; i >= 16; i--)
                {
                    this.MappingVM.Frequencies.ToList().ForEach(c => c.Options.RemoveAt(i));
                }
                foreach (var freq in MappingVM.Frequencies)
                {
                    // Each frequency selector is announced through UpdatedComboBox, when a handler
                    // is attached, after its options change.
                    this.UpdatedComboBox?.Invoke(freq, new EventArgs());
                }
            }
            if (bTop && MappingVM.Frequencies[0].Options.Count == 16)
            {
                for (int i = 16; i < FREQUENCY_SIZE; i++)
                {
                    // The same string is appended to every list, so the lists stay aligned by
                    // index.
                    string strFr = _frequency[i].ToString();
                    this.MappingVM.Frequencies.ToList().ForEach(c => c.Options.Add(strFr));
                }
                foreach (var freq in MappingVM.Frequencies)
                {
                    this.UpdatedComboBox?.Invoke(freq, new EventArgs());
                }
            }
        }
    }
}
