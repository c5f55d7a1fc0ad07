/*
 * Renders a side-view plot of a speaker array into a rectangle on a Graphics surface. One uniform
 * scale fits the array's height and depth into the rectangle. Box outlines and accessory frames
 * are painted on the Graphics directly. Model.RiggingTop and Model.RiggingBot then select the
 * rigging frames, hang points and rigging lines, most of which are handed to _frameVM instead of
 * painted. Most world points use one mapping: screen X = (x * UnitsCF - _xminPl) * scale +
 * DeltaPtX, screen Y = (_ymaxPl - y * UnitsCF) * scale + DeltaPtY, so world Y upward becomes
 * screen Y downward. _xminPl and _ymaxPl are set on the instance before any drawing, and
 * DrawHelper.DrawFrameStuff runs only after every _frameVM item is added.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using LACModel;
using LACUtilities;
using ELRITRA.Properties;


namespace ELRITRA
{
	public partial class ConfigVM : VMBase
	{
		/// <summary>
		/// Returns at once, drawing nothing (not even the border), when there are no boxes. The
		/// per-box arrays such as _boxTopX, _xb3 and XbAdFr1 are read by index 0..NumBoxes-1 with
		/// no length check, so they must already hold that many entries.
		/// </summary>
		public void DrawPrintedBoxes(Graphics gr, Rectangle rect)
		{
			if(ArrayMdl.NumBoxes == 0)
				return;


			// Create string format for drawing
			StringFormat drawFormat = new StringFormat();

			// The plot area is rect inset by 5 pixels on every side: the origin moves by (5,5) and
			// Width and Height shrink by 10. A rect at (0,0) sized 410 by 310 gives a plot area at
			// (5,5) sized 400 by 300.
			int DeltaPtX = 5;			// Starting x position of printout
			int DeltaPtY = 5;

			DeltaPtX += rect.Location.X;
			DeltaPtY += rect.Location.Y;

			int Height = rect.Height - 10;
			int Width = rect.Width - 10;

			int i;
			float thisX, thisY;
			float x1, x2, y1, y2, xDepth, yHeight, Xb1, Yb1, Xb2, Yb2, Xb3, Yb3, Xb4, Yb4, climbX, climbY;

			PointF[] ci = new PointF[4];


			// The border uses a half-pixel pen that is disposed straight away; the box pens below
			// are created separately with their own colours.
			using(Pen BlackPen = new Pen(ColorUtility.Instance.GetDrawingColor("BlackColor"), .5f))
			{
				gr.DrawRectangle(BlackPen, DeltaPtX, DeltaPtY, Width, Height);
			}

			// Get box plotting parameters
			yHeight = ((ValueVM<float>)ArrayHeightText).Value + ( UnitsFeet ? 6 : 2.6f); // Array height + top frame height
			xDepth = ((ValueVM<float>)ArrayDepthText).Value + ( UnitsFeet ? 2 : 0.8f);   // Array dep + 2 or 0.8      

			// _ymaxPl is the world Y that maps onto the top edge DeltaPtY. It depends only on the
			// unit system and on whether the cluster is Fixed.
			if(UnitsFeet)
				_ymaxPl = (ClusterType == ClusterType.Fixed) ? 3 : 5;
			else
				_ymaxPl = (ClusterType == ClusterType.Fixed) ? 1 : 2;

			// Test to see if y is the binding item.
			float yScale1 = Height / yHeight;
			// Pixels per world unit in each direction. Height and Width are ints but yHeight and
			// xDepth are floats, so these are float divisions.
			float xScale1 = Width / xDepth;
			float scale;
			// The smaller scale wins so both height and depth fit. Example in feet: height 10
			// gives yHeight 16, depth 4 gives xDepth 6; with a 400 by 300 area yScale1 is 18.75
			// and xScale1 is about 66.7, so the else branch runs with scale 18.75.
			if(yScale1 > xScale1)
			{
				scale = xScale1;
				// With depth as the limit, the left edge sits one unit beyond the negated array
				// depth, shifted by XDmax.
				_xminPl = -((ValueVM<float>)ArrayDepthText).Value - 1f + XDmax; // array depth plus some offset to show boxes
			}
			else	// x is the binding item.
			{
				scale = yScale1;
				// With height as the limit, the spare width is split evenly around the array.
				// Continuing the example: -(4 + 400 / 18.75) / 2 = -12.67, plus XDmax.
				_xminPl = -(((ValueVM<float>)ArrayDepthText).Value + Width / scale) / 2 + XDmax;
			}

			// One pen serves every box and keeps its colour between iterations. In Fixed mode a
			// box whose next box has an accessory is not recoloured, so it keeps the previous
			// box's colour (red for the first box).
			using(var pen = new Pen(ColorUtility.Instance.GetDrawingColor("RedColor")))
			{
				pen.Width = 1;
				pen.DashCap = DashCap.Flat;

				for(i = 0; i < ArrayMdl.NumBoxes; i++)
				{
					if(ClusterType == ClusterType.Predefined)
					{
						pen.Color = ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.None ? ColorUtility.Instance.GetDrawingColor("BlueColor") : ColorUtility.Instance.GetDrawingColor("RedColor");
					}
					else if(ClusterType == ClusterType.Fixed)
					{
						// The i < NumBoxes - 1 test keeps Speakers[i + 1] in range, so the last
						// box is never recoloured in Fixed mode.
						if(i < ArrayMdl.NumBoxes - 1 && ArrayMdl.Speakers[i + 1].Accessory.Value == AccessoryType.None)
						{
							pen.Color = ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.None ? ColorUtility.Instance.GetDrawingColor("BlueColor") : ColorUtility.Instance.GetDrawingColor("RedColor");
						}
					}
					else
					{
						pen.Color = ColorUtility.Instance.GetDrawingColor("RedColor");
					}
					// Get the box ALL data
					if(ArrayMdl.Speakers[i].Type == BoxTypes.CBT || ArrayMdl.Speakers[i].Type == BoxTypes.JRX || ArrayMdl.Speakers[i].Type == BoxTypes.PD2)
					{
						// For CBT, JRX and PD2 boxes, the extra edges are offset by h along the
						// pointing angle theta, which Math.Cos and Math.Sin take as radians.
						float theta = ArrayMdl.Speakers[i].ActualPointingAngle;
						float h = 0.083f;

						thisX = (_boxTopX[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
						x2 = (_boxBottomX[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
						thisY = (_ymaxPl - _boxTopY[i] * UnitsCF) * scale + DeltaPtY;
						y2 = (_ymaxPl - _boxBottomY[i] * UnitsCF) * scale + DeltaPtY;

						gr.DrawLine(pen, thisX, thisY, x2, y2);

						// Orientation picks which side is offset. When true, points h away from
						// the top and bottom in direction (-cos theta, +sin theta) are joined to
						// the _xb3 and _xb4 corners. Example: theta 0 gives tx = top X - 0.083 and
						// ty = top Y.
						if(ArrayMdl.Speakers[i].Orientation)
						{
							float tx = (float)((_boxTopX[i] * UnitsCF) - h * Math.Cos(theta));
							float ty = (float)((_boxTopY[i] * UnitsCF) + h * Math.Sin(theta));

							x1 = (tx - _xminPl) * scale + DeltaPtX;
							y1 = (_ymaxPl - ty) * scale + DeltaPtY;

							gr.DrawLine(pen, thisX, thisY, x1, y1);

							Xb1 = (_xb3[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
							Yb1 = (_ymaxPl - _yb3[i] * UnitsCF) * scale + DeltaPtY;

							gr.DrawLine(pen, x1, y1, Xb1, Yb1);

							ty = (float)((_boxBottomY[i] * UnitsCF) + h * Math.Sin(theta));
							tx = (float)(_boxBottomX[i] * UnitsCF - h * Math.Cos(theta));
							Xb2 = (tx - _xminPl) * scale + DeltaPtX;
							Yb2 = (_ymaxPl - ty) * scale + DeltaPtY;

							gr.DrawLine(pen, x2, y2, Xb2, Yb2);

							Xb3 = (_xb4[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
							Yb3 = (_ymaxPl - _yb4[i] * UnitsCF) * scale + DeltaPtY;

							gr.DrawLine(pen, Xb2, Yb2, Xb3, Yb3);
							gr.DrawLine(pen, Xb1, Yb1, Xb3, Yb3);
						}
						else
						{
							// Orientation false: the _xb3 and _xb4 corners are instead pushed h in
							// direction (+cos theta, -sin theta), and those shifted points are
							// joined back to the top and bottom points and to the unshifted
							// corners.
							x1 = (_xb3[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
							y1 = (_ymaxPl - _yb3[i] * UnitsCF) * scale + DeltaPtY;
							Xb1 = (_xb4[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
							Yb1 = (_ymaxPl - _yb4[i] * UnitsCF) * scale + DeltaPtY;

							climbX = (float)(_xb3[i] * UnitsCF + h * Math.Cos(theta));
							climbY = (float)(_yb3[i] * UnitsCF - h * Math.Sin(theta));
							Xb3 = (climbX - _xminPl) * scale + DeltaPtX;
							Yb3 = (_ymaxPl - climbY) * scale + DeltaPtY;
							gr.DrawLine(pen, thisX, thisY, Xb3, Yb3);
							gr.DrawLine(pen, Xb3, Yb3, x1, y1);

							climbX = (float)(_xb4[i] * UnitsCF + h * Math.Cos(theta));
							climbY = (float)(_yb4[i] * UnitsCF - h * Math.Sin(theta));
							Xb4 = (climbX - _xminPl) * scale + DeltaPtX;
							Yb4 = (_ymaxPl - climbY) * scale + DeltaPtY;
							gr.DrawLine(pen, x2, y2, Xb4, Yb4);
							gr.DrawLine(pen, Xb4, Yb4, Xb1, Yb1);
							gr.DrawLine(pen, x1, y1, Xb1, Yb1);
						}
					}
					else if(ArrayMdl.Speakers[i].Type == BoxTypes.AM2) //everything below account for AM2
					{
						// AM2 draws the same shape as the Orientation-true path above, with a
						// smaller h and no Orientation check.
						float theta = ArrayMdl.Speakers[i].ActualPointingAngle;
						float h = 0.068f;
						thisX = ((_boxTopX[i] * UnitsCF) - _xminPl) * scale + DeltaPtX;
						x2 = (_boxBottomX[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
						thisY = (_ymaxPl - _boxTopY[i] * UnitsCF) * scale + DeltaPtY;
						y2 = (_ymaxPl - _boxBottomY[i] * UnitsCF) * scale + DeltaPtY;

						gr.DrawLine(pen, thisX, thisY, x2, y2);

						climbX = (float)(_boxTopX[i] * UnitsCF - h * Math.Cos(theta));
						climbY = (float)(_boxTopY[i] * UnitsCF + h * Math.Sin(theta));
						x1 = (climbX - _xminPl) * scale + DeltaPtX;
						y1 = (_ymaxPl - climbY) * scale + DeltaPtY;

						gr.DrawLine(pen, thisX, thisY, x1, y1);

						Xb1 = (_xb3[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
						Yb1 = (_ymaxPl - _yb3[i] * UnitsCF) * scale + DeltaPtY;
						gr.DrawLine(pen, x1, y1, Xb1, Yb1);

						climbX = (float)(_boxBottomX[i] * UnitsCF - h * Math.Cos(theta));
						climbY = (float)(_boxBottomY[i] * UnitsCF + h * Math.Sin(theta));
						Xb2 = (climbX - _xminPl) * scale + DeltaPtX;
						Yb2 = (_ymaxPl - climbY) * scale + DeltaPtY;

						gr.DrawLine(pen, x2, y2, Xb2, Yb2);

						Xb3 = (_xb4[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
						Yb3 = (_ymaxPl - _yb4[i] * UnitsCF) * scale + DeltaPtY;
						gr.DrawLine(pen, Xb2, Yb2, Xb3, Yb3);

						gr.DrawLine(pen, Xb1, Yb1, Xb3, Yb3);
					}
					else
					{
						// Any other box type draws a plain four-sided outline: top to bottom, top
						// to _xb3, bottom to _xb4, and _xb3 to _xb4.
						thisX = (_boxTopX[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
						x2 = (_boxBottomX[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
						thisY = (_ymaxPl - _boxTopY[i] * UnitsCF) * scale + DeltaPtY;
						y2 = (_ymaxPl - _boxBottomY[i] * UnitsCF) * scale + DeltaPtY;

						gr.DrawLine(pen, thisX, thisY, x2, y2);

						Xb1 = (_xb3[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
						Yb1 = (_ymaxPl - _yb3[i] * UnitsCF) * scale + DeltaPtY;
						gr.DrawLine(pen, thisX, thisY, Xb1, Yb1);

						Xb2 = (_xb4[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
						Yb2 = (_ymaxPl - _yb4[i] * UnitsCF) * scale + DeltaPtY;
						gr.DrawLine(pen, x2, y2, Xb2, Yb2);

						gr.DrawLine(pen, Xb1, Yb1, Xb2, Yb2);
					}

					// Uses the same tests as the pen colouring. Predefined flags a box whose own
					// accessory is None; Fixed flags a box whose next box has none. Lac.bBoxError
					// is set and Lac.DataChanged called for every flagged box even when ShowError
					// is false, and nothing here resets bBoxError.
					if(ClusterType == ClusterType.Predefined)
					{
						if(ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.None)
						{
							//ERROR
							using(Font errorFont = new Font("Arial", 10, FontStyle.Bold))
							{
								// Set format of string.
								drawFormat.Alignment = StringAlignment.Near;

								// Draw string to screen.
								float tempX = thisX;
								// The label sits 5 pixels right of the larger of the top and
								// bottom screen X values, vertically midway between the top and
								// bottom points.
								if(x2 > thisX)
								{
									tempX = x2;
								}

								if(Lac.ShowError)
								{
									gr.DrawString("ERROR!", errorFont, ColorUtility.Instance.GetDrawingBrush("RedColor"),
									new PointF(tempX + 5f, thisY + (y2 - thisY) / 2.0f),
									drawFormat);
								}
							}
							Lac.bBoxError = true;

							Lac.DataChanged();
						}
					}
					else if(ClusterType == ClusterType.Fixed)
					{
						// Same bounds guard as the pen colouring; the label is drawn beside box i,
						// not beside the box that lacks the accessory.
						if(i < ArrayMdl.NumBoxes - 1 && ArrayMdl.Speakers[i + 1].Accessory.Value == AccessoryType.None)
						{
							//ERROR
							using(Font errorFont = new Font("Arial", 10, FontStyle.Bold))
							{
								// Set format of string.
								drawFormat.Alignment = StringAlignment.Near;

								// Draw string to screen.
								float tempX = thisX;
								if(x2 > thisX)
								{
									tempX = x2;
								}

								if(Lac.ShowError)
								{
									gr.DrawString("ERROR!", errorFont, ColorUtility.Instance.GetDrawingBrush("RedColor"),
									new PointF(tempX + 5f, thisY + (y2 - thisY) / 2.0f),
									drawFormat);
								}
							}
							Lac.bBoxError = true;

							Lac.DataChanged();
						}
					}
				}
			}

			using(Pen tempPen = new Pen(ColorUtility.Instance.GetDrawingColor("BlackColor")))
			{
				tempPen.DashCap = DashCap.Flat;

				for(i = 0; i < ArrayMdl.NumBoxes; i++)
				{
					//DRAWING FOR SUSPENSION BOXES.
					{
						// Any accessory other than Undefined, including None, gets a four-sided
						// frame from the XbAdFr1..4 points of this box.
						if(ArrayMdl.Speakers[i].Accessory.Value != AccessoryType.Undefined)
						{
							x1 = (XbAdFr1[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
							x2 = (XbAdFr2[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
							y1 = (_ymaxPl - YbAdFr1[i] * UnitsCF) * scale + DeltaPtY;
							y2 = (_ymaxPl - YbAdFr2[i] * UnitsCF) * scale + DeltaPtY;

							gr.DrawLine(tempPen, x1, y1, x2, y2);

							Xb1 = (XbAdFr3[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
							Yb1 = (_ymaxPl - YbAdFr3[i] * UnitsCF) * scale + DeltaPtY;
							gr.DrawLine(tempPen, x1, y1, Xb1, Yb1);

							Xb2 = (XbAdFr4[i] * UnitsCF - _xminPl) * scale + DeltaPtX;
							Yb2 = (_ymaxPl - YbAdFr4[i] * UnitsCF) * scale + DeltaPtY;
							gr.DrawLine(tempPen, x2, y2, Xb2, Yb2);

							gr.DrawLine(tempPen, Xb1, Yb1, Xb2, Yb2);

							// XbAdFrPl is read at fixed positions rather than by i, so every JPTS
							// box draws the same plate shape. Points 0 to 5 are chained and closed
							// back to point 0, then 6-7 and 8-9 are separate segments. x1/y1 keeps
							// point 0 for the closing line while x2/y2 and Xb1/Yb1 alternate as
							// the previous point.
							if(ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.JPTS)
							{
								//pnt1
								x1 = (XbAdFrPl[0] * UnitsCF - _xminPl) * scale + DeltaPtX;
								y1 = (_ymaxPl - YbAdFrPl[0] * UnitsCF) * scale + DeltaPtY;

								//pnt2
								x2 = (XbAdFrPl[1] * UnitsCF - _xminPl) * scale + DeltaPtX;
								y2 = (_ymaxPl - YbAdFrPl[1] * UnitsCF) * scale + DeltaPtY;
								gr.DrawLine(tempPen, x1, y1, x2, y2);

								//pnt3
								Xb1 = (XbAdFrPl[2] * UnitsCF - _xminPl) * scale + DeltaPtX;
								Yb1 = (_ymaxPl - YbAdFrPl[2] * UnitsCF) * scale + DeltaPtY;
								gr.DrawLine(tempPen, x2, y2, Xb1, Yb1);

								//pnt4
								x2 = (XbAdFrPl[3] * UnitsCF - _xminPl) * scale + DeltaPtX;
								y2 = (_ymaxPl - YbAdFrPl[3] * UnitsCF) * scale + DeltaPtY;
								gr.DrawLine(tempPen, Xb1, Yb1, x2, y2);

								//pnt5
								Xb1 = (XbAdFrPl[4] * UnitsCF - _xminPl) * scale + DeltaPtX;
								Yb1 = (_ymaxPl - YbAdFrPl[4] * UnitsCF) * scale + DeltaPtY;
								gr.DrawLine(tempPen, x2, y2, Xb1, Yb1);

								//pnt6
								x2 = (XbAdFrPl[5] * UnitsCF - _xminPl) * scale + DeltaPtX;
								y2 = (_ymaxPl - YbAdFrPl[5] * UnitsCF) * scale + DeltaPtY;
								gr.DrawLine(tempPen, Xb1, Yb1, x2, y2);
								gr.DrawLine(tempPen, x1, y1, x2, y2);

								//pnt7
								Xb1 = (XbAdFrPl[6] * UnitsCF - _xminPl) * scale + DeltaPtX;
								Yb1 = (_ymaxPl - YbAdFrPl[6] * UnitsCF) * scale + DeltaPtY;

								//pnt8
								x2 = (XbAdFrPl[7] * UnitsCF - _xminPl) * scale + DeltaPtX;
								y2 = (_ymaxPl - YbAdFrPl[7] * UnitsCF) * scale + DeltaPtY;
								tempPen.Width = 1;
								gr.DrawLine(tempPen, Xb1, Yb1, x2, y2);

								//pnt9
								Xb1 = (XbAdFrPl[8] * UnitsCF - _xminPl) * scale + DeltaPtX;
								Yb1 = (_ymaxPl - YbAdFrPl[8] * UnitsCF) * scale + DeltaPtY;

								//pnt10
								x2 = (XbAdFrPl[9] * UnitsCF - _xminPl) * scale + DeltaPtX;
								y2 = (_ymaxPl - YbAdFrPl[9] * UnitsCF) * scale + DeltaPtY;
								tempPen.Width = 1;
								gr.DrawLine(tempPen, Xb1, Yb1, x2, y2);
							}
						}
					}
				}
			}


			// These tests compare Rigging enum values by order: "> Plate" means any rigging past
			// Plate, and ranges such as XYX..XYZ use the underlying values, so reordering enum
			// members changes which branch runs. Range tests come first, so a value inside a range
			// never reaches the equality tests below it.
			if(ClusterType != ClusterType.Fixed)
			{
				if(Model.RiggingTop > Rigging.Plate)
				{
					if((Rigging.XYX <= Model.RiggingTop) &&
						(Model.RiggingTop < Rigging.XYZ))
					{
						// The Get* helpers receive only scale and the pixel offsets; every call in
						// this method passes false as the last argument.
						GetTopAFT_V25(scale, DeltaPtX, DeltaPtY, false);
					}
					else if((Rigging.XYZ <= Model.RiggingTop) &&
						(Model.RiggingTop <= Rigging.XYZ_L))
					{
						GetTopAFT_V20(scale, DeltaPtX, DeltaPtY, false);
					}
					else if(Model.RiggingTop == Rigging.AF_A8_L ||
						Model.RiggingTop == Rigging.AF_A8_T ||
						Model.RiggingTop == Rigging.AF_A8_N)
					{
						GetTopAF_A8(scale, DeltaPtX, DeltaPtY, false);
					}
					else if(Model.RiggingTop == Rigging.AF_A12_L ||
						Model.RiggingTop == Rigging.AF_A12_T ||
						Model.RiggingTop == Rigging.AF_A12_N)
					{
						GetTopAF_A12(scale, DeltaPtX, DeltaPtY, false);
					}
					else if(Model.RiggingTop == Rigging.SB_A12_TSV)
					{
						GetTopSB_A12(scale, DeltaPtX, DeltaPtY, false);
					}
					else if(Model.RiggingTop == Rigging.SB_A12_NEXO2_NEXOSUBNS25)
					{
						GetTopSB_A12(scale, DeltaPtX, DeltaPtY, false);
					}
					else if(Model.RiggingTop == Rigging.SB_A12_NEXOSUB)
					{
						// SB_A12_NEXOSUB adds the GetSB_A12 part after the top part, and
						// SB_A6_NEXOSUB does the same with the A6 pair.
						GetTopSB_A12(scale, DeltaPtX, DeltaPtY, false);
						GetSB_A12(scale, DeltaPtX, DeltaPtY, false);
					}
					else if(Model.RiggingTop == Rigging.SB_A6_NEXOSUB)
					{
						GetTopSB_A6(scale, DeltaPtX, DeltaPtY, false);
						GetSB_A6(scale, DeltaPtX, DeltaPtY, false);
					}
					else
					{
						// Fallback top frame: a polygon through TopFrame points 1, 2, 5 and 4 in
						// that order, queued on _frameVM rather than drawn on gr. ci is reused, so
						// each AddPolygon call gets the current four points.
						thisX = TopFrameX1 * UnitsCF;
						thisY = TopFrameY1 * UnitsCF;
						ci[0] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);
						thisX = TopFrameX2 * UnitsCF;
						thisY = TopFrameY2 * UnitsCF;
						ci[1] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);
						thisX = TopFrameX5 * UnitsCF;
						thisY = TopFrameY5 * UnitsCF;
						ci[2] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);
						thisX = TopFrameX4 * UnitsCF;
						thisY = TopFrameY4 * UnitsCF;
						ci[3] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);

						_frameVM.AddPolygon(ColorUtility.Instance.GetDrawingColor("BlackColor"), ci);
					}
				}
				// A bottom frame is drawn only when the top rigging is also past Plate.
				if(Model.RiggingTop > Rigging.Plate && Model.RiggingBot > Rigging.Plate)
				{
					if((Rigging.XYX <= Model.RiggingBot) &&
						(Model.RiggingBot <= Rigging.XYX_L))
					{
						GetBottomAFT_V25(scale, DeltaPtX, DeltaPtY, false);
					}
					else if((Rigging.XYZ <= Model.RiggingBot) &&
							(Model.RiggingBot <= Rigging.XYZ_L))
					{
						GetBottomAFT_V20_N(scale, DeltaPtX, DeltaPtY, false);
					}
					else if(Model.RiggingBot == Rigging.PB_V20_L ||
						Model.RiggingBot == Rigging.PB_V20_N)
					{
						GetPB_V20(scale, DeltaPtX, DeltaPtY, false);
					}
					else if(Model.RiggingBot == Rigging.PB_V25_L ||
						Model.RiggingBot == Rigging.PB_V25_T ||
						Model.RiggingBot == Rigging.PB_V25_N)
					{
						GetPB_V25(scale, DeltaPtX, DeltaPtY, false);
					}
					else if(Model.RiggingBot == Rigging.SB_A12_TSV)
					{
						GetSB_A12(scale, DeltaPtX, DeltaPtY, false);
					}
					else if(Model.RiggingBot == Rigging.SB_A12_NEXO2_NEXOSUBNS25)
					{
						GetSB_A12(scale, DeltaPtX, DeltaPtY, false);
					}
					else
					{
						thisX = Model.BottomFrameX1 * UnitsCF;
						thisY = Model.BottomFrameY1 * UnitsCF;
						ci[0] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);
						thisX = Model.BottomFrameX2 * UnitsCF;
						thisY = Model.BottomFrameY2 * UnitsCF;
						ci[1] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);
						thisX = Model.BottomFrameX5 * UnitsCF;
						thisY = Model.BottomFrameY5 * UnitsCF;
						ci[2] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);
						thisX = Model.BottomFrameX4 * UnitsCF;
						thisY = Model.BottomFrameY4 * UnitsCF;
						ci[3] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);

						_frameVM.AddPolygon(ColorUtility.Instance.GetDrawingColor("BlackColor"), ci);
					}
				}

				// Dots are placed at the first k THX/THY points: 11 by default, or 6 when both top
				// and bottom are XY_X_SE7 or the top is XY_X_SE7 over a Plate. Each 3 by 3 dot is
				// shifted up and left by one pixel to sit over its point.
				if(Model.RiggingTop > Rigging.Plate && Model.RiggingTop < Rigging.XYX)
				{
					int k = 11;
					// add special handling for deep sub with SE7 
					if(Model.RiggingTop == Rigging.XY_X_SE7)
					{
						if(Model.RiggingBot == Rigging.Plate || Model.RiggingBot == Rigging.XY_X_SE7)
						{
							k = 6;
						}
					}
					for(i = 0; i < k; i++)
					{
						x1 = (THX[i] * UnitsCF - _xminPl) * scale + DeltaPtX - 1;
						y1 = (_ymaxPl - THY[i] * UnitsCF) * scale + DeltaPtY - 1;
						_frameVM.AddFilledEllipse(ColorUtility.Instance.GetDrawingBrush("BlackColor"), x1, y1, 3, 3);
					}
				}
			}
			else if(ClusterType == ClusterType.Fixed)
			{
				// A Fixed cluster draws only a bottom or ground frame and no hang points; a Plate
				// bottom draws nothing here.
				if(Model.RiggingBot >= Rigging.XYX && Model.RiggingBot <= Rigging.XYX_L)
				{
					GetBottomAFT_V25(scale, DeltaPtX, DeltaPtY, false);
				}
				else if((Rigging.XYZ <= Model.RiggingBot) &&
						(Model.RiggingBot <= Rigging.XYZ_L))
				{
					GetBottomAFT_V20_N(scale, DeltaPtX, DeltaPtY, false);
				}
				else if(Model.RiggingBot == Rigging.SB_A12_TSV_L)
				{
					GetBottom_A12(scale, DeltaPtX, DeltaPtY, true, false);
				}
				else if(Model.RiggingBot != Rigging.Plate)
				{
					thisX = Model.GroundFrameX1;
					thisY = Model.GroundFrameY1;
					ci[0] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);
					thisX = Model.GroundFrameX2;
					thisY = Model.GroundFrameY2;
					ci[1] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);
					thisX = Model.GroundFrameX3;
					thisY = Model.GroundFrameY3;
					ci[2] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);
					thisX = Model.GroundFrameX4;
					thisY = Model.GroundFrameY4;
					ci[3] = new PointF((thisX - _xminPl) * scale + DeltaPtX, (_ymaxPl - thisY) * scale + DeltaPtY);

					_frameVM.AddPolygon(ColorUtility.Instance.GetDrawingColor("BlackColor"), ci);
				}
			}

			if(ClusterType != ClusterType.Fixed)
			{   // Draw top rigging points
				// Hang points are drawn only for non-Fixed clusters with top rigging past Plate,
				// as diamonds of size 4 joined by blue lines.
				int diamondSize = 4;
				if(Model.RiggingTop > Rigging.Plate)
				{
					PointF pntThisRAP;
					PointF pntCentreRAP, pntRearCentre, pntRearRAP;

					if(!IsDualFrontBackSuspensionPoint() && !IsQuadSuspensionPoint())
					{
						// A single point is drawn only when the top is not one of the two SB_A12
						// variants and the bottom is Plate. Its line runs from the rig point
						// straight to the plot's top edge (Y = DeltaPtY) at SinglePointaxisX2.
						if(Model.RiggingTop != Rigging.SB_A12_TSV && Model.RiggingTop != Rigging.SB_A12_NEXO2_NEXOSUBNS25 &&
							Model.RiggingBot == Rigging.Plate)
						{
							pntThisRAP = new PointF(
								(SinglePointaxisX1 * UnitsCF - _xminPl) * scale + DeltaPtX,
								(_ymaxPl - SinglePointaxisY1 * UnitsCF) * scale + DeltaPtY);
							pntCentreRAP = new PointF(
								(SinglePointaxisX2 * UnitsCF - _xminPl) * scale + DeltaPtX, DeltaPtY);
							// For AF_A12_L and AF_A12_T only the lower end moves to
							// Model.pntCrA12; the top-edge point stays the same.
							if(Model.RiggingTop == Rigging.AF_A12_L || Model.RiggingTop == Rigging.AF_A12_T)
							{
								pntThisRAP = new PointF(
								(Model.pntCrA12.X * UnitsCF - _xminPl) * scale + DeltaPtX,
								(_ymaxPl - Model.pntCrA12.Y * UnitsCF) * scale + DeltaPtY);
							}

							_frameVM.AddLine(ColorUtility.Instance.GetDrawingColor("BlueColor"), pntThisRAP, pntCentreRAP);

							_frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), pntThisRAP.X, pntThisRAP.Y, diamondSize);
							_frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), pntCentreRAP.X, pntCentreRAP.Y, diamondSize);
						}
					}
					else
					{
						// Dual and quad suspension draw a front pair and a rear pair, each as a
						// line plus two diamonds, with the upper ends on the plot's top edge.
						pntThisRAP = new PointF(
							(FrontRigPointaxisX1 * UnitsCF - _xminPl) * scale + DeltaPtX,
							(_ymaxPl - FrontRigPointaxisY1 * UnitsCF) * scale + DeltaPtY);
						pntCentreRAP = new PointF(
							(FrontRigPointaxisX2 * UnitsCF - _xminPl) * scale + DeltaPtX,
							DeltaPtY);
						_frameVM.AddLine(ColorUtility.Instance.GetDrawingColor("BlueColor"), pntThisRAP, pntCentreRAP);
						_frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), pntThisRAP.X, pntThisRAP.Y, diamondSize);
						_frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), pntCentreRAP.X, pntCentreRAP.Y, diamondSize);

						pntRearRAP = new PointF(
						(RearRigPointaxisX1 * UnitsCF - _xminPl) * scale + DeltaPtX,
						(_ymaxPl - RearRigPointaxisY1 * UnitsCF) * scale + DeltaPtY);
						pntRearCentre = new PointF(
							(RearRigPointaxisX2 * UnitsCF - _xminPl) * scale + DeltaPtX,
							DeltaPtY);
						_frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), pntRearRAP.X, pntRearRAP.Y, diamondSize);
						_frameVM.AddDiamond(ColorUtility.Instance.GetDrawingBrush("BlueColor"), pntRearCentre.X, pntRearCentre.Y, diamondSize);
						_frameVM.AddLine(ColorUtility.Instance.GetDrawingColor("BlueColor"), pntRearRAP, pntRearCentre);
					}
					if(Model.RiggingBot == Rigging.PB_V20_N ||
						Model.RiggingBot == Rigging.PB_V25_T_OP ||
						Model.RiggingBot == Rigging.PB_V25_N)
					{
						// Indexes 14 and 9 of THX/THY are read here, so those arrays need at least
						// 15 entries whenever these bottom types are used.
						pntCentreRAP = new PointF((THX[14] * UnitsCF - _xminPl) * scale + DeltaPtX,
										(_ymaxPl - THY[14] * UnitsCF) * scale + DeltaPtY);
						pntThisRAP = new PointF((Xpb_eb - _xminPl) * scale + DeltaPtX,
											(_ymaxPl - Ypb_eb) * scale + DeltaPtY);
						_frameVM.AddLine(ColorUtility.Instance.GetDrawingColor("BlueColor"), pntThisRAP, pntCentreRAP);
					}
					else if(Model.RiggingBot == Rigging.PB_V25_T)
					{
						pntThisRAP = new PointF(
							(THX[9] * UnitsCF - _xminPl) * scale + DeltaPtX,
							(_ymaxPl - THY[9] * UnitsCF) * scale + DeltaPtY);
						pntCentreRAP = new PointF(
							(THX[14] * UnitsCF - _xminPl) * scale + DeltaPtX,
							(_ymaxPl - THY[14] * UnitsCF) * scale + DeltaPtY);
						_frameVM.AddLine(ColorUtility.Instance.GetDrawingColor("BlueColor"), pntThisRAP, pntCentreRAP);
					}

					if(Model.RiggingBot == Rigging.PB_V20_N ||
						Model.RiggingBot == Rigging.PB_V25_N ||
						Model.RiggingBot == Rigging.PB_V25_T_OP)
					{
						// The filled dot's top-left corner is offset by half of radius, so a dot
						// of diameter radius is centred on (Xbag, Ybag).
						pntCentreRAP = new PointF(
							(Xbag * UnitsCF - _xminPl) * scale + DeltaPtX,
							(_ymaxPl - Ybag * UnitsCF) * scale + DeltaPtY);
						float radius = 0.3f * scale;      		// 1 ft (0.3 m) from bumper grass to top of bumper post
						if(!UnitsFeet)
						{
							radius /= 3.281f;
						}
						_frameVM.AddFilledEllipse(ColorUtility.Instance.GetDrawingBrush("BlueColor"),      		// rig point for bumper grass
						pntCentreRAP.X - radius / 2,										// top edge of post. The point plotted will be half way down the dot
						pntCentreRAP.Y - radius / 2,
						radius,
						radius);
					}
				}
			}
			// Runs only after every _frameVM item above has been added, and receives this view
			// model together with gr.
			DrawHelper.DrawFrameStuff(this, gr, true);

			// The load error wins over the push-force note; only one banner is ever drawn. The
			// white band covers the top eighth of the printout panel, inset 6 pixels, and the text
			// is centred on the panel's midpoint 8 pixels below its top. The message depends on
			// whether BoxZero is JRX.
			if(Model.bPBLoadError)
			{
				using(Font errorFont = new Font("Arial", 8, FontStyle.Bold))
				{
					// Set format of string.
					drawFormat.Alignment = StringAlignment.Center;
					gr.FillRectangle(ColorUtility.Instance.GetDrawingBrush("WhiteColor"), new Rectangle(Lac.PrOut.pntPlotPrintout.X + 6, Lac.PrOut.pntPlotPrintout.Y + 6, Lac.PrOut.panPlotPrintoutWidth - 12, Lac.PrOut.panPlotPrintoutHeight / 8));
					if(ArrayMdl.BoxZero.Type == BoxTypes.JRX)
					{
						gr.DrawString(Resources.ErrorMessage4a, errorFont,
							ColorUtility.Instance.GetDrawingBrush("RedColor"),
							new PointF((Lac.PrOut.pntPlotPrintout.X + (Lac.PrOut.panPlotPrintoutWidth / 2)),
								((float)(Lac.PrOut.pntPlotPrintout.Y + 8))),
							drawFormat);
					}
					else
					{
						gr.DrawString(Resources.ErrorMessage4b, errorFont,
							ColorUtility.Instance.GetDrawingBrush("RedColor"),
							new PointF((Lac.PrOut.pntPlotPrintout.X + (Lac.PrOut.panPlotPrintoutWidth / 2)),
								((float)(Lac.PrOut.pntPlotPrintout.Y + 8))),
							drawFormat);
					}
				}
			}
			else if(Model.bPushForce)
			{
				// The push-force note uses the same band and placement as the load error, in a
				// regular rather than bold font.
				using(Font errorFont = new Font("Arial", 8, FontStyle.Regular))
				{
					// Set format of string.
					drawFormat.Alignment = StringAlignment.Center;
					gr.FillRectangle(ColorUtility.Instance.GetDrawingBrush("WhiteColor"), new Rectangle(Lac.PrOut.pntPlotPrintout.X + 6, Lac.PrOut.pntPlotPrintout.Y + 6, Lac.PrOut.panPlotPrintoutWidth - 12, Lac.PrOut.panPlotPrintoutHeight / 8));
					gr.DrawString(Resources.ErrorMessage5, errorFont,
						ColorUtility.Instance.GetDrawingBrush("RedColor"),
						new PointF((Lac.PrOut.pntPlotPrintout.X + (Lac.PrOut.panPlotPrintoutWidth / 2)),
							((float)(Lac.PrOut.pntPlotPrintout.Y + 8))),
						drawFormat);
				}
			}
		}
	}
}
