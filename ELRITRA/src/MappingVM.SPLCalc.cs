using Util = LACUtilities.ModelUtilities;
using System;
using System.Drawing;
using System.Windows.Forms;
using LACModel;
using LACUtilities;

namespace ELRITRA
{
    public partial class MappingVM : BaseVM
    {
        #region ==================== Calc =====================

        /// <summary>
        /// Returns the highest level across visible, non-virtual planes. Because the search starts
        /// at 0, it returns 0 when every level is negative or no plane qualifies.
        /// </summary>
        public float GetMaxSPL()
        {
            //Initializde the Return Value
            var MaxSPL = 0.0f;

            //Extract the desired smoothing from the SPL array taking
            //into account  gthat there can be only one smoothing
            //value for frequencies selected for graphs and two for
            //single frequency calculation(for one plane)
            var ODSmoothing = SPLODSmoothing.Number;

            //Run a loop to  find the maximum value from the structure SPLpl_OD
            for (var i = 0; i < VenueMdl.NumPlanes; i++)
            {
                //Skip the planes that are side wall,ceiling or virtual
                if (VenueMdl.VenuePlanes[i].IsArchitectural
                    || VenueMdl.VenuePlanes[i].IsHidden
                    || VenueMdl.VenuePlanes[i].IsVirtual)
                {
                    continue;
                }

                //Store the length of the SPLpl_OD array in an integer variable
                var nAng = SPLpl_OD[i].GetLength(0);


                // A tone uses only column 0. Other signals scan the first two columns, and only
                // the ones whose frequency checkbox is set.
                if (SignalTypeCollection.ModelValue == SignalType.Tone)
                {
                    for (var k = 0; k < nAng; k++)
                    {
                        if (MaxSPL < SPLpl_OD[i][k, 0])
                        {
                            MaxSPL = SPLpl_OD[i][k, 0];
                        }
                    }
                }
                else
                {
                    //For each plane store all angle values in the SPLpl_OD array and choose
                    //the maximum as your maxima for the plane
                    for (var j = 0; j < nAng; j++)
                    {
                        for (var k = 0; k < 2; k++)
                        {
                            if (Freq1to4[k] && MaxSPL < SPLpl_OD[i][j, k])
                            {
                                MaxSPL = SPLpl_OD[i][j, k];
                            }
                        }
                    }
                }
            }

            return MaxSPL;
        }

        /// <summary>
        /// Returns true when another visible plane cuts the beam of box iAng closer to the driver
        /// than plane nPl does. Architectural and hidden planes never shadow, but virtual planes
        /// can.
        /// </summary>
        bool CheckShadow(int iAng,
            int nPl)
        {
            float BeamAngle;
            PointF PntS,
                PntE,
                PntD,
                PntB,
                pPl;

            float MinDist;
            double LineIntersect;
            var ShadowFlag = false;

            //Find the beam angle
            BeamAngle = -_lac.BoxAngles[iAng] / LAC.RadToDeg;

            //Find Pnt(Drvier location)
            PntD = new PointF
            {
                X = ArrayMdl.HorDistTop + _lac.BoxPoints[iAng].X,
                Y = ArrayMdl.VerDistTop + _lac.BoxPoints[iAng].Y
            };

            //Find the end point of the beam
            PntB = new PointF
            {
                X = PntD.X + (float)(10 * Math.Cos(BeamAngle)),
                Y = PntD.Y + (float)(10 * Math.Sin(BeamAngle))
            };

            //Find the distance from the driver to the plane emitting the beam
            var plane = _lac.VenueVM.PlaneList[nPl];
            PntS = new PointF
            {
                X = plane.P1L.X,
                Y = plane.P1L.Y
            };
            PntE = new PointF
            {
                X = plane.P2L.X,
                Y = plane.P2L.Y
            };
            // The hit on the emitting plane sets the reference distance. Its true/false result is
            // not checked here.
            Util.LineSLineS(PntS,
                PntE,
                PntD,
                PntB,
                out LineIntersect);
            // LineIntersect is the fraction along PntS to PntE. For example, 0.5 gives the
            // midpoint.
            pPl = new PointF
            {
                X = (float)(PntS.X + LineIntersect * (PntE.X - PntS.X)),
                Y = (float)(PntS.Y + LineIntersect * (PntE.Y - PntS.Y))
            };
            MinDist = Util.Distance(PntD,
                pPl);

            //Examine a plane which is not a sidewall,ceiling or virtual
            //to see if its interfering with the beam  and drop the plane
            //by constnt value to get room boundary
            for (var iPl = 0; iPl < VenueMdl.NumPlanes; iPl++)
            {
                //Skip the plane if its a side wall ,celiing or virtual or
                //if its the plane emitting the beam
                if (VenueMdl.VenuePlanes[iPl].IsArchitectural
                    || iPl == nPl
                    || VenueMdl.VenuePlanes[iPl].IsHidden
                    || VenueMdl.VenuePlanes[iPl].IsVirtual)
                {
                    continue;
                }

                //Extract the X and Y Coordinates of the plane
                PntS = new PointF
                {
                    X = _lac.VenueVM.PlaneList[iPl].P1L.X,
                    Y = _lac.VenueVM.PlaneList[iPl].P1L.Y
                };

                //Find PntE
                PntE = new PointF
                {
                    X = _lac.VenueVM.PlaneList[iPl].P2L.X,
                    Y = _lac.VenueVM.PlaneList[iPl].P2L.Y
                };

                //Drop the points by fixed distance to prtay as roomboundary
                PntS.Y -= _lac.VenueVM.PlaneList[iPl].ListeningOffset;
                PntE.Y -= _lac.VenueVM.PlaneList[iPl].ListeningOffset;


                //Find intersection with the plane
                if (!Util.LineSLineS(PntS,
                        PntE,
                        PntD,
                        PntB,
                        out LineIntersect))
                {
                    continue;
                }

                //Find the intersection point with the plane
                pPl = new PointF
                {
                    X = (float)(PntS.X + LineIntersect * (PntE.X - PntS.X)),
                    Y = (float)(PntS.Y + LineIntersect * (PntE.Y - PntS.Y))
                };

                //The plane shadows the beam if it is nearer than the emitting plane
                if (Util.Distance(PntD,
                        pPl) >= MinDist)
                {
                    continue;
                }

                ShadowFlag = true;
                break;
            }
            return ShadowFlag;
        }

        //Function to  find SPL(single frequency) on a plane.
        //Used n  BgWorkerAtten_DoWork
        //Used if angle shadowing calculation  is to be computed
        void CalcPlaneSPL1(PointF pnt,
            float[] levSPL,
            int iFr)
        {
            var pRec = new float[3];
            float Axis;

            //Finds pClickLoc: Passes in the passed in location
            //of the point coordinates
            pRec[0] = 0;
            // The seat is given relative to the array top, with the horizontal axis negated.
            // pRec[0] is 0, which keeps the point in the vertical section.
            pRec[1] = -(pnt.X - _lac.ArrayMdl.HorDistTop);
            pRec[2] = pnt.Y - _lac.ArrayMdl.VerDistTop;
            //Set the point as seat positions
            _lac.SetSeatPosition(pRec);
            levSPL[iFr] = 0.0f;
            _lac._pha[iFr] = 0.0f;
            _lac.SetFreqs(iFr,
                0,
                0);
            //Compute based on whether angle shadowing  is to be considered
            if (_lac.OptionsMdl.EnableCoverageShadowing)
            {
                _lac.GetCompFR1_Shadow(1,
                    iFr,
                    0,
                    0,
                    out levSPL[iFr],
                    out _lac._pha[iFr],
                    out Axis);
            }
            else
            {
                //If angle shadowing calculation is not to be performed;
                _lac.GetCompFR1(1,
                    iFr,
                    0,
                    0,
                    out levSPL[iFr],
                    out _lac._pha[iFr],
                    out Axis);
            }
        }

        //Function to find the SPLs for 29 frequencies on a plane screen.
        //Used in BgWorkerAtten
        void CalcPlaneSPL(PointF pnt,
            float[] levSPL)
        {
            var pRec = new float[3];
            float PhaseLoc;

            //Finds pClickLoc: Passes in the passed in location
            //of the point coordinates
            pRec[0] = 0;
            pRec[1] = -(pnt.X - _lac.ArrayMdl.HorDistTop);
            pRec[2] = pnt.Y - _lac.ArrayMdl.VerDistTop;
            //Set the point as seat position
            _lac.SetSeatPosition(pRec);
            var FRLevel = new float[29];
            //Compute based on whether angle shadowing is to be considered

            //Use  the decoupled funtions found in the DLL to get SPLs for 29 plane frequencies
            if (_lac.OptionsMdl.EnableCoverageShadowing)
            {
                _lac.GetCompFR_Shadow(1,
                    levSPL,
                    FRLevel,
                    out PhaseLoc);
            }
            else
            {
                _lac.GetCompFR(1,
                    levSPL,
                    FRLevel,
                    out PhaseLoc);
            }
        }

        //Function to convert any recalc needed in data and initiate calculations  for graphs
        public void CalcSPL1()
        {
            //This  switch to convert any recalc needed in data sn our
            //program(options chosen only as needed)
            bDataSPL = false;

            //Extract the options(Fr1 etc) and put them in  a matrix
            //containg as many elements as the number of checkboxes to allow easier manipulations
            Freq1to4[0] = FrequencyCheckbox[0].Value;
            Freq1to4[1] = FrequencyCheckbox[1].Value;
            Freq1to4[2] = FrequencyCheckbox[2].Value;
            Freq1to4[3] = FrequencyCheckbox[3].Value;

            //Store the indexes of the selected frequencies
            FreqInd1to4[0] = Frequencies[0].Index;
            FreqInd1to4[1] = Frequencies[1].Index;
            FreqInd1to4[2] = Frequencies[2].Index;
            FreqInd1to4[3] = Frequencies[3].Index;

            //This part finds out if any of the background workers are busy, if they
            //do cner=l them and restart the specific calculations
            if (BgWorkerSPL.IsBusy)
            {
                RestartWorker = false;
                BgWorkerSPL.CancelAsync();
                while (BgWorkerSPL.IsBusy)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(200);
                }
            }
            if (BgWorkerIso.IsBusy)
            {
                restartWorkerIso = false;
                BgWorkerIso.CancelAsync();
                while (BgWorkerIso.IsBusy)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(200);
                }
            }
            if (_bgWorkerAtten_OD.IsBusy)
            {
                restartWorkerSPL_OD = false;
                _bgWorkerAtten_OD.CancelAsync();
                while (_bgWorkerAtten_OD.IsBusy)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(200);
                }
            }
            // Calling RunWorkerAsync on a busy BackgroundWorker throws. A busy worker is therefore
            // only cancelled, with restartWorkerSPL set, and a new run is started only when it is
            // idle.
            if (_bgWorkerAtten.IsBusy)
            {
                restartWorkerSPL = true;
                _bgWorkerAtten.CancelAsync();
            }
            else
            {
                _bgWorkerAtten.RunWorkerAsync();
            }
        }

        //Does the On  Center SPL Plots using background worker-calcSPL_OD
        public void CalcSPL_OD()
        {
            bDataSPL = false;
            // Only two frequency slots are used for the on-centre plots, and their indices come
            // from SPLODFreq1 and SPLODFreq2.
            Freq1to4[0] = FrequencyCheckbox[0].Value;
            Freq1to4[1] = FrequencyCheckbox[1].Value;
            FreqInd1to4[0] = SPLODFreq1.Index;
            FreqInd1to4[1] = SPLODFreq2.Index;

            if (BgWorkerSPL.IsBusy)
            {
                RestartWorker = false;
                BgWorkerSPL.CancelAsync();
                while (BgWorkerSPL.IsBusy)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(200);
                }
            }
            if (BgWorkerIso.IsBusy)
            {
                restartWorkerIso = false;
                BgWorkerIso.CancelAsync();
                while (BgWorkerIso.IsBusy)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(200);
                }
            }
            // The same pattern applies here: this worker is never started while busy, only
            // cancelled with restartWorkerSPL_OD set.
            if (_bgWorkerAtten_OD.IsBusy)
            {
                restartWorkerSPL_OD = true;
                _bgWorkerAtten_OD.CancelAsync();
            }
            else
            {
                _bgWorkerAtten_OD.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Smooths one frequency column of a level strip and raises MaxSPL[iFr] to the largest
        /// smoothed value found. Rows are angles relative to angS, columns are the 29 frequencies.
        /// Only rows 0 to nAng-1 are written, and end points are copied unsmoothed because they
        /// lack neighbours on one side.
        /// </summary>
        void SmoothSPL(float[,] spls,
            float[,] splsms,
            int iFr,
            int angS,
            int angE)
        {
            int iAng;

            var nAng = angE - angS + 1;
            // The second dimension holds 29 frequencies, so this is the number of angle rows. For
            // example, Length 1160 gives 40 rows.
            var iNum = spls.Length / 29;

            //Initialize the first angle of smoothed array without  smoothing
            if (nSm == 1)
            {
                splsms[0, iFr] = spls[0, iFr];

                //Extract the maximum value of the strip
                if (MaxSPL[iFr] < splsms[0, iFr])
                {
                    MaxSPL[iFr] = splsms[0, iFr];
                }

                if (iNum == 1)
                {
                    return;
                }

                // Clamped to iNum-1 so that iAng+1 in the loop never reads past the last row of
                // spls.
                var Limit = nAng - 1;
                if (Limit >= iNum)
                {
                    Limit = iNum - 1;
                }

                //3 point weighted smoothing
                //Perform smoothing only for predefined points
                for (iAng = 1;
                    iAng < Limit;
                    iAng++)
                {
                    // The weights 0.15 + 0.70 + 0.15 sum to 1, so a flat strip stays flat. For
                    // example, 90, 96, 90 gives 94.2.
                    splsms[iAng, iFr] = 0.15f * (spls[iAng - 1, iFr] + spls[iAng + 1, iFr]) + 0.70f * spls[iAng, iFr];

                    //Find the maximum in the strip
                    if (MaxSPL[iFr] < splsms[iAng, iFr])
                    {
                        MaxSPL[iFr] = splsms[iAng, iFr];
                    }
                }

                //Intialize the last point for the smoothed array
                if (nAng <= iNum)
                {
                    splsms[nAng - 1, iFr] = spls[nAng - 1, iFr];

                    //Extract the maximum from last appended value
                    if (MaxSPL[iFr] < splsms[iAng - 1, iFr])
                    {
                        MaxSPL[iFr] = splsms[iAng - 1, iFr];
                    }
                }
                else //if nAng>=iNum
                {
                    splsms[iNum - 1, iFr] = spls[iNum - 1, iFr];

                    if (MaxSPL[iFr] < splsms[iNum - 1, iFr])
                    {
                        MaxSPL[iFr] = splsms[iNum - 1, iFr];
                    }
                }
            }

            //3 point smoothing
            else if (nSm == 2)
            {
                splsms[0, iFr] = spls[0, iFr]; //First point
                if (MaxSPL[iFr] < splsms[0, iFr])
                {
                    MaxSPL[iFr] = splsms[0, iFr];
                }

                var Limit = nAng - 1;
                if (Limit >= iNum)
                {
                    Limit = iNum - 1;
                }

                for (iAng = 1;
                    iAng < Limit;
                    iAng++)
                {
                    // This is a plain 3-point mean. For example, 90, 96, 90 gives 92.
                    splsms[iAng, iFr] = (spls[iAng - 1, iFr]
                                         + spls[iAng, iFr]
                                         + spls[iAng + 1, iFr]) /
                                        3.0f;

                    if (MaxSPL[iFr] < splsms[iAng, iFr])
                    {
                        MaxSPL[iFr] = splsms[iAng, iFr];
                    }
                }


                if (nAng <= iNum)
                {
                    //Last point
                    splsms[nAng - 1, iFr] = spls[nAng - 1, iFr];
                    if (MaxSPL[iFr] < splsms[iAng - 1, iFr])
                    {
                        MaxSPL[iFr] = splsms[iAng - 1, iFr];
                    }
                }
                else
                {
                    splsms[iNum - 1, iFr] = spls[iNum - 1, iFr];
                    if (MaxSPL[iFr] < splsms[iNum - 1, iFr])
                    {
                        MaxSPL[iFr] = splsms[iNum - 1, iFr];
                    }
                }
            }


            //5 point weighted smoothing
            else if (nSm == 3)
            {
                //First points
                splsms[0, iFr] = spls[0, iFr];
                if (MaxSPL[iFr] < splsms[0, iFr])
                {
                    MaxSPL[iFr] = splsms[0, iFr];
                }
                // With three rows or fewer there is no room for a 5-point window, so the raw
                // values are copied unchanged.
                if (iNum == 1)
                {
                    return;
                }
                if (iNum == 2)
                {
                    splsms[1, iFr] = spls[1, iFr];
                    if (MaxSPL[iFr] < splsms[1, iFr])
                    {
                        MaxSPL[iFr] = splsms[1, iFr];
                    }
                    return;
                }

                if (iNum == 3)
                {
                    splsms[1, iFr] = spls[1, iFr];
                    if (MaxSPL[iFr] < splsms[1, iFr])
                    {
                        MaxSPL[iFr] = splsms[1, iFr];
                    }
                    splsms[2, iFr] = spls[2, iFr];
                    if (MaxSPL[iFr] < splsms[2, iFr])
                    {
                        MaxSPL[iFr] = splsms[2, iFr];
                    }
                    return;
                }
                // The second row has only one neighbour on its left, so it falls back to a 3-point
                // mean.
                splsms[1, iFr] = (spls[0, iFr] + spls[1, iFr] + spls[2, iFr]) / 3.0f;
                if (MaxSPL[iFr] < splsms[1, iFr])
                {
                    MaxSPL[iFr] = splsms[1, iFr];
                }

                var Limit = nAng - 2;
                if (Limit >= iNum - 1)
                {
                    Limit = iNum - 2;
                }

                for (iAng = 2;
                    iAng < Limit;
                    iAng++)
                {
                    // The weights are 3/4 for the centre three points and 2/8 for the outer two,
                    // which sums to 1. For example, 90, 92, 96, 92, 90 gives 70 + 22.5 = 92.5.
                    splsms[iAng, iFr] = (spls[iAng - 1, iFr]
                                         + spls[iAng, iFr]
                                         + spls[iAng + 1, iFr]) /
                                        4.0f
                                        + (spls[iAng - 2, iFr] + spls[iAng + 2, iFr]) / 8.0f;

                    if (MaxSPL[iFr] < splsms[iAng, iFr])
                    {
                        MaxSPL[iFr] = splsms[iAng, iFr];
                    }
                }


                // The second-to-last row also falls back to a 3-point mean. This needs Limit of at
                // least 1 so that Limit-1 is a valid index.
                splsms[Limit, iFr] = (spls[Limit + 1, iFr]
                                         + spls[Limit, iFr]
                                         + spls[Limit - 1, iFr]) /
                                        3.0f;
                splsms[Limit + 1, iFr] = spls[Limit + 1, iFr];

                if (MaxSPL[iFr] < splsms[iAng - 2, iFr])
                {
                    MaxSPL[iFr] = splsms[iAng - 2, iFr];
                }
                if (MaxSPL[iFr] < splsms[iAng - 1, iFr])
                {
                    MaxSPL[iFr] = splsms[iAng - 1, iFr];
                }
            }

            //5 Point smoothing
            else if (nSm == 4)
            {
                //First points
                splsms[0, iFr] = spls[0, iFr];
                if (iNum == 1)
                {
                    return;
                }

                if (iNum == 2)
                {
                    splsms[1, iFr] = spls[1, iFr];
                    if (MaxSPL[iFr] < splsms[1, iFr])
                    {
                        MaxSPL[iFr] = splsms[1, iFr];
                    }
                    return;
                }

                if (iNum == 3)
                {
                    splsms[1, iFr] = spls[1, iFr];
                    if (MaxSPL[iFr] < splsms[1, iFr])
                    {
                        MaxSPL[iFr] = splsms[1, iFr];
                    }
                    splsms[2, iFr] = spls[2, iFr];
                    if (MaxSPL[iFr] < splsms[2, iFr])
                    {
                        MaxSPL[iFr] = splsms[2, iFr];
                    }
                    return;
                }
                splsms[1, iFr] = (spls[0, iFr] + spls[1, iFr] + spls[2, iFr]) / 3.0f;
                if (MaxSPL[iFr] < splsms[0, iFr])
                {
                    MaxSPL[iFr] = splsms[0, iFr];
                }
                if (MaxSPL[iFr] < splsms[1, iFr])
                {
                    MaxSPL[iFr] = splsms[1, iFr];
                }

                var Limit = nAng - 2;
                if (Limit >= iNum - 1)
                {
                    Limit = iNum - 2;
                }
                for (iAng = 2;
                    iAng < Limit;
                    iAng++)
                {
                    // This is an unweighted 5-point mean, so rows 2 through nAng-3 each need two
                    // neighbours on both sides.
                    splsms[iAng, iFr] = (spls[iAng - 2, iFr]
                                         + spls[iAng - 1, iFr]
                                         + spls[iAng, iFr]
                                         + spls[iAng + 1, iFr]
                                         + spls[iAng + 2, iFr]) /
                                        5.0f;

                    if (MaxSPL[iFr] < splsms[iAng, iFr])
                    {
                        MaxSPL[iFr] = splsms[iAng, iFr];
                    }
                }


                splsms[Limit, iFr] = (spls[Limit + 1, iFr]
                                         + spls[Limit, iFr]
                                         + spls[Limit - 1, iFr]) /
                                        3.0f; //Last points
                splsms[Limit + 1, iFr] = spls[Limit + 1, iFr];
                if (MaxSPL[iFr] < splsms[iAng - 1, iFr])
                {
                    MaxSPL[iFr] = splsms[iAng - 1, iFr];
                }
                if (MaxSPL[iFr] < splsms[iAng - 2, iFr])
                {
                    MaxSPL[iFr] = splsms[iAng - 2, iFr];
                }
            }
        }

        /// <summary>
        /// Re-smooths and redraws every visible, non-virtual plane for each of the four frequency
        /// slots whose data is marked good.
        /// </summary>
        public void SmoothSPLs()
        {
            //Run a loop to find  the strip with the maximum SPL
            //Insert the SPL value of a point in
            //the strip near it with a predennfoed weightage
            //based on predefined formula
            for (var i = 0; i < 4; i++)
            {
                if (!bSPLDataGood[i])
                {
                    continue;
                }
                for (var j = 0; j < _lac.VenueMdl.NumPlanes; j++)
                {
                    if (_lac.VenueMdl.VenuePlanes[j].IsArchitectural
                        || _lac.VenueMdl.VenuePlanes[j].IsHidden
                        || _lac.VenueMdl.VenuePlanes[j].IsVirtual)
                    {
                        continue;
                    }
                    SmoothSPLGr(j,
                        i);
                }
            }
        }

        //Function to implement smoothing for a SPL contour strip.
        // Used in MappingVM BgWorkerAtten_Worker and Smoothing_Change
        void SmoothSPLGr(int iPl,
            int ind)
        {
            PointF pntB,
                temp;
            float splAng,
                Ang,
                Ang1,
                Ang2,
                AngPl1,
                AngPl2;
            int iAng,
                ang1,
                ang2;
            double R, y;

            //First cehcks if thr background worker is informing for
            //cancellation of backgroundevents
            if (_bgWorkerAtten.CancellationPending)
            {
                return;
            }
            // -1 marks a plane with no angle range, and such a plane is skipped.
            if (nAngS[iPl] == -1
                || nAngE[iPl] == -1)
            {
                return;
            }

            // This converts a dB drop into a drawing distance. The 3.281 factor is the
            // feet-to-metres ratio. For example, zoom 30 with ZoomN 1 gives cf = 0.914, so a 6 dB
            // drop is drawn 5.49 units away.
            var cf = 0.1f * AttZoomCtrl.Value * ZoomN[iPl] / 3.281f;

            var iFr = 0;
            // A negative index means no frequency is chosen. iFr then stays 0 and the strip is
            // neither smoothed nor taken from a chosen column.
            if (FreqInd1to4[ind] >= 0)
            {
                //Since we are only interested with for frequencies with the true//values assiciated with them,store that value in the parameter iFr
                //Attentura is frequency that we are clculating for which is extracted
                //from the chosen indexes of the ListBox ie.[0 ,28] correspond to the True values
                iFr = FreqInd1to4[ind];
                //Check if any smoothing variable has been chosen i.e no smoothing
                if (nSm > 0)
                {
                    SmoothSPL(SPLpl0[iPl],
                        SPLsm[iPl],
                        iFr,
                        nAngS[iPl],
                        nAngE[iPl]);
                }
            }

            // Every point is drawn relative to the strip maximum, so the loudest angle sits on the
            // plane and quieter angles are offset further out. Smoothing must run first because it
            // updates MaxSPL.
            var splAxis = MaxSPL[iFr];

            //Run through the angle subsection
            for (iAng = nAngDrawS[iPl];
                iAng <= nAngDrawE[iPl];
                iAng++)
            {
                //Check if we havent received any value for the given angle since we estimate
                //95 or the 120 degrees in the iso plane
                if (iAng >= _lac.BoxAngles.Length)
                {
                    break;
                }
                //If the attenution strips are still generating the background worker should
                //stop the iteration abruptly whcih can be seen in the  invocation at the start
                //of this function
                if (_bgWorkerAtten.CancellationPending)
                {
                    return;
                }
                //Calcualte teh SPL strip by subtracting the SPL from the SPL Max for the indexed
                //frequency
                splAng = splAxis;

                //If theres no SPL smoothing chosen
                if (nSm == 0)
                {
                    // SPL rows are counted from nAngS while drawn points are counted from
                    // nAngDrawS, so the two offsets must stay distinct.
                    splAng -= SPLpl0[iPl][(iAng - nAngS[iPl]), iFr];
                }
                //If there is SPL smoothing chosen
                else
                {
                    splAng -= SPLsm[iPl][(iAng - nAngS[iPl]), iFr];
                }
                //Store the SPl contour strip between a certain attenution factor
                //By mutipliyuing teh plot attenuation factor with the SPL strip
                R = splAng * cf;
                //Find the angle of the strip calculated in the previous steps
                Ang = _lac.BoxAngles[iAng] / LAC.RadToDeg;
                //Find the pint in x and y axis(midpoints)
                pntB = new PointF
                {
                    X = _lac.BoxPoints[iAng].X + ArrayMdl.HorDistTop,
                    Y = _lac.BoxPoints[iAng].Y + ArrayMdl.VerDistTop,
                };

                //If the angle of the strip and the angle of the plane is opposite then find the intersection
                //for centre points(midpoints)
                if (Math.Abs(Ang + PlAng[iPl]) < 0.001)
                {
                    temp = pntB;
                }
                else
                {
                    //Recalculate R for the angle difference between the srip and
                    //the plane ie. get the displacement between the actual
                    //point(coordinates of the strips) and the smoothend coordinates of the points
                    y = R / Math.Sin(Ang + PlAng[iPl]);
                    temp = new PointF
                    {
                        X = (float)(PntsDr[iPl][(iAng - nAngS[iPl])].X - y * Math.Cos(Ang)),
                        Y = (float)(PntsDr[iPl][(iAng - nAngS[iPl])].Y + y * Math.Sin(Ang))
                    };

                    // The offset point is never allowed beyond the loudspeaker box. If it would
                    // be, the box point itself is used.
                    if (Util.Distance(PntsDr[iPl][(iAng - nAngS[iPl])],
                            pntB)
                        < Util.Distance(PntsDr[iPl][(iAng - nAngS[iPl])],
                            temp))
                    {
                        temp = pntB;
                    }

                    // Beams pointing above the plane's own slope get the box point as well.
                    if (-Ang > PlAng[iPl])
                    {
                        temp = pntB;
                    }
                }

                //Store the displaced points to the structure depending on the "ind" parameter
                if (ind == 0)
                {
                    PntsPl1[iPl][iAng - nAngDrawS[iPl]] = temp;
                }
                else if (ind == 1)
                {
                    PntsPl2[iPl][iAng - nAngDrawS[iPl]] = temp;
                }
                else if (ind == 2)
                {
                    PntsPl3[iPl][iAng - nAngDrawS[iPl]] = temp;
                }
                else if (ind == 3)
                {
                    PntsPl4[iPl][iAng - nAngDrawS[iPl]] = temp;
                }
            }

            //Convert for crossover contours similar to the midpoint spl contour strip
            if (iPl > 0
                && bCr[iPl - 1])
            {
                splAng = splAxis;
                splAng -= SPLplCr[iPl - 1, iFr];
                R = splAng * cf;
                PointF pnt1;
                if (nAngE[iPl] < _lac._nAng - 1)
                {
                    pnt1 = new PointF
                    {
                        X = (_lac.BoxPoints[nAngE[iPl]].X + _lac.BoxPoints[nAngE[iPl] + 1].X) / 2
                            + ArrayMdl.HorDistTop,
                        Y = (_lac.BoxPoints[nAngE[iPl]].Y + _lac.BoxPoints[nAngE[iPl] + 1].Y) / 2
                            + ArrayMdl.VerDistTop
                    };
                }
                else
                {
                    pnt1 = new PointF
                    {
                        X = _lac.BoxPoints[nAngE[iPl]].X + ArrayMdl.HorDistTop,
                        Y = _lac.BoxPoints[nAngE[iPl]].Y + ArrayMdl.VerDistTop
                    };
                }
                Ang = (float)Math.Atan2(pnt1.Y - PntsDrCr[iPl - 1].Y,
                    PntsDrCr[iPl - 1].X - pnt1.X);
                y = (float)(R / Math.Sin(Ang + PlAng[iPl]));
                PntsCr[iPl - 1, ind].X = (float)(PntsDrCr[iPl - 1].X - y * Math.Cos(Ang));
                PntsCr[iPl - 1, ind].Y = (float)(PntsDrCr[iPl - 1].Y + y * Math.Sin(Ang));
            }

            //Convert the 3, 6 and 9 dB points at both ends of the plane
            if (nHPl == iPl)
            {
                Ang1 = _lac.BoxAngles[nTopAng] / LAC.RadToDeg;
                ang1 = nTopAng - nAngS[iPl];
            }
            else
            {
                Ang1 = _lac.BoxAngles[nAngS[iPl]] / LAC.RadToDeg;
                ang1 = 0;
            }
            if (nLPl == iPl)
            {
                Ang2 = _lac.BoxAngles[nBotAng] / LAC.RadToDeg;
                ang2 = nBotAng - nAngS[iPl];
            }
            else
            {
                Ang2 = _lac.BoxAngles[nAngE[iPl]] / LAC.RadToDeg;
                ang2 = nAngE[iPl] - nAngS[iPl];
            }
            AngPl1 = Ang1 + PlAng[iPl];
            AngPl2 = Ang2 + PlAng[iPl];

            //3 dB convert
            R = 3f * cf;
            // A near-zero angle to the plane would make the sine divide blow up. A 1000x distance
            // is used instead, which places the marker far off along the beam.
            if (Math.Abs(AngPl1) < .00001)
            {
                y = R * 1000;
            }
            else
            {
                y = R / Math.Sin(AngPl1);
            }
            Pnt3a[iPl].X = (float)(PntsDr[iPl][ang1].X - y * Math.Cos(Ang1));
            Pnt3a[iPl].Y = (float)(PntsDr[iPl][ang1].Y + y * Math.Sin(Ang1));
            if (Math.Abs(AngPl2) < .00001)
            {
                y = R * 1000;
            }
            else
            {
                y = R / Math.Sin(AngPl2);
            }
            Pnt3b[iPl].X = (float)(PntsDr[iPl][ang2].X - y * Math.Cos(Ang2));
            Pnt3b[iPl].Y = (float)(PntsDr[iPl][ang2].Y + y * Math.Sin(Ang2));

            //6 dB convert
            R = 6f * cf;
            if (Math.Abs(AngPl1) < .00001)
            {
                y = R * 1000;
            }
            else
            {
                y = R / Math.Sin(AngPl1);
            }
            Pnt6a[iPl].X = (float)(PntsDr[iPl][ang1].X - y * Math.Cos(Ang1));
            Pnt6a[iPl].Y = (float)(PntsDr[iPl][ang1].Y + y * Math.Sin(Ang1));
            if (Math.Abs(AngPl2) < .00001)
            {
                y = R * 1000;
            }
            else
            {
                y = R / Math.Sin(AngPl2);
            }
            Pnt6b[iPl].X = (float)(PntsDr[iPl][ang2].X - y * Math.Cos(Ang2));
            Pnt6b[iPl].Y = (float)(PntsDr[iPl][ang2].Y + y * Math.Sin(Ang2));

            //9 dB convert
            R = 9f * cf;
            if (Math.Abs(AngPl1) < .00001)
            {
                y = R * 1000;
            }
            else
            {
                y = R / Math.Sin(AngPl1);
            }
            Pnt9a[iPl].X = (float)(PntsDr[iPl][ang1].X - y * Math.Cos(Ang1));
            Pnt9a[iPl].Y = (float)(PntsDr[iPl][ang1].Y + y * Math.Sin(Ang1));
            if (Math.Abs(AngPl2) < .00001)
            {
                y = R * 1000;
            }
            else
            {
                y = R / Math.Sin(AngPl2);
            }
            Pnt9b[iPl].X = (float)(PntsDr[iPl][ang2].X - y * Math.Cos(Ang2));
            Pnt9b[iPl].Y = (float)(PntsDr[iPl][ang2].Y + y * Math.Sin(Ang2));
        }

        #endregion

        public void AttZoom_Scroll(object sender,
            ScrollEventArgs e)
        {
            // When recalculation is switched off, the scroll is ignored entirely, including the
            // smoothing setting.
            if (!_lac.DoRecalc)
            {
                return;
            }

            //Extract the chosen values of the scroller or the combobox
            nSm = Smoothing.Number;
            //Set the value to the Internal variable
            if (MathHelper.InRange(AttZoomCtrl.Minimum,
                e.NewValue,
                AttZoomCtrl.Maximum))
            {
                AttZoomCtrl.Value = e.NewValue;
            }

            // Re-smoothing is needed only for the plane graph. The refresh and DataChanged calls
            // run for every graph type.
            if (MappingGraphType == MappingModel.GraphType.Plane)
            {
                //This function passes on the New Smoothing Values and recalculates the Smoothed Values

                SmoothSPLs();
            }

            MappingPanel.PanelRoom.Refresh();
            _lac.DataChanged();
        }
    }
}
