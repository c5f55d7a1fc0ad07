/*
 * Recomputes the rigging picture of a speaker array in one pass. It places each box's CG, builds
 * the top, bottom and ground frame outlines with their bounds, lays out the pick-point holes in
 * THX/THY and finds the combined CG. Box, frame, accessory, chain and cable contributions are
 * summed as moments into _cgXaxis1/_cgYaxis1 and divided once by TotalClusterWeight. From the CG
 * and the holes it places the front, rear and single rig points, checks the CG against hole limits
 * or ground push-force rules, and merges the messages into MessageReporter. It reads
 * _apa1Cos/_apa1Sin, _xb3/_yb3/_xb4/_yb4 and SFframeRearHole from elsewhere, and ends with
 * CalcBoxes and the image update.
 */
using Util = LACUtilities.ModelUtilities;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ELRITRA;
using LACUtilities;

namespace LACModel
{
	public partial class ConfigModel : BaseVM
	{
		/// <summary>
		/// Recomputes all rigging geometry and loads from the current ArrayMdl and rigging
		/// selections. It covers per-box CG, frame outlines, pick-point holes (THX/THY), the
		/// combined CG, total weight, rig-point chart positions and the CG/point/push-force
		/// messages, then runs the load checks, CalcBoxes and the image update. Later steps read
		/// fields written by earlier ones, so the order of the sections matters.
		/// </summary>
		public void CalcRiggingValues(bool UnitsFeet)
		{
			// The four offsets stay 0 unless a rigging branch below sets them. A top or bottom
			// choice with no branch of its own therefore gets a frame outline whose corner 1 sits
			// at the origin.
			float topOffsetX = 0f;
			float topOffsetY = 0f;
			float bottomOffsetX = 0f;
			float bottomOffsetY = 0f;
			// cgDepth is shared by two sections. The top-frame CG section leaves the combined
			// frame-plus-bar depth in it. The bottom V-series section later overwrites it with the
			// bare frame depth before mixing in the bottom bars.
			float cgDepth = 0f;
			// An empty array returns before anything is reset, so earlier messages and positions
			// remain.
			if (ArrayMdl.NumBoxes == 0)
			{
				return;
			}
			// Error state is cleared first because the sections below only set messages, and later
			// ones overwrite earlier ones.
			bErrorCoG = false;
			MessageReporter.ErrMessage = "";
			ErrMessageSH = "";
			// DesignFactor is reset to 1000 on every run that gets past the empty-array check;
			// nothing else in this method writes it.
			DesignFactor = 1000f;
			// Only boxes 0..NumBoxes−1 are placed here. Angles are radians, passed straight to
			// Math.Cos and Math.Sin, and the catalogue depth and angle come from Data for each
			// box's type.
			for (int i = 0; i < ArrayMdl.NumBoxes; i++)
			{
				SpeakerModel speakerM = ArrayMdl.Speakers[i];
				// The CG lies CGDepth / cos(CGAngle) from the top corner, on a line at (pointing
				// angle − CGAngle). With CGAngle 0 this is CGDepth straight back along the
				// pointing direction.
				if (speakerM.Orientation || (ClusterType == ClusterType.GroundStack && ArrayMdl.HorizontalGSoEBoxes))
				{
					speakerM.XGravityX = speakerM.XTopOfBox - (float)(ELRITRA.RiggingSpeakerModel.CGDepth(speakerM, Data) / Math.Cos((double)ELRITRA.RiggingSpeakerModel.CGAngleRad(speakerM, Data)) * Math.Cos((double)(speakerM.ActualPointingAngle - ELRITRA.RiggingSpeakerModel.CGAngleRad(speakerM, Data))));
					speakerM.XGravityY = speakerM.YTopOfBox + (float)(ELRITRA.RiggingSpeakerModel.CGDepth(speakerM, Data) / Math.Cos((double)ELRITRA.RiggingSpeakerModel.CGAngleRad(speakerM, Data)) * Math.Sin((double)(speakerM.ActualPointingAngle - ELRITRA.RiggingSpeakerModel.CGAngleRad(speakerM, Data))));
				}
				else
				{
					// Here the top corner is first moved along the box face by BoxDepth ×
					// tan(Draft). The CG is then taken from the rear-measured depth, at half the
					// box height.
					float draftOffset = (float)(ELRITRA.RiggingSpeakerModel.BoxDepth(speakerM, Data) * Math.Tan((double)speakerM.Draft));
					// cgOffset is the CG's distance from the rear of the box: a box depth of 0.6
					// with CGDepth 0.4 gives 0.2. The atan and cos below turn this into the
					// diagonal from the shifted top corner to the CG at half height.
					float cgOffset = ELRITRA.RiggingSpeakerModel.BoxDepth(speakerM, Data) - ELRITRA.RiggingSpeakerModel.CGDepth(speakerM, Data);
					// Example: height 0.4 and cgOffset 0.2 give atan(0.4 / 0.4) = 45°. The
					// distance is then 0.2 / cos 45° ≈ 0.283, the diagonal to mid-height.
					double cgAngle = Math.Atan((double)(ELRITRA.RiggingSpeakerModel.BoxHeight(speakerM, Data, ArrayMdl.HorizontalGSoEBoxes) / (2f * cgOffset)));
					// The draft shift uses sin for X and cos for Y, so at a pointing angle of 0
					// the top corner moves straight down Y by draftOffset. The CG step then uses
					// cos for X and sin for Y.
					float topX = speakerM.XTopOfBox + (float)(draftOffset * Math.Sin((double)speakerM.ActualPointingAngle));
					float topY = speakerM.YTopOfBox + (float)(draftOffset * Math.Cos((double)speakerM.ActualPointingAngle));
					speakerM.XGravityX = topX - (float)(cgOffset / Math.Cos(cgAngle) * Math.Cos(speakerM.ActualPointingAngle - cgAngle));
					speakerM.XGravityY = topY + (float)(cgOffset / Math.Cos(cgAngle) * Math.Sin(speakerM.ActualPointingAngle - cgAngle));
				}
			}
			// Slots past NumBoxes up to 24 are zeroed so no position from a longer earlier array
			// stays behind. Speakers needs at least 24 entries.
			for (int i = ArrayMdl.NumBoxes; i < 24; i++)
			{
				ArrayMdl.Speakers[i].XGravityX = 0f;
				ArrayMdl.Speakers[i].XGravityY = 0f;
			}
			// From here until the division by TotalClusterWeight, _cgXaxis1 and _cgYaxis1 hold
			// moment sums (position × weight), not positions. CGXaxisBoxes divides by ArrayWt for
			// that reason. Every later contribution must add position × weight, never a bare
			// position.
			_cgXaxis1 = ELRITRA.RiggingArrayModel.CGx(ArrayMdl, Data);
			_cgYaxis1 = ELRITRA.RiggingArrayModel.CGy(ArrayMdl, Data);
			CGXaxisBoxes = _cgXaxis1 / ELRITRA.RiggingArrayModel.ArrayWt(ArrayMdl, Data);
			// FrameWeight is summed from two lookups: the top frame for box zero's type and the
			// bottom frame for the last box's type.
			FrameWeight = 0f;
			FrameWeight = GetFrameWeight(RiggingTop, ArrayMdl.BoxZero.Type);
			FrameWeight += GetFrameWeight(RiggingBot, ArrayMdl.LastBox.Type);
			// A ground stack counts only the bottom frame; the top frame weight summed just above
			// is dropped.
			if (ClusterType == ClusterType.GroundStack)
			{
				FrameWeight = GetFrameWeight(RiggingBot, ArrayMdl.LastBox.Type);
				TotalFrameWeight = FrameWeight;
			}
			else
			{
				TotalFrameWeight = FrameWeight;
			}
			// With a Jibbox as box zero the frames add no weight; ground stacks are then reset to
			// the boxes alone.
			TotalClusterWeight = ((ArrayMdl.BoxZero.Type == BoxTypes.Jibbox) ? ELRITRA.RiggingArrayModel.ArrayWt(ArrayMdl, Data) : (ELRITRA.RiggingArrayModel.ArrayWt(ArrayMdl, Data) + TotalFrameWeight));
			if (ClusterType == ClusterType.GroundStack)
			{
				TotalClusterWeight = ELRITRA.RiggingArrayModel.ArrayWt(ArrayMdl, Data);
			}
			// Top offsets are set only when some top rigging is chosen. _apa1Cos and _apa1Sin are
			// read throughout the method but never set here, so they must already hold box zero's
			// pointing angle when the method is called.
			if (RiggingTop > Rigging.NoRigging)
			{
				// Reversed offsets apply only when Reversing is ReverseTopFrame and bRevTopFrNo is
				// false.
				if (Reversing == ReverseMode.ReverseTopFrame && !bRevTopFrNo)
				{
					if (RiggingTop == Rigging.ArrayFrame)
					{
						// A reversed AF or SF frame shifts the attachment by its reversed offset
						// along the frame direction. This is the (x, 0) case of the general
						// rotation used below, giving X = x·cos and Y = −x·sin.
						topOffsetX = RevAFFrameOffset * _apa1Cos;
						topOffsetY = -RevAFFrameOffset * _apa1Sin;
					}
					else if (RiggingTop == Rigging.SubFrame)
					{
						topOffsetX = RevSFFrameOffset * _apa1Cos;
						topOffsetY = -RevSFFrameOffset * _apa1Sin;
					}
				}
				else if (RiggingTop == Rigging.V28MultiFrame)
				{
					// The V28 multi frame attaches at the origin here. Its corner 1 is moved to
					// the single suspension point further down.
					topOffsetX = 0f;
					topOffsetY = 0f;
				}
				else
				{
					// All other top rigging starts from box zero's AF offset. The product branches
					// that follow (A8, A12, multi frame, Series15) then overwrite topOffsetX and
					// topOffsetY with their own attachment points, while ArrayFrame and SubFrame
					// keep this value.
					topOffsetX = ELRITRA.RiggingSpeakerModel.AFFrameOffset(ArrayMdl.BoxZero, Data) * _apa1Cos;
					topOffsetY = -ELRITRA.RiggingSpeakerModel.AFFrameOffset(ArrayMdl.BoxZero, Data) * _apa1Sin;
				}
			}
			// extBarX stays 0 except in the A12 branches that set it.
			float extBarX = 0f;
			if (RiggingTop == Rigging.ArrayFrame)
			{
				// The height and depth chosen here size the generic outline built after this chain
				// of branches. The AF height comes from box zero's type alone, the depth from its
				// type and Data.
				TopFrameHeight = ELRITRA.RiggingSpeakerModel.AFFrameHeight(ArrayMdl.BoxZero);
				TopFrameDepth = ELRITRA.RiggingSpeakerModel.AFFrameDepth(ArrayMdl.BoxZero, Data);
			}
			else if (RiggingTop == Rigging.SubFrame)
			{
				TopFrameHeight = ELRITRA.RiggingSpeakerModel.SFFrameHeight(ArrayMdl.BoxZero, Data);
				TopFrameDepth = ELRITRA.RiggingSpeakerModel.SFFrameDepth(ArrayMdl.BoxZero, Data);
			}
			else if (RiggingTop == Rigging.A8ExtBarFr || RiggingTop == Rigging.A8ExtBarSide)
			{
				// ExtBarPos is 1-based: position 1 uses the base offset and each further position
				// adds one EXT_BAR_SHIFT, so position 3 is 2 × shift away. Location 1 measures
				// from the front offset in the opposite direction.
				float shift = ELRITRA.Data.getValueForDimension(BoxTypes.Box906LA, BoxDimension_.EXT_BAR_SHIFT);
				float frameX = (ExtBarPos - 1) * shift + ELRITRA.Data.getValueForDimension(BoxTypes.Box906LA, BoxDimension_.X_OFFSET);
				if (ExtBarLocation == 1)
				{
					frameX = ELRITRA.Data.getValueForDimension(BoxTypes.Box906LA, BoxDimension_.FRONT_X_OFFSET) - (ExtBarPos - 1) * shift;
				}
				float frameY = ELRITRA.Data.getValueForDimension(BoxTypes.Box906LA, BoxDimension_.FRONT_OFFSET);
				// The side bar, or a suspension point plus rear bar, lowers the frame Y by
				// A8_ExtBarYoffs.
				if (RiggingTop == Rigging.A8ExtBarSide || SuspensionPoint == SuspensionPointType.SPandRB)
				{
					frameY -= Data.A8_ExtBarYoffs;
				}
				// Local frame coordinates (x, y) are rotated into array coordinates as (x·cos +
				// y·sin, −x·sin + y·cos) using box zero's pointing angle; the same rotation is
				// used throughout. At 90° (0.1, 0.02) becomes (0.02, −0.1).
				topOffsetX = frameX * _apa1Cos + frameY * _apa1Sin;
				topOffsetY = -frameX * _apa1Sin + frameY * _apa1Cos;
				// The A8 bar frame takes its outline size from the Box906LA dimension table
				// whatever type box zero has.
				TopFrameHeight = ELRITRA.Data.getValueForDimension(BoxTypes.Box906LA, BoxDimension_.AF_FRAME_HEIGHT);
				TopFrameDepth = ELRITRA.Data.getValueForDimension(BoxTypes.Box906LA, BoxDimension_.AF_FRAME_DEPTH);
			}
			else if (RiggingTop == Rigging.A8MultiFrame)
			{
				float frameX = 0f;
				// bRevTopFrNo false selects the X0rev origin and true selects X0. The same
				// inversion appears in the multi-frame CG and hole layouts below, so the three
				// must change together.
				frameX = ((!bRevTopFrNo) ? Data.FrameA8MF_X0rev : Data.FrameA8MF_X0);
				float frameY = Data.FrameA8MF_Y0;
				topOffsetX = frameX * _apa1Cos + frameY * _apa1Sin;
				topOffsetY = -frameX * _apa1Sin + frameY * _apa1Cos;
				TopFrameHeight = Data.FrameA8MFheight;
				TopFrameDepth = Data.FrameA8MFlength;
			}
			else if (RiggingTop == Rigging.A6MultiFrame)
			{
				float frameX = 0f;
				frameX = ((!bRevTopFrNo) ? Data.FrameA6MF_X0rev : Data.FrameA6MF_X0);
				float frameY = Data.FrameA6MF_Y0;
				topOffsetX = frameX * _apa1Cos + frameY * _apa1Sin;
				topOffsetY = -frameX * _apa1Sin + frameY * _apa1Cos;
				TopFrameHeight = Data.FrameA6MFheight;
				TopFrameDepth = Data.FrameA6MFlength;
			}
			else if (RiggingTop == Rigging.A12ExtBarFr || RiggingTop == Rigging.A12ExtBarSide || (RiggingTop == Rigging.A12ExtBarATsingle && FrameOrientation == FrameOrientationType.Forward))
			{
				float shift = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.EXT_BAR_SHIFT);
				// extBarX is kept outside this block because the A12 outline corners below are
				// laid out relative to it.
				extBarX = (ExtBarPos - 1) * shift - ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.X_OFFSET);
				if (RiggingTop == Rigging.A12ExtBarFr || (RiggingTop == Rigging.A12ExtBarATsingle && ExtBarLocation == 1))
				{
					extBarX = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.FRONT_X_OFFSET) - (ExtBarPos - 1) * shift;
				}
				float frameY = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.FRONT_OFFSET);
				// As in the A8 branch, the AT-single bar, or a suspension point plus rear bar,
				// lowers frameY by the A12 bar Y offset.
				if (RiggingTop == Rigging.A12ExtBarATsingle || SuspensionPoint == SuspensionPointType.SPandRB)
				{
					frameY -= Data.A12_ExtBarYoffs;
				}
				topOffsetX = extBarX * _apa1Cos + frameY * _apa1Sin;
				topOffsetY = -extBarX * _apa1Sin + frameY * _apa1Cos;
				TopFrameHeight = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.AF_FRAME_HEIGHT);
				TopFrameDepth = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.AF_FRAME_DEPTH);
			}
			else if (RiggingTop == Rigging.A12AxialATsingle || RiggingTop == Rigging.A12ExtBarATsingle)
			{
				// Reached by A12AxialATsingle, and by A12ExtBarATsingle only when FrameOrientation
				// is not Forward, because the forward case is caught by the branch above.
				float reverseX = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.FRONT_X_REVERSE);
				float reverseY = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.FRONT_Y_REVERSE);
				// The reverse point is first rotated by the A12 angle (CosA12/SinA12). It is then
				// moved back along that tilted direction, one EXT_BAR_SHIFT per bar position.
				float rotatedX = reverseX * CosA12 - reverseY * SinA12;
				float rotatedY = reverseX * SinA12 + reverseY * CosA12;
				float shift = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.EXT_BAR_SHIFT);
				extBarX = rotatedX - (ExtBarPos - 1) * shift * CosA12;
				float frameY = rotatedY - (ExtBarPos - 1) * shift * SinA12;
				if (RiggingTop == Rigging.A12ExtBarATsingle || SuspensionPoint == SuspensionPointType.SPandRB)
				{
					frameY -= Data.A12_ExtBarYoffs;
				}
				topOffsetX = extBarX * _apa1Cos + frameY * _apa1Sin;
				topOffsetY = -extBarX * _apa1Sin + frameY * _apa1Cos;
				TopFrameHeight = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.AF_FRAME_HEIGHT);
				TopFrameDepth = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.AF_FRAME_DEPTH);
			}
			else if (RiggingTop == Rigging.Series15ExtBarArrayFr)
			{
				// Unlike the A8 branch, location 1 adds the shift to FRONT_X_OFFSET instead of
				// subtracting it. Bar positions therefore move the attachment the same way at both
				// locations.
				float shift = ELRITRA.Data.getValueForDimension(BoxTypes.BoxSRX906LA, BoxDimension_.EXT_BAR_SHIFT);
				float frameX = (ExtBarPos - 1) * shift + ELRITRA.Data.getValueForDimension(BoxTypes.BoxSRX906LA, BoxDimension_.X_OFFSET);
				if (ExtBarLocation == 1)
				{
					frameX = (ExtBarPos - 1) * shift + ELRITRA.Data.getValueForDimension(BoxTypes.BoxSRX906LA, BoxDimension_.FRONT_X_OFFSET);
				}
				float frameY = ELRITRA.Data.getValueForDimension(BoxTypes.BoxSRX906LA, BoxDimension_.FRONT_OFFSET);
				topOffsetX = frameX * _apa1Cos + frameY * _apa1Sin;
				topOffsetY = -frameX * _apa1Sin + frameY * _apa1Cos;
				// The Series15 outline size comes from Data's 906LA frame constants, not from the
				// dimension table used for the offsets above.
				TopFrameHeight = Data.Frame_906LA_AF_height;
				TopFrameDepth = Data.Frame_906LA_AF_length;
			}
			else if (RiggingTop == Rigging.Series15ExtBarArraySide)
			{
				float shift = ELRITRA.Data.getValueForDimension(BoxTypes.BoxSRX910LA, BoxDimension_.EXT_BAR_SHIFT);
				float frameX = (ExtBarPos - 1) * shift + ELRITRA.Data.getValueForDimension(BoxTypes.BoxSRX910LA, BoxDimension_.X_OFFSET);
				if (ExtBarLocation == 1)
				{
					frameX = (ExtBarPos - 1) * shift + ELRITRA.Data.getValueForDimension(BoxTypes.BoxSRX910LA, BoxDimension_.FRONT_X_OFFSET);
				}
				float frameY = ELRITRA.Data.getValueForDimension(BoxTypes.BoxSRX910LA, BoxDimension_.FRONT_OFFSET);
				topOffsetX = frameX * _apa1Cos + frameY * _apa1Sin;
				topOffsetY = -frameX * _apa1Sin + frameY * _apa1Cos;
				TopFrameHeight = Data.Frame_910LA_AF_height;
				TopFrameDepth = Data.Frame_910LA_AF_length;
			}
			else
			{
				// Any other top rigging, including the V-series frames, gets a zero-size generic
				// outline. Their corners 1 and 2 are taken from THX/THY further down.
				TopFrameHeight = 0f;
				TopFrameDepth = 0f;
			}
			// Generic outline: corners 1 and 3 at the attachment point, 2 one frame height above
			// it, 4 one frame depth back, and 5 above 4.
			TopFrameX1 = topOffsetX;
			TopFrameY1 = topOffsetY;
			TopFrameX2 = TopFrameX1 + TopFrameHeight * _apa1Sin;
			TopFrameX3 = TopFrameX1;
			TopFrameY3 = TopFrameY1;
			TopFrameX4 = TopFrameX1 - TopFrameDepth * _apa1Cos;
			TopFrameX5 = TopFrameX4 + TopFrameHeight * _apa1Sin;
			if (ClusterType == ClusterType.GroundStack)
			{
				// Ground stacks place these corners at Y 20, the same value used below for hole
				// and rig-point positions that are not in use.
				TopFrameY2 = 20f;
				TopFrameY4 = 20f;
				TopFrameY5 = 20f;
			}
			else
			{
				// Flown corners rotate with box zero's angle. At angle 0 corner 2 is straight
				// above corner 1, corner 4 is straight back along negative X at the same height,
				// and corner 5 is above corner 4.
				TopFrameY2 = TopFrameY1 + TopFrameHeight * _apa1Cos;
				TopFrameY4 = TopFrameY1 + TopFrameDepth * _apa1Sin;
				TopFrameY5 = TopFrameY4 + TopFrameHeight * _apa1Cos;
			}
			// The generic corner 2 is kept before the product-specific layouts overwrite it, so
			// the bounds below still include it.
			float initialTopFrameX2 = TopFrameX2;
			float initialTopFrameY2 = TopFrameY2;
			if (RiggingTop == Rigging.A12ExtBarFr || RiggingTop == Rigging.A12ExtBarSide || (RiggingTop == Rigging.A12ExtBarATsingle && FrameOrientation == FrameOrientationType.Forward))
			{
				// The A12 bar outline steps down through fixed height and depth offsets relative
				// to extBarX. Each corner depends on the value left by the previous step, so the
				// order of these lines matters.
				float heightOffset = 0.095f;
				TopFrameX2 = TopFrameX1 + heightOffset * _apa1Sin;
				TopFrameY2 = TopFrameY1 + heightOffset * _apa1Cos;
				// From here the A12 offsets are measured from the frame origin, not from corner 1.
				// Corners 3 to 5 are plain rotations of (depthOffset, heightOffset), while corner
				// 2 above was added to TopFrameX1. Example: with extBarX 0 the corner-3 depth is
				// −0.481.
				heightOffset = 0.226f;
				if ((RiggingTop == Rigging.A12ExtBarATsingle && FrameOrientation == FrameOrientationType.Forward) || SuspensionPoint == SuspensionPointType.SPandRB)
				{
					heightOffset -= Data.A12_ExtBarYoffs;
				}
				float depthOffset = extBarX - 0.481f;
				if (RiggingTop == Rigging.A12ExtBarFr || (RiggingTop == Rigging.A12ExtBarATsingle && ExtBarLocation == 1))
				{
					depthOffset = extBarX - 0.532f;
				}
				TopFrameX3 = depthOffset * _apa1Cos + heightOffset * _apa1Sin;
				TopFrameY3 = -depthOffset * _apa1Sin + heightOffset * _apa1Cos;
				// Corner 4 is 0.043 lower than corner 3 and sits at extBarX − 1.013. Corner 5
				// keeps that depth and drops a further 0.095.
				heightOffset -= 0.043f;
				depthOffset = extBarX - 1.013f;
				TopFrameX4 = depthOffset * _apa1Cos + heightOffset * _apa1Sin;
				TopFrameY4 = -depthOffset * _apa1Sin + heightOffset * _apa1Cos;
				heightOffset -= 0.095f;
				TopFrameX5 = depthOffset * _apa1Cos + heightOffset * _apa1Sin;
				TopFrameY5 = -depthOffset * _apa1Sin + heightOffset * _apa1Cos;
			}
			else if (RiggingTop == Rigging.A12AxialATsingle || RiggingTop == Rigging.A12ExtBarATsingle)
			{
				// The AT-single frame is tilted by box zero's angle minus A12_Angle, not by _apa1,
				// so its outline and holes rotate differently from the other A12 frames.
				float sin = (float)Math.Sin((double)(ArrayMdl.BoxZero.ActualPointingAngle - Data.A12_Angle));
				float cos = (float)Math.Cos((double)(ArrayMdl.BoxZero.ActualPointingAngle - Data.A12_Angle));
				float heightOffset = 0.095f;
				TopFrameX2 = TopFrameX1 + heightOffset * sin;
				TopFrameY2 = TopFrameY1 + heightOffset * cos;
				// Corner 5 is 1.013 back from corner 1 along the tilted frame and corner 4 is
				// 0.095 above it. Corner 3 is 0.532 back and 0.138 up. All use the AT-single sin
				// and cos, not _apa1.
				float depthOffset = 1.013f;
				TopFrameX5 = TopFrameX1 - depthOffset * cos;
				TopFrameY5 = TopFrameY1 + depthOffset * sin;
				TopFrameX4 = TopFrameX5 + heightOffset * sin;
				TopFrameY4 = TopFrameY5 + heightOffset * cos;
				heightOffset = 0.138f;
				depthOffset = 0.532f;
				TopFrameX3 = TopFrameX1 - depthOffset * cos + heightOffset * sin;
				TopFrameY3 = TopFrameY1 + depthOffset * sin + heightOffset * cos;
			}
			else if (RiggingTop == Rigging.A8ExtBarFr || RiggingTop == Rigging.A8ExtBarSide)
			{
				// Same layout as the AT-single outline but rotated by _apa1 with a 0.734 depth.
				// Corner 3's height becomes 0.095 + 0.046 = 0.141, and it sits 0.319 back, or
				// 0.415 at location 1.
				float heightOffset = 0.095f;
				TopFrameX2 = TopFrameX1 + heightOffset * _apa1Sin;
				TopFrameY2 = TopFrameY1 + heightOffset * _apa1Cos;
				float depthOffset = 0.734f;
				TopFrameX5 = TopFrameX1 - depthOffset * _apa1Cos;
				TopFrameY5 = TopFrameY1 + depthOffset * _apa1Sin;
				TopFrameX4 = TopFrameX5 + heightOffset * _apa1Sin;
				TopFrameY4 = TopFrameY5 + heightOffset * _apa1Cos;
				heightOffset += 0.046f;
				depthOffset = 0.319f;
				if (ExtBarLocation == 1)
				{
					depthOffset = 0.415f;
				}
				TopFrameX3 = TopFrameX1 - depthOffset * _apa1Cos + heightOffset * _apa1Sin;
				TopFrameY3 = TopFrameY1 + depthOffset * _apa1Sin + heightOffset * _apa1Cos;
			}
			else if (RiggingTop == Rigging.A8MultiFrame || RiggingTop == Rigging.A6MultiFrame)
			{
				// For flown arrays these lines give the same corners as the generic layout. For
				// ground stacks they also replace the Y 20 placeholders, so multi-frame outlines
				// keep their real Y values on the ground.
				TopFrameX2 = TopFrameX1 + TopFrameHeight * _apa1Sin;
				TopFrameY2 = TopFrameY1 + TopFrameHeight * _apa1Cos;
				TopFrameX4 = TopFrameX1 - TopFrameDepth * _apa1Cos;
				TopFrameY4 = TopFrameY1 + TopFrameDepth * _apa1Sin;
				TopFrameX5 = TopFrameX4 + TopFrameHeight * _apa1Sin;
				TopFrameY5 = TopFrameY4 + TopFrameHeight * _apa1Cos;
			}
			else if (RiggingTop == Rigging.Series15ExtBarArrayFr || RiggingTop == Rigging.Series15ExtBarArraySide)
			{
				// Here corner 3 is placed above corner 4 instead of on corner 1, and corner 5
				// keeps its generic value. For flown arrays corners 3 and 5 therefore coincide.
				TopFrameX2 = TopFrameX1 + TopFrameHeight * _apa1Sin;
				TopFrameY2 = TopFrameY1 + TopFrameHeight * _apa1Cos;
				TopFrameX4 = TopFrameX1 - TopFrameDepth * _apa1Cos;
				TopFrameY4 = TopFrameY1 + TopFrameDepth * _apa1Sin;
				TopFrameX3 = TopFrameX4 + TopFrameHeight * _apa1Sin;
				TopFrameY3 = TopFrameY4 + TopFrameHeight * _apa1Cos;
			}
			// Single-bar and V28 tops anchor corner 1 at the single suspension point and _yb3[0],
			// with corner 2 0.185 above. SinglePointaxisX1 is only written near the end of this
			// method, so the value read here is the one it held on entry.
			if (RiggingTop == Rigging.SingleAngledTS || RiggingTop == Rigging.SeriesAFlat || RiggingTop == Rigging.SingleAngledTF || RiggingTop == Rigging.V28MultiFrame)
			{
				TopFrameX1 = SinglePointaxisX1;
				TopFrameY1 = _yb3[0];
				TopFrameY2 = TopFrameY1 + 0.185f;
			}
			if (RiggingTop == Rigging.V20AFT)
			{
				// V-series frames take corners 1 and 2 from two holes, each passed through box
				// zero's rotation: hole 0 and the last frame hole (10 for V20AFT, 13 with a V20
				// bar, 8 for V25AFT, 10 or 12 for V25 bars). THX/THY are rebuilt later in this
				// method, so these read the values held on entry.
				TopFrameX1 = THX[0] * _apa1Cos + THY[0] * _apa1Sin;
				TopFrameY1 = -THX[0] * _apa1Sin + THY[0] * _apa1Cos;
				TopFrameX2 = THX[10] * _apa1Cos + THY[10] * _apa1Sin;
				TopFrameY2 = -THX[10] * _apa1Sin + THY[10] * _apa1Cos;
			}
			else if (RiggingTop == Rigging.V20ExtBarRR || RiggingTop == Rigging.V20AFTRRxl || RiggingTop == Rigging.V20ExtBarFr || RiggingTop == Rigging.V20ExtBarSide)
			{
				TopFrameX1 = THX[0] * _apa1Cos + THY[0] * _apa1Sin;
				TopFrameY1 = -THX[0] * _apa1Sin + THY[0] * _apa1Cos;
				TopFrameX2 = THX[13] * _apa1Cos + THY[13] * _apa1Sin;
				TopFrameY2 = -THX[13] * _apa1Sin + THY[13] * _apa1Cos;
			}
			else if (RiggingTop == Rigging.V25AFT)
			{
				TopFrameX1 = THX[0] * _apa1Cos + THY[0] * _apa1Sin;
				TopFrameY1 = -THX[0] * _apa1Sin + THY[0] * _apa1Cos;
				TopFrameX2 = THX[8] * _apa1Cos + THY[8] * _apa1Sin;
				TopFrameY2 = -THX[8] * _apa1Sin + THY[8] * _apa1Cos;
			}
			else if (RiggingTop == Rigging.V25ExtBarRR || RiggingTop == Rigging.V25ScoopRR || RiggingTop == Rigging.V25ExtBarFr || RiggingTop == Rigging.V25ExtBarSide)
			{
				TopFrameX1 = THX[0] * _apa1Cos + THY[0] * _apa1Sin;
				TopFrameY1 = -THX[0] * _apa1Sin + THY[0] * _apa1Cos;
				TopFrameX2 = THX[10] * _apa1Cos + THY[10] * _apa1Sin;
				TopFrameY2 = -THX[10] * _apa1Sin + THY[10] * _apa1Cos;
			}
			else if (RiggingTop == Rigging.V25ScoopFR)
			{
				TopFrameX1 = THX[0] * _apa1Cos + THY[0] * _apa1Sin;
				TopFrameY1 = -THX[0] * _apa1Sin + THY[0] * _apa1Cos;
				TopFrameX2 = THX[12] * _apa1Cos + THY[12] * _apa1Sin;
				TopFrameY2 = -THX[12] * _apa1Sin + THY[12] * _apa1Cos;
			}
			// Hole 1's height depends on box zero's family: the A12 types use Hole1HeightA12, and
			// Box906LA then takes Hole1HeightA8.
			float hole1Height = LACUtilities.Helper.IsOneOf(ArrayMdl.BoxZero.Type, BoxTypes.Box906LA, BoxTypes.Box906, BoxTypes.BoxSRX906) ? Data.Hole1HeightA12 : Data.Hole1Height;
			if (ArrayMdl.BoxZero.Type == BoxTypes.Box906LA)
			{
				hole1Height = Data.Hole1HeightA8;
			}
			// holeBase is hole 1 raised by hole1Height perpendicular to the frame; the generic
			// holes and the AF/SF frame CGs are measured from it.
			float holeBaseX = TopFrameX1 + hole1Height * _apa1Sin;
			float holeBaseY = TopFrameY1 + hole1Height * _apa1Cos;
			float[] topFrameXs = new float[6] { TopFrameX1, TopFrameX2, TopFrameX3, TopFrameX4, TopFrameX5, initialTopFrameX2 };
			if (RiggingTop == Rigging.V25ExtBarFr || RiggingTop == Rigging.V25ExtBarSide)
			{
				TopFrameXMAX = 1.5f;
				if (!UnitsFeet)
				{
					TopFrameXMAX /= 3.281f;
				}
			}
			float[] topFrameYs = new float[6] { TopFrameY1, TopFrameY2, TopFrameY3, TopFrameY4, TopFrameY5, initialTopFrameY2 };
			// The bounds cover all five corners plus the generic corner 2 kept above.
			TopFrameXMAX = topFrameXs.Max();
			TopFrameYMAX = topFrameYs.Max();
			TopFrameXMIN = topFrameXs.Min();
			TopFrameYMIN = topFrameYs.Min();
			// frameCGDepth and frameCGHeight stay 0 unless one of the frame branches below sets
			// them. The TopFrameCGX step for tops ordered at or after V25AFT reads them.
			float frameCGDepth = 0f;
			float frameCGHeight = 0f;
			// AFCGx and SFCGx are distances measured back along the frame from holeBase. Tops
			// without a frame clear AFCGx and leave SFCGx as it was.
			if (RiggingTop == Rigging.NoRigging || RiggingTop == Rigging.V28MultiFrame)
			{
				AFCGx = 0f;
			}
			else if (RiggingTop <= Rigging.V25AFT && bRevTopFrNo)
			{
				// The weight cancels, so the result is the CG distance itself; a zero weight gives
				// NaN. Reversed frames measure the CG from the hole end, others from the far end
				// (depth − CG).
				SFCGx = ELRITRA.RiggingSpeakerModel.SFFrameCG(ArrayMdl.BoxZero, Data) * ELRITRA.RiggingArrayModel.SmallFrameWeight(ArrayMdl, Data) / ELRITRA.RiggingArrayModel.SmallFrameWeight(ArrayMdl, Data);
				if (RiggingTop == Rigging.ArrayFrame)
				{
					AFCGx = ELRITRA.RiggingSpeakerModel.AFFrameCG(ArrayMdl.BoxZero, Data) * ELRITRA.RiggingArrayModel.ArrayFrameWeight(ArrayMdl, Data) / ELRITRA.RiggingArrayModel.ArrayFrameWeight(ArrayMdl, Data);
				}
			}
			else
			{
				SFCGx = (ELRITRA.RiggingSpeakerModel.SFFrameDepth(ArrayMdl.BoxZero, Data) - ELRITRA.RiggingSpeakerModel.SFFrameCG(ArrayMdl.BoxZero, Data)) * ELRITRA.RiggingArrayModel.SmallFrameWeight(ArrayMdl, Data) / ELRITRA.RiggingArrayModel.SmallFrameWeight(ArrayMdl, Data);
				if (RiggingTop == Rigging.ArrayFrame)
				{
					AFCGx = (ELRITRA.RiggingSpeakerModel.AFFrameDepth(ArrayMdl.BoxZero, Data) - ELRITRA.RiggingSpeakerModel.AFFrameCG(ArrayMdl.BoxZero, Data)) * ELRITRA.RiggingArrayModel.ArrayFrameWeight(ArrayMdl, Data) / ELRITRA.RiggingArrayModel.ArrayFrameWeight(ArrayMdl, Data);
				}
			}
			// The range tests on Rigging here and throughout depend on the declaration order of
			// the Rigging values. Adding or reordering members changes which frames each test
			// covers.
			if (RiggingTop >= Rigging.V25AFT && RiggingTop <= Rigging.V25ScoopFR)
			{
				if (ArrayMdl.BoxZero.Type == BoxTypes.V25 || ArrayMdl.BoxZero.Type == BoxTypes.V25CV || ArrayMdl.BoxZero.Type == BoxTypes.V25Sub || ArrayMdl.BoxZero.Type == BoxTypes.V25SubCardioid)
				{
					cgDepth = Data.V25_AF_T_CGDepth;
				}
				else
				{
					// Box types other than the four V25 variants on this frame use a CG depth
					// 0.083 shorter.
					cgDepth = Data.V25_AF_T_CGDepth - 0.083f;
				}
				// Each case sets the frame-plus-bar weight and its CG depth and height. The bar
				// cases also copy the mixed depth into cgDepth, which AFCGx reads after the
				// switch.
				switch (RiggingTop)
				{
				case Rigging.V25AFT:
					AF_T_FrameWeight = Data.V25_AF_T_FrameWeight;
					frameCGDepth = cgDepth;
					frameCGHeight = Data.V25_AF_T_CGHeight;
					break;
				case Rigging.V25ExtBarFr:
					AF_T_FrameWeight = Data.V25_AF_T_FrameWeight + Data.V25_AF_T_ExtBarWeight;
					// The combined CG is the weight-weighted mean of frame and bar: a 20 frame at
					// 0.3 and a 5 bar at 0.8 give (6 + 4) / 25 = 0.4. ExtBarPos − 1 indexes the
					// per-position table, so ExtBarPos must be between 1 and its length.
					frameCGDepth = (cgDepth * Data.V25_AF_T_FrameWeight + Data.V25_EXT_FR_CGDepth[ExtBarPos - 1] * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V25_AF_T_CGHeight * Data.V25_AF_T_FrameWeight + Data.V25_EXT_CGHeight * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
					break;
				// The rear bar mixes from the raw V25_AF_T_CGDepth rather than cgDepth, so the
				// 0.083 shortening used for other box types does not enter this case.
				case Rigging.V25ExtBarRR:
					AF_T_FrameWeight = Data.V25_AF_T_FrameWeight + Data.V25_AF_T_ExtBarWeight;
					frameCGDepth = (Data.V25_AF_T_CGDepth * Data.V25_AF_T_FrameWeight + Data.V25_EXT_RR_CGDepth[ExtBarPos - 1] * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V25_AF_T_CGHeight * Data.V25_AF_T_FrameWeight + Data.V25_EXT_CGHeight * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
					break;
				case Rigging.V25ExtBarSide:
					// Side and scoop variants carry two bars, so the bar weight and its moment are
					// doubled.
					AF_T_FrameWeight = Data.V25_AF_T_FrameWeight + 2f * Data.V25_AF_T_ExtBarWeight;
					frameCGDepth = (cgDepth * Data.V25_AF_T_FrameWeight + Data.V25_EXT_FR_CGDepth[ExtBarPos - 1] * 2f * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V25_AF_T_CGHeight * Data.V25_AF_T_FrameWeight + Data.V25_EXT_CGHeight * 2f * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
					break;
				case Rigging.V25ScoopRR:
					AF_T_FrameWeight = Data.V25_AF_T_FrameWeight + 2f * Data.V25_AF_T_ExtBarWeight;
					frameCGDepth = (cgDepth * Data.V25_AF_T_FrameWeight + Data.V25_EXT_RR_CGDepth[ExtBarPos - 1] * 2f * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V25_AF_T_CGHeight * Data.V25_AF_T_FrameWeight + Data.V25_EXT_CGHeight * 2f * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
					break;
				// ScoopFR counts two bars in the weight but keeps the frame's own CG depth and
				// height, without mixing the bars in.
				case Rigging.V25ScoopFR:
					AF_T_FrameWeight = Data.V25_AF_T_FrameWeight + 2f * Data.V25_AF_T_ExtBarWeight;
					frameCGDepth = cgDepth;
					frameCGHeight = Data.V25_AF_T_CGHeight;
					break;
				}
				// The weights cancel, so AFCGx equals the combined CG depth.
				AFCGx = cgDepth * AF_T_FrameWeight / AF_T_FrameWeight;
			}
			else if ((RiggingTop >= Rigging.V20AFT && RiggingTop <= Rigging.V20AFTRRxl) || RiggingTop == Rigging.V20Scoop)
			{
				// Same pattern as V25 with V20 data. V20Scoop takes the front-bar mix at location
				// 1 and the rear-bar mix at location 0. Any other location leaves AF_T_FrameWeight
				// and the CG values as they were.
				cgDepth = Data.V20_AF_T_CGDepth;
				if (RiggingTop == Rigging.V20AFT)
				{
					AF_T_FrameWeight = Data.V20_AF_T_FrameWeight;
					frameCGDepth = cgDepth;
					frameCGHeight = Data.V20_AF_T_CGHeight;
				}
				else if (RiggingTop == Rigging.V20ExtBarFr)
				{
					AF_T_FrameWeight = Data.V20_AF_T_FrameWeight + Data.V20_AF_T_ExtBarWeight;
					frameCGDepth = (cgDepth * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_FR_CGDepth[ExtBarPos - 1] * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V20_AF_T_CGHeight * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_CGHeight * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
				}
				else if (RiggingTop == Rigging.V20ExtBarRR)
				{
					AF_T_FrameWeight = Data.V20_AF_T_FrameWeight + Data.V20_AF_T_ExtBarWeight;
					frameCGDepth = (Data.V20_AF_T_CGDepth * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_RR_CGDepth[ExtBarPos - 1] * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V20_AF_T_CGHeight * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_CGHeight * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
				}
				else if (RiggingTop == Rigging.V20ExtBarSide || (RiggingTop == Rigging.V20Scoop && ExtBarLocation == 1))
				{
					AF_T_FrameWeight = Data.V20_AF_T_FrameWeight + 2f * Data.V20_AF_T_ExtBarWeight;
					frameCGDepth = (cgDepth * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_FR_CGDepth[ExtBarPos - 1] * 2f * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V20_AF_T_CGHeight * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_CGHeight * 2f * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
				}
				else if (RiggingTop == Rigging.V20AFTRRxl || (RiggingTop == Rigging.V20Scoop && ExtBarLocation == 0))
				{
					AF_T_FrameWeight = Data.V20_AF_T_FrameWeight + 2f * Data.V20_AF_T_ExtBarWeight;
					frameCGDepth = (cgDepth * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_RR_CGDepth[ExtBarPos - 1] * 2f * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V20_AF_T_CGHeight * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_CGHeight * 2f * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
				}
				AFCGx = cgDepth * AF_T_FrameWeight / AF_T_FrameWeight;
			}
			else if (RiggingTop >= Rigging.V20FTFR && RiggingTop <= Rigging.V20FTFSxl)
			{
				// The FT frames use their own weights and CG, but the bar CG depths and height
				// come from the V20 AF+T tables (V20_AF_T_EXT_FR/RR_CGDepth and
				// V20_AF_T_EXT_CGHeight).
				cgDepth = Data.V20_FT_CGDepth;
				switch (RiggingTop)
				{
				case Rigging.V20FTFR:
					AF_T_FrameWeight = Data.V20_FT_FrameWeight;
					frameCGDepth = cgDepth;
					frameCGHeight = Data.V20_FT_CGHeight;
					break;
				case Rigging.V20FTRR:
					AF_T_FrameWeight = Data.V20_FT_FrameWeight + Data.V20_FT_ExtBarWeight;
					frameCGDepth = (cgDepth * Data.V20_FT_FrameWeight + Data.V20_AF_T_EXT_FR_CGDepth[ExtBarPos - 1] * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V20_FT_CGHeight * Data.V20_FT_FrameWeight + Data.V20_AF_T_EXT_CGHeight * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
					break;
				case Rigging.V20FTFS:
					AF_T_FrameWeight = Data.V20_FT_FrameWeight + Data.V20_FT_ExtBarWeight;
					frameCGDepth = (Data.V20_FT_CGDepth * Data.V20_FT_FrameWeight + Data.V20_AF_T_EXT_RR_CGDepth[ExtBarPos - 1] * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V20_FT_CGHeight * Data.V20_FT_FrameWeight + Data.V20_AF_T_EXT_CGHeight * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
					break;
				case Rigging.V20FTRS:
					AF_T_FrameWeight = Data.V20_FT_FrameWeight + 2f * Data.V20_FT_ExtBarWeight;
					frameCGDepth = (cgDepth * Data.V20_FT_FrameWeight + Data.V20_AF_T_EXT_FR_CGDepth[ExtBarPos - 1] * 2f * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V20_FT_CGHeight * Data.V20_FT_FrameWeight + Data.V20_AF_T_EXT_CGHeight * 2f * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
					break;
				case Rigging.V20FTFSxl:
					AF_T_FrameWeight = Data.V20_FT_FrameWeight + 2f * Data.V20_FT_ExtBarWeight;
					frameCGDepth = (cgDepth * Data.V20_FT_FrameWeight + Data.V20_AF_T_EXT_RR_CGDepth[ExtBarPos - 1] * 2f * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					frameCGHeight = (Data.V20_FT_CGHeight * Data.V20_FT_FrameWeight + Data.V20_AF_T_EXT_CGHeight * 2f * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					cgDepth = frameCGDepth;
					break;
				}
				AFCGx = cgDepth * AF_T_FrameWeight / AF_T_FrameWeight;
			}
			else if (RiggingTop == Rigging.A8MultiFrame)
			{
				// The A8 multi frame weight is the frame plus its spreader. No bar is mixed into
				// the CG.
				AF_T_FrameWeight = Data.A8_MFWeight + Data.A8_MFSpreaderWeight;
				// The multi frames take the reversed CG when bRevTopFrNo is false, matching how
				// their holes are laid out below.
				frameCGDepth = ((!bRevTopFrNo) ? Data.A8_MFRevCGx : Data.A8_MFCGx);
				frameCGHeight = Data.A8_MFCGy;
				cgDepth = frameCGDepth;
			}
			else if (RiggingTop == Rigging.A6MultiFrame)
			{
				AF_T_FrameWeight = Data.A6_MFWeight + Data.A6_MFSpreaderWeight;
				frameCGDepth = ((!bRevTopFrNo) ? Data.A6_MFRevCGx : Data.A6_MFCGx);
				frameCGHeight = Data.A6_MFCGy;
				cgDepth = frameCGDepth;
			}
			else if (RiggingTop == Rigging.Series15ExtBarArrayFr)
			{
				AF_T_FrameWeight = Data.SRX906LA_AF_FrameWeight;
				// The Series15 frame CG moves 0.012 per bar position (0.015 for the 910LA):
				// ExtBarPos 4 is 0.036 less.
				frameCGDepth = ((!bRevTopFrNo) ? (Data.SRX906LA_AFRevCGx - (ExtBarPos - 1) * 0.012f) : (Data.SRX906LA_AFCGx - (ExtBarPos - 1) * 0.012f));
				frameCGHeight = Data.SRX906LA_AFCGy;
				cgDepth = frameCGDepth;
			}
			else if (RiggingTop == Rigging.Series15ExtBarArraySide)
			{
				AF_T_FrameWeight = Data.SRX910LA_AF_FrameWeight;
				frameCGDepth = ((!bRevTopFrNo) ? (Data.SRX910LA_AFRevCGx - (ExtBarPos - 1) * 0.015f) : (Data.SRX910LA_AFCGx - (ExtBarPos - 1) * 0.015f));
				frameCGHeight = Data.SRX910LA_AFCGy;
				cgDepth = frameCGDepth;
			}
			// Only some top-frame branches below also set a bottom CG; the bottom-rigging section
			// further down may overwrite it.
			BottomFrameCGX = (BottomFrameCGY = 0f);
			// Ground stacks and tops without rigging place the top frame CG at the origin; their
			// top frame weight is 0 below, so the point adds no moment.
			if (ClusterType == ClusterType.GroundStack)
			{
				TopFrameCGX = (TopFrameCGY = 0f);
			}
			else if (RiggingTop == Rigging.NoRigging)
			{
				TopFrameCGX = (TopFrameCGY = 0f);
			}
			else if (RiggingTop == Rigging.SubFrame)
			{
				// The SF CG sits SFCGx back along the frame from holeBase. At angle 0 it lies
				// SFCGx behind holeBase at the same height, since X uses −cos and Y uses +sin.
				TopFrameCGX = holeBaseX - SFCGx * _apa1Cos;
				TopFrameCGY = holeBaseY + SFCGx * _apa1Sin;
			}
			else if (RiggingTop == Rigging.ArrayFrame)
			{
				TopFrameCGX = holeBaseX - AFCGx * _apa1Cos;
				TopFrameCGY = holeBaseY + AFCGx * _apa1Sin;
			}
			else if (RiggingTop == Rigging.SingleAngledTF || RiggingTop == Rigging.SingleAngledTS)
			{
				// Single-angled tops also set the bottom bar CG from the last box's _xb4/_yb4
				// here.
				TopFrameCGX = _xb3[0] + Data.SB_X1_TOP;
				TopFrameCGY = _yb3[0] + 0.057f;
				// lastIndex is always valid here, because an empty array returns at the start of
				// the method.
				int lastIndex = ArrayMdl.NumBoxes - 1;
				BottomFrameCGX = _xb4[lastIndex] - Data.SB_X1_BOTTOM;
				BottomFrameCGY = _yb4[lastIndex] + 0.057f;
				// A 906LAxl first box with no bottom rigging or a TS bottom puts its bar at a
				// fixed offset along box zero's angle instead of at _xb3.
				if (ArrayMdl.FirstBox.Type == BoxTypes.Box906LAxl && (RiggingBot == Rigging.NoRigging || RiggingBot == Rigging.SingleAngledTS))
				{
					float barOffset = -0.3673f;
					TopFrameCGX = barOffset * _apa1Cos + 0.00635f;
					TopFrameCGY = -barOffset * _apa1Sin + 0.057f;
				}
			}
			else if (RiggingTop == Rigging.MultipleAngledTStack)
			{
				// The stack top uses a fixed top CG and takes its bottom bar CG from
				// _xb3[0]/_yb3[0], the point the single-angled top uses for its top bar.
				TopFrameCGX = 0.0234f;
				TopFrameCGY = 0.057f;
				BottomFrameCGX = _xb3[0] - Data.SB_X1_BOTTOM;
				BottomFrameCGY = _yb3[0] + 0.057f;
			}
			else if (RiggingTop == Rigging.V28MultiFrame)
			{
				// The V28 frame CG is halfway to _xb3[0]/_yb3[0], then raised by V28_SB_Y1.
				TopFrameCGX = _xb3[0] / 2f;
				TopFrameCGY = _yb3[0] / 2f + Data.V28_SB_Y1;
			}
			else if (RiggingTop == Rigging.SeriesAFlat)
			{
				// Same scheme as the single-angled tops, with 0.044 height offsets and a fixed
				// 0.028 inset for the bottom bar. A B15_SubBase first box moves the top bar as the
				// 906LAxl does.
				TopFrameCGX = _xb3[0] + Data.SB_X1_TOP;
				TopFrameCGY = _yb3[0] + 0.044f;
				int lastIndex = ArrayMdl.NumBoxes - 1;
				BottomFrameCGX = _xb4[lastIndex] - 0.028f;
				BottomFrameCGY = _yb4[lastIndex] + 0.044f;
				if (ArrayMdl.FirstBox.Type == BoxTypes.B15_SubBase)
				{
					float barOffset = -0.2848f;
					TopFrameCGX = barOffset * _apa1Cos + Data.SB_X1_TOP;
					TopFrameCGY = -barOffset * _apa1Sin + 0.044f;
				}
			}
			else if (RiggingTop == Rigging.SeriesA8Stack)
			{
				TopFrameCGX = Data.SB_A6_X1_TOP;
				TopFrameCGY = 0.044f;
				BottomFrameCGX = _xb3[0] - Data.SB_A6_X1_BOTTOM;
				BottomFrameCGY = _yb3[0] + 0.044f;
			}
			else if (RiggingTop >= Rigging.V25AFT)
			{
				// The CG lies frameCGDepth back and frameCGHeight up in frame coordinates, then
				// the vector is rotated by box zero's angle. At angle 0, depth 0.3 and height 0.1
				// give (−0.3, 0.1).
				float depthX = -frameCGDepth;
				float heightY = frameCGHeight;
				TopFrameCGX = depthX * _apa1Cos + heightY * _apa1Sin;
				TopFrameCGY = -depthX * _apa1Sin + heightY * _apa1Cos;
			}
			else
			{
				TopFrameCGX = (TopFrameCGY = 0f);
			}
			// topFrameWeight is looked up by FirstBox's type, while FrameWeight above used
			// BoxZero's. It is 0 for ground stacks, so every top-frame moment below multiplied by
			// it drops out.
			float topFrameWeight;
			if (ClusterType == ClusterType.GroundStack)
			{
				topFrameWeight = 0f;
			}
			else
			{
				topFrameWeight = GetFrameWeight(RiggingTop, ArrayMdl.FirstBox.Type);
			}
			// The bottom frame is rotated by the last box's angle, and its height runs downward,
			// so the signs mirror the top frame.
			ApaCos = (float)Math.Cos((double)ArrayMdl.LastBox.ActualPointingAngle);
			ApaSin = (float)Math.Sin((double)ArrayMdl.LastBox.ActualPointingAngle);
			if (RiggingBot > Rigging.NoRigging)
			{
				// The bottom attachment is the last box's bottom corner moved by that box's AF
				// offset along its frame, mirroring the top offset.
				bottomOffsetX = ArrayMdl.LastBox.XBotOfBox + ELRITRA.RiggingSpeakerModel.AFFrameOffset(ArrayMdl.LastBox, Data) * ApaCos;
				bottomOffsetY = ArrayMdl.LastBox.YBotOfBox - ELRITRA.RiggingSpeakerModel.AFFrameOffset(ArrayMdl.LastBox, Data) * ApaSin;
			}
			// From here on AF_T_FrameWeight holds the bottom frame weight, and it is the divisor
			// of the bottom ext-bar CG mixes further down. Every top-frame use of it must come
			// before this assignment. The box type passed is always V25, whatever the last box is.
			AF_T_FrameWeight = GetFrameWeight(RiggingBot, BoxTypes.V25);
			if (RiggingBot == Rigging.SubFrame)
			{
				BottomFrameHeight = ELRITRA.RiggingSpeakerModel.SFFrameHeight(ArrayMdl.LastBox, Data);
				BottomFrameDepth = ELRITRA.RiggingSpeakerModel.SFFrameDepth(ArrayMdl.LastBox, Data);
			}
			else if (RiggingBot == Rigging.ArrayFrame)
			{
				BottomFrameHeight = ELRITRA.RiggingSpeakerModel.AFFrameHeight(ArrayMdl.LastBox);
				BottomFrameDepth = ELRITRA.RiggingSpeakerModel.AFFrameDepth(ArrayMdl.LastBox, Data);
			}
			else
			{
				BottomFrameHeight = 0f;
				BottomFrameDepth = 0f;
			}
			BottomFrameX1 = bottomOffsetX;
			BottomFrameY1 = bottomOffsetY;
			// Corner 2 is one frame height below corner 1 and corner 4 one depth back. Corners 3
			// and 6 coincide with corner 1, giving six entries for the bounds as on the top.
			BottomFrameX2 = BottomFrameX1 - BottomFrameHeight * ApaSin;
			BottomFrameY2 = BottomFrameY1 - BottomFrameHeight * ApaCos;
			BottomFrameX3 = BottomFrameX1;
			BottomFrameY3 = BottomFrameY1;
			BottomFrameX4 = BottomFrameX1 - BottomFrameDepth * ApaCos;
			BottomFrameY4 = BottomFrameY1 + BottomFrameDepth * ApaSin;
			BottomFrameX5 = BottomFrameX4 - BottomFrameHeight * ApaSin;
			BottomFrameY5 = BottomFrameY4 - BottomFrameHeight * ApaCos;
			BottomFrameX6 = BottomFrameX1;
			BottomFrameY6 = BottomFrameY1;
			float[] bottomFrameXs = new float[6] { BottomFrameX1, BottomFrameX2, BottomFrameX3, BottomFrameX4, BottomFrameX5, BottomFrameX6 };
			float[] bottomFrameYs = new float[6] { BottomFrameY1, BottomFrameY2, BottomFrameY3, BottomFrameY4, BottomFrameY5, BottomFrameY6 };
			BottomFrameXMAX = bottomFrameXs.Max();
			BottomFrameYMAX = bottomFrameYs.Max();
			BottomFrameXMIN = bottomFrameXs.Min();
			BottomFrameYMIN = bottomFrameYs.Min();
			// groundX and groundY stay 0 for flown arrays. The ground-stack branch sets them, and
			// the ground AF and SF bottom CGs are measured from them further down.
			float groundX = 0f;
			float groundY = 0f;
			if (ClusterType == ClusterType.GroundStack)
			{
				// B18 S Left and Round stacks stand at the origin; others stand at the last box's
				// bottom plus the frame offset.
				if (ArrayMdl.LastBox.Type == BoxTypes.B18_S_Left || ArrayMdl.LastBox.Type == BoxTypes.B18_S_Round)
				{
					groundX = 0f;
					groundY = 0f;
				}
				else
				{
					groundX = ArrayMdl.LastBox.XBotOfBox + ELRITRA.RiggingSpeakerModel.AFFrameOffset(ArrayMdl.LastBox, Data);
					groundY = ArrayMdl.LastBox.YBotOfBox - 0.030478515f;
				}
				// Ground outline corners 1, 2, 4, 5 and 6 are rebuilt only for bottom rigging
				// ordered before V25AFT. V-series bottoms keep the corner values held on entry,
				// and the fixed extents below replace all four of their bounds.
				if (RiggingBot < Rigging.V25AFT)
				{
					GroundFrameX1 = groundX;
					GroundFrameY1 = groundY;
					GroundFrameX2 = GroundFrameX1;
				}
				if (RiggingBot == Rigging.ArrayFrame)
				{
					// AF and SF ground frames drop by the frame height and reach back by the frame
					// depth. Other bottoms before V25AFT leave GroundFrameY2 and GroundFrameX3 as
					// they were.
					GroundFrameY2 = GroundFrameY1 - ELRITRA.RiggingSpeakerModel.AFFrameHeight(ArrayMdl.LastBox);
					GroundFrameX3 = GroundFrameX2 - ELRITRA.RiggingSpeakerModel.AFFrameDepth(ArrayMdl.LastBox, Data);
				}
				else if (RiggingBot == Rigging.SubFrame)
				{
					GroundFrameY2 = GroundFrameY1 - ELRITRA.RiggingSpeakerModel.SFFrameHeight(ArrayMdl.LastBox, Data);
					GroundFrameX3 = GroundFrameX2 - ELRITRA.RiggingSpeakerModel.SFFrameDepth(ArrayMdl.LastBox, Data);
				}
				if (RiggingBot < Rigging.V25AFT)
				{
					// The remaining corners close the outline: corner 4 at ground height below
					// corner 3, corners 5 and 6 back on corner 1. A rectangle then spans from
					// corner 1 to corner 3.
					GroundFrameY3 = GroundFrameY2;
					GroundFrameX4 = GroundFrameX3;
					GroundFrameY4 = GroundFrameY1;
					GroundFrameX5 = GroundFrameX1;
					GroundFrameY5 = GroundFrameY1;
					GroundFrameX6 = GroundFrameX1;
					GroundFrameY6 = GroundFrameY1;
				}
				float[] groundFrameXs = new float[6] { GroundFrameX1, GroundFrameX2, GroundFrameX3, GroundFrameX4, GroundFrameX5, GroundFrameX6 };
				float[] groundFrameYs = new float[6] { GroundFrameY1, GroundFrameY2, GroundFrameY3, GroundFrameY4, GroundFrameY5, GroundFrameY6 };
				GroundFrameXMAX = groundFrameXs.Max();
				GroundFrameYMAX = groundFrameYs.Max();
				GroundFrameXMIN = groundFrameXs.Min();
				GroundFrameYMIN = groundFrameYs.Min();
				// V-series ground frames use fixed extents, narrowed by bar position. A V25 rear
				// bar at ExtBarPos 3 gives XMIN −1.25 + 0.127 = −1.123.
				if (RiggingBot >= Rigging.V25AFT)
				{
					GroundFrameXMIN = -0.762f;
					GroundFrameXMAX = 0.05f;
					GroundFrameYMIN = -0.165f;
					if (RiggingBot == Rigging.V25ExtBarRR || RiggingBot == Rigging.V25ScoopRR)
					{
						GroundFrameXMIN = -1.25f + (ExtBarPos - 1) * 0.0635f;
					}
					else if (RiggingBot == Rigging.V25ExtBarFr || RiggingBot == Rigging.V25ExtBarSide)
					{
						GroundFrameXMAX = 0.65f - (ExtBarPos - 1) * 0.0635f;
					}
					else if (RiggingBot == Rigging.V20ExtBarRR || RiggingBot == Rigging.V20AFTRRxl)
					{
						GroundFrameXMIN = -0.95f + (ExtBarPos - 1) * 0.0762f;
					}
					else if (RiggingBot == Rigging.V20ExtBarFr || RiggingBot == Rigging.V20ExtBarSide)
					{
						GroundFrameXMAX = 0.5f - (ExtBarPos - 1) * 0.0762f;
						GroundFrameXMIN = -0.5f;
					}
					if (RiggingBot == Rigging.A8AdjustableSeries15)
					{
						GroundFrameXMIN = -0.4f;
						GroundFrameYMIN = -0.035f;
					}
					GroundFrameYMAX = 0f;
					// YMIN is then shifted to the ground level groundY.
					GroundFrameYMIN += groundY;
				}
			}
			float bottomHoleX = bottomOffsetX;
			float bottomHoleY = bottomOffsetY;
			// Flown horizontal arrays measure the bottom holes one hole height below the bottom
			// attachment, mirroring the top.
			if (ClusterType == ClusterType.Flown && RiggingBot != Rigging.NoRigging)
			{
				bottomHoleX -= Data.Hole1Height * ApaSin;
				bottomHoleY -= Data.Hole1Height * ApaCos;
			}
			// This call comes before the hole layout below, which reads Data's FrameChartTopHoles
			// tables for the A12 and A8 bars.
			Data.FrameChartTopHolesInit(ClusterType == ClusterType.GroundStack, RiggingTop, Reversing == ReverseMode.ReverseTopFrame && !bRevTopFrNo, ArrayMdl.BoxZero.Type, ExtBarLocation);
			// Generic frames and the A12 AF: hole 0 sits Hole1Inset back from holeBase and the
			// holes behind it follow at HoleSpacing. The wider AF gap falls between holes 5 and 6,
			// or after hole 6 when reversed. Holes 12 to 14 (the extension bar the V20 AF + EB
			// pickers offer) and the A12 AF's holes 15 to 20 carry on at HoleSpacing.
			int lastHole = FrameTop == FrameCtrlType.A12Frame ? 20 : 14;
			// This covers every top rigging ordered between NoRigging and V25AFT, plus any top
			// whose frame control is an A12 frame.
			if ((RiggingTop > Rigging.NoRigging && RiggingTop < Rigging.V25AFT) || FrameTop == FrameCtrlType.A12Frame)
			{
				// X and Y of these holes are built in two passes: THX here and THY in the flown
				// branch below. Ground stacks therefore get real X positions but Y 20.
				float cos = _apa1Cos;
				// At angle 0, with holeBaseX 0, Hole1Inset 0.05 and HoleSpacing 0.1, holes 0 to 4
				// fall at −0.05, −0.15, −0.25, −0.35 and −0.45, so X decreases as the index rises.
				THX[0] = holeBaseX - Data.Hole1Inset * cos;
				float holeStep = Data.HoleSpacing * cos;
				for (int j = 0; j < 4; j++)
				{
					THX[j + 1] = THX[j] - holeStep;
				}
				// As for THY below, frames other than the reversed ArrayFrame take the else branch.
				if (bRevTopFrNo && RiggingTop == Rigging.ArrayFrame)
				{
					THX[5] = THX[4] - holeStep;
					THX[6] = THX[5] - Data.AFHole6_7Spacing * cos;
				}
				else
				{
					THX[5] = THX[4] - Data.AFHole6_7Spacing * cos;
					THX[6] = THX[5] - holeStep;
				}
				// A SubFrame has six holes; indices 6..10 collapse onto hole 0.
				if (RiggingTop == Rigging.SubFrame)
				{
					THX[5] = THX[4] - holeStep;
					THX[6] = THX[0];
					THX[7] = THX[0];
					THX[8] = THX[0];
					THX[9] = THX[0];
					THX[10] = THX[0];
				}
				else
				{
					THX[7] = THX[6] - holeStep;
					THX[8] = THX[7] - holeStep;
					THX[9] = THX[8] - holeStep;
					THX[10] = THX[9] - holeStep;
					// Holes 11 up to lastHole − 1 continue at HoleSpacing. Index 14 may then be
					// overwritten below when it carries the bottom pick point.
					for (int j = 11; j < lastHole; j++)
					{
						THX[j] = THX[j - 1] - holeStep;
					}
				}
				// Index 14 holds the bottom pick point: hole 0 when a SubFrame hangs alone,
				// otherwise measured from the bottom hole with SFframeRearHole.
				if (RiggingTop == Rigging.SubFrame && RiggingBot == Rigging.NoRigging)
				{
					THX[14] = THX[0];
				}
				else if (RiggingBot == Rigging.SubFrame)
				{
					// SFframeRearHole is read per box and needs at least NumBoxes entries. The Y
					// side of this point is set in the flown branch further down.
					THX[14] = bottomHoleX - SFframeRearHole[ArrayMdl.NumBoxes - 1] * ApaCos;
				}
			}
			else if (RiggingTop == Rigging.A8MultiFrame)
			{
				// The A8 multi frame has 22 holes (0..21), the A6 30 and the Series15 18, so
				// THX/THY need at least 30 entries. The non-reversed layout starts at the last
				// hole and works back to hole 0.
				if (!bRevTopFrNo)
				{
					// In this layout each lower index is one step further back, so hole numbers
					// increase toward positive X at angle 0. That is the opposite of the reversed
					// layout below and of the generic frames.
					THX[21] = Data.Hole1A8MF_Xrev * _apa1Cos + Data.Hole1A8MF_Y * _apa1Sin;
					THY[21] = -Data.Hole1A8MF_Xrev * _apa1Sin + Data.Hole1A8MF_Y * _apa1Cos;
					float stepX = Data.HoleSpacingA8MF * _apa1Cos;
					float stepY = Data.HoleSpacingA8MF * _apa1Sin;
					for (int k = 21; k > 0; k--)
					{
						THX[k - 1] = THX[k] - stepX;
						THY[k - 1] = THY[k] + stepY;
					}
				}
				else
				{
					THX[0] = Data.Hole1A8MF_X * _apa1Cos + Data.Hole1A8MF_Y * _apa1Sin;
					THY[0] = -Data.Hole1A8MF_X * _apa1Sin + Data.Hole1A8MF_Y * _apa1Cos;
					float stepX = Data.HoleSpacingA8MF * _apa1Cos;
					float stepY = Data.HoleSpacingA8MF * _apa1Sin;
					for (int j = 0; j < 21; j++)
					{
						THX[j + 1] = THX[j] - stepX;
						THY[j + 1] = THY[j] + stepY;
					}
				}
			}
			else if (RiggingTop == Rigging.A6MultiFrame)
			{
				if (!bRevTopFrNo)
				{
					// Same scheme as the A8 multi frame with 30 holes, 0 to 29, and the A6
					// spacing.
					THX[29] = Data.Hole1A6MF_Xrev * _apa1Cos + Data.Hole1A6MF_Y * _apa1Sin;
					THY[29] = -Data.Hole1A6MF_Xrev * _apa1Sin + Data.Hole1A6MF_Y * _apa1Cos;
					float stepX = Data.HoleSpacingA6MF * _apa1Cos;
					float stepY = Data.HoleSpacingA6MF * _apa1Sin;
					for (int l = 29; l > 0; l--)
					{
						THX[l - 1] = THX[l] - stepX;
						THY[l - 1] = THY[l] + stepY;
					}
				}
				else
				{
					THX[0] = Data.Hole1A6MF_X * _apa1Cos + Data.Hole1A6MF_Y * _apa1Sin;
					THY[0] = -Data.Hole1A6MF_X * _apa1Sin + Data.Hole1A6MF_Y * _apa1Cos;
					float stepX = Data.HoleSpacingA6MF * _apa1Cos;
					float stepY = Data.HoleSpacingA6MF * _apa1Sin;
					for (int j = 0; j < 29; j++)
					{
						THX[j + 1] = THX[j] - stepX;
						THY[j + 1] = THY[j] + stepY;
					}
				}
			}
			else if (RiggingTop == Rigging.Series15ExtBarArrayFr)
			{
				// The bar position shifts the first hole by one EXT_BAR_SHIFT per step, moving all
				// 18 holes together. Reversed and non-reversed layouts differ only in the start
				// hole and the walk direction.
				float shift = ELRITRA.Data.getValueForDimension(BoxTypes.BoxSRX906LA, BoxDimension_.EXT_BAR_SHIFT);
				if (!bRevTopFrNo)
				{
					float holeX = (ExtBarPos - 1) * shift + Data.Hole1_906LA_AF_Xrev;
					THX[17] = holeX * _apa1Cos + Data.Hole1_906LA_AF_Y * _apa1Sin;
					THY[17] = -holeX * _apa1Sin + Data.Hole1_906LA_AF_Y * _apa1Cos;
					float stepX = Data.HoleSpacing_906LA_AF * _apa1Cos;
					float stepY = Data.HoleSpacing_906LA_AF * _apa1Sin;
					for (int m = 17; m > 0; m--)
					{
						THX[m - 1] = THX[m] - stepX;
						THY[m - 1] = THY[m] + stepY;
					}
				}
				else
				{
					float holeX = (ExtBarPos - 1) * shift + Data.Hole1_906LA_AF_X;
					THX[0] = holeX * _apa1Cos + Data.Hole1_906LA_AF_Y * _apa1Sin;
					THY[0] = -holeX * _apa1Sin + Data.Hole1_906LA_AF_Y * _apa1Cos;
					float stepX = Data.HoleSpacing_906LA_AF * _apa1Cos;
					float stepY = Data.HoleSpacing_906LA_AF * _apa1Sin;
					for (int j = 0; j < 17; j++)
					{
						THX[j + 1] = THX[j] - stepX;
						THY[j + 1] = THY[j] + stepY;
					}
				}
			}
			else if (RiggingTop == Rigging.Series15ExtBarArraySide)
			{
				// Same scheme as the 906LA branch, using the 910LA shift, spacing and Y.
				float shift = ELRITRA.Data.getValueForDimension(BoxTypes.BoxSRX910LA, BoxDimension_.EXT_BAR_SHIFT);
				if (!bRevTopFrNo)
				{
					float holeX = (ExtBarPos - 1) * shift + Data.Hole1_910LA_AF_Xrev;
					THX[17] = holeX * _apa1Cos + Data.Hole1_910LA_AF_Y * _apa1Sin;
					THY[17] = -holeX * _apa1Sin + Data.Hole1_910LA_AF_Y * _apa1Cos;
					float stepX = Data.HoleSpacing_910LA_AF * _apa1Cos;
					float stepY = Data.HoleSpacing_910LA_AF * _apa1Sin;
					for (int m = 17; m > 0; m--)
					{
						THX[m - 1] = THX[m] - stepX;
						THY[m - 1] = THY[m] + stepY;
					}
				}
				else
				{
					float holeX = (ExtBarPos - 1) * shift + Data.Hole1_906LA_AF_X;
					THX[0] = holeX * _apa1Cos + Data.Hole1_910LA_AF_Y * _apa1Sin;
					THY[0] = -holeX * _apa1Sin + Data.Hole1_910LA_AF_Y * _apa1Cos;
					float stepX = Data.HoleSpacing_910LA_AF * _apa1Cos;
					float stepY = Data.HoleSpacing_910LA_AF * _apa1Sin;
					for (int j = 0; j < 17; j++)
					{
						THX[j + 1] = THX[j] - stepX;
						THY[j + 1] = THY[j] + stepY;
					}
				}
			}
			// Ground stacks push only holes 0..10 to Y 20; higher indices keep their values.
			if (ClusterType == ClusterType.GroundStack)
			{
				for (int j = 0; j <= 10; j++)
				{
					THY[j] = 20f;
				}
			}
			else
			{
				float sin = _apa1Sin;
				if ((RiggingTop > Rigging.NoRigging && RiggingTop < Rigging.V25AFT) || FrameTop == FrameCtrlType.A12Frame)
				{
					// Y steps use sin, so at angle 0 every generic hole shares holeBaseY and only
					// tilt spreads them vertically. At angle 0.1 rad with spacing 0.1, each hole
					// is about 0.00998 higher than the one before.
					float holeStep = Data.HoleSpacing * sin;
					THY[0] = holeBaseY + holeStep;
					for (int n = 0; n < 4; n++)
					{
						THY[n + 1] = THY[n] + holeStep;
					}
					// Frames other than the reversed ArrayFrame take the else branch; a SubFrame
					// then overwrites holes 5..10 just below.
					if (bRevTopFrNo && RiggingTop == Rigging.ArrayFrame)
					{
						THY[5] = THY[4] + holeStep;
						THY[6] = THY[5] + Data.AFHole6_7Spacing * sin;
					}
					else
					{
						THY[5] = THY[4] + Data.AFHole6_7Spacing * sin;
						THY[6] = THY[5] + holeStep;
					}
					if (RiggingTop == Rigging.SubFrame)
					{
						THY[5] = THY[4] + holeStep;
						THY[6] = THY[0];
						THY[7] = THY[0];
						THY[8] = THY[0];
						THY[9] = THY[0];
						THY[10] = THY[0];
					}
					else
					{
						THY[7] = THY[6] + holeStep;
						THY[8] = THY[7] + holeStep;
						THY[9] = THY[8] + holeStep;
						THY[10] = THY[9] + holeStep;
						for (int n = 11; n < lastHole; n++)
						{
							THY[n] = THY[n - 1] + holeStep;
						}
					}
				}
				// A hanging AF or SF top puts pick point 14 at hole 0's height. Tops other than
				// the multi and Series15 frames measure its height from the bottom hole with
				// SFframeRearHole[0].
				if ((RiggingTop == Rigging.ArrayFrame || RiggingTop == Rigging.SubFrame) && RiggingBot == Rigging.NoRigging)
				{
					THY[14] = THY[0];
				}
				else if (RiggingTop != Rigging.A8MultiFrame && RiggingTop != Rigging.A6MultiFrame && RiggingTop != Rigging.Series15ExtBarArrayFr && RiggingTop != Rigging.Series15ExtBarArraySide)
				{
					THY[14] = bottomHoleY + SFframeRearHole[0] * ApaSin;
				}
				// V25: nine frame holes. With a front bar they shift to indices 2..10, leaving 0
				// and 1 for the bar; otherwise they fill 0..8 and a rear bar takes 9 and 10.
				// ScoopFR also puts its rear bar at 11 and 12. The rear-limit indices in the CG
				// checks below follow this layout.
				if (RiggingTop >= Rigging.V25AFT && RiggingTop <= Rigging.V25ScoopFR)
				{
					// Local V25 coordinates: the hole row starts at X 0.006, Y 0.154, with holes
					// 0.083 apart, so the ninth hole sits at X 0.006 − 8 × 0.083 = −0.658. Each
					// point is rotated by box zero's angle.
					float frameX0 = 0.057f;
					float frameY0 = 0.02f;
					float frameRearX = frameX0 - 0.762f;
					float holeRowY = frameY0 + 0.106f;
					float holeX = frameX0 - 0.051f;
					float holeY = holeRowY + 0.028f;
					float holeSpacing = 0.083f;
					for (int j = 0; j < 9; j++)
					{
						if (RiggingTop == Rigging.V25ExtBarFr || RiggingTop == Rigging.V25ExtBarSide || RiggingTop == Rigging.V25ScoopFR)
						{
							THX[j + 2] = holeX * _apa1Cos + holeY * _apa1Sin;
							THY[j + 2] = -holeX * _apa1Sin + holeY * _apa1Cos;
						}
						else
						{
							THX[j] = holeX * _apa1Cos + holeY * _apa1Sin;
							THY[j] = -holeX * _apa1Sin + holeY * _apa1Cos;
						}
						holeX -= holeSpacing;
					}
					// ExtBarPos 3 gives 0.457 − 2 × 0.0635 = 0.33.
					float extBarOffset = 0.457f - (ExtBarPos - 1) * 0.0635f;
					// Bar holes share one row at local Y 0.02 + 0.011 + 0.127 = 0.158, slightly
					// above the frame holes.
					holeY = frameY0 + 0.011f + 0.127f;
					if (RiggingTop == Rigging.V25ExtBarFr || RiggingTop == Rigging.V25ExtBarSide || RiggingTop == Rigging.V25ScoopFR)
					{
						// The front bar holes straddle barX, 0.051 ahead for hole 0 and 0.013
						// behind for hole 1. At ExtBarPos 3, barX = 0.057 + 0.33 = 0.387.
						float barX = frameX0 + extBarOffset;
						holeX = barX + 0.051f;
						THX[0] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[0] = -holeX * _apa1Sin + holeY * _apa1Cos;
						holeX = barX - 0.013f;
						THX[1] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[1] = -holeX * _apa1Sin + holeY * _apa1Cos;
					}
					else if (RiggingTop == Rigging.V25ExtBarRR || RiggingTop == Rigging.V25ScoopRR)
					{
						// The rear bar mirrors this behind frameRearX = 0.057 − 0.762 = −0.705.
						// Hole 10 is 0.051 behind barX and hole 9 0.013 ahead of it.
						float barX = frameRearX - extBarOffset;
						holeX = barX - 0.051f;
						THX[10] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[10] = -holeX * _apa1Sin + holeY * _apa1Cos;
						holeX = barX + 0.013f;
						THX[9] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[9] = -holeX * _apa1Sin + holeY * _apa1Cos;
					}
					if (RiggingTop == Rigging.V25ScoopFR)
					{
						float barX = frameRearX - extBarOffset;
						holeX = barX - 0.051f;
						THX[12] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[12] = -holeX * _apa1Sin + holeY * _apa1Cos;
						holeX = barX + 0.013f;
						THX[11] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[11] = -holeX * _apa1Sin + holeY * _apa1Cos;
					}
					// With an SF bottom, V25 tops set the X of pick point 14 from the bottom hole,
					// as the generic frames do.
					if (RiggingBot == Rigging.SubFrame)
					{
						THX[14] = bottomHoleX - SFframeRearHole[ArrayMdl.NumBoxes - 1] * ApaCos;
					}
				}
				else if ((RiggingTop >= Rigging.V20AFT && RiggingTop <= Rigging.V20AFTRRxl) || RiggingTop == Rigging.V20Scoop)
				{
					// V20: eleven frame holes. A front bar moves them to 3..13 and takes 0..2; a
					// rear bar takes 11..13.
					int holeCount = 11;
					float frameX0 = 0.01f;
					float frameY0 = 0.005f;
					float frameRearX = frameX0 - 0.508f;
					float holeRowY = frameY0 + 0.106f;
					// Local V20 coordinates: the frame holes start at X −0.03, Y 0.14, with holes
					// 0.043 apart, so the eleventh sits at −0.03 − 10 × 0.043 = −0.46.
					float holeX = frameX0 - 0.04f;
					float holeY = holeRowY + 0.029f;
					float holeSpacing = 0.043f;
					bool frontBar = RiggingTop == Rigging.V20ExtBarFr || RiggingTop == Rigging.V20ExtBarSide || (RiggingTop == Rigging.V20Scoop && ExtBarLocation == 1);
					for (int j = 0; j < holeCount; j++)
					{
						if (frontBar)
						{
							THX[j + 3] = holeX * _apa1Cos + holeY * _apa1Sin;
							THY[j + 3] = -holeX * _apa1Sin + holeY * _apa1Cos;
						}
						else
						{
							THX[j] = holeX * _apa1Cos + holeY * _apa1Sin;
							THY[j] = -holeX * _apa1Sin + holeY * _apa1Cos;
						}
						holeX -= holeSpacing;
					}
					// At ExtBarPos 1 the bar offset is 0.403, and each further position pulls the
					// bar 0.0762 toward the frame.
					float extBarOffset = 0.403f - (ExtBarPos - 1) * 0.0762f;
					holeY = frameY0 + 0.011f + 0.127f;
					if (frontBar)
					{
						// Three front bar holes, 0.051 apart. At ExtBarPos 1 they lie at local X
						// 0.462, 0.411 and 0.360.
						holeX = frameX0 + extBarOffset + 0.049f;
						THX[0] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[0] = -holeX * _apa1Sin + holeY * _apa1Cos;
						holeX -= 0.051f;
						THX[1] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[1] = -holeX * _apa1Sin + holeY * _apa1Cos;
						holeX -= 0.051f;
						THX[2] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[2] = -holeX * _apa1Sin + holeY * _apa1Cos;
					}
					else if (RiggingTop == Rigging.V20ExtBarRR || RiggingTop == Rigging.V20AFTRRxl || (RiggingTop == Rigging.V20Scoop && ExtBarLocation == 0))
					{
						// The rear bar starts behind frameRearX = −0.498. At ExtBarPos 1 its first
						// hole is at −0.498 − 0.403 + 0.054 = −0.847, and the next two follow
						// 0.051 further back.
						holeX = frameRearX - extBarOffset + 0.054f;
						THX[11] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[11] = -holeX * _apa1Sin + holeY * _apa1Cos;
						holeX -= 0.051f;
						THX[12] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[12] = -holeX * _apa1Sin + holeY * _apa1Cos;
						holeX -= 0.051f;
						THX[13] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[13] = -holeX * _apa1Sin + holeY * _apa1Cos;
					}
				}
				else if (RiggingTop >= Rigging.V20FTFR && RiggingTop <= Rigging.V20FTFSxl)
				{
					// FT: six frame holes. The RR/RS variants move them to 2..7 with their bar at
					// 0 and 1; FS/FSxl put theirs at 6 and 7.
					int holeCount = 6;
					float frameX0 = 0.01f;
					float frameY0 = 0.005f;
					float frameRearX = frameX0 - 0.508f;
					float holeRowY = frameY0 + 0.106f;
					// The FT frame holes start at local X −0.036 with 0.073 spacing, so the sixth
					// is at −0.401. FS and FSxl put their bar at 6 and 7, just past these, and RR
					// and RS shift the frame holes up by two.
					float holeX = frameX0 - 0.046f;
					float holeY = holeRowY + 0.029f;
					float holeSpacing = 0.073f;
					for (int j = 0; j < holeCount; j++)
					{
						if (RiggingTop == Rigging.V20FTRR || RiggingTop == Rigging.V20FTRS)
						{
							THX[j + 2] = holeX * _apa1Cos + holeY * _apa1Sin;
							THY[j + 2] = -holeX * _apa1Sin + holeY * _apa1Cos;
						}
						else
						{
							THX[j] = holeX * _apa1Cos + holeY * _apa1Sin;
							THY[j] = -holeX * _apa1Sin + holeY * _apa1Cos;
						}
						holeX -= holeSpacing;
					}
					float extBarOffset = 0.403f - (ExtBarPos - 1) * 0.0762f;
					holeY = frameY0 + 0.011f + 0.127f;
					if (RiggingTop == Rigging.V20FTRR || RiggingTop == Rigging.V20FTRS)
					{
						// The RR and RS bar holes are 0.064 apart, starting extBarOffset + 0.049
						// ahead of frameX0.
						holeX = frameX0 + extBarOffset + 0.049f;
						THX[0] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[0] = -holeX * _apa1Sin + holeY * _apa1Cos;
						holeX -= 0.064f;
						THX[1] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[1] = -holeX * _apa1Sin + holeY * _apa1Cos;
					}
					else if (RiggingTop == Rigging.V20FTFS || RiggingTop == Rigging.V20FTFSxl)
					{
						holeX = frameRearX - extBarOffset + 0.014f;
						THX[6] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[6] = -holeX * _apa1Sin + holeY * _apa1Cos;
						holeX -= 0.064f;
						THX[7] = holeX * _apa1Cos + holeY * _apa1Sin;
						THY[7] = -holeX * _apa1Sin + holeY * _apa1Cos;
					}
				}
				// A12 and A8 bars take hole positions from their fixed tables, rotated and offset
				// from TopFrameX1/Y1; the Y formula is the same rotation as elsewhere.
				if (RiggingTop == Rigging.A12ExtBarFr || RiggingTop == Rigging.A12ExtBarSide || (RiggingTop == Rigging.A12ExtBarATsingle && FrameOrientation == FrameOrientationType.Forward))
				{
					// These tables replace whatever the generic layout above wrote at indices 0 to
					// 19.
					for (int j = 0; j < 20; j++)
					{
						THX[j] = TopFrameX1 + (Data.FrameChartTopHolesX_A12[j] * _apa1Cos + Data.FrameChartTopHolesY_A12[j] * _apa1Sin);
						THY[j] = TopFrameY1 - (Data.FrameChartTopHolesX_A12[j] * _apa1Sin - Data.FrameChartTopHolesY_A12[j] * _apa1Cos);
					}
				}
				else if (RiggingTop == Rigging.A12AxialATsingle || RiggingTop == Rigging.A12ExtBarATsingle)
				{
					for (int j = 0; j < 20; j++)
					{
						float a12Sin = (float)Math.Sin((double)(ArrayMdl.BoxZero.ActualPointingAngle - Data.A12_Angle));
						float a12Cos = (float)Math.Cos((double)(ArrayMdl.BoxZero.ActualPointingAngle - Data.A12_Angle));
						THX[j] = TopFrameX1 + (Data.FrameChartTopHolesX_A12[j] * a12Cos + Data.FrameChartTopHolesY_A12[j] * a12Sin);
						THY[j] = TopFrameY1 - (Data.FrameChartTopHolesX_A12[j] * a12Sin - Data.FrameChartTopHolesY_A12[j] * a12Cos);
					}
				}
				else if (RiggingTop == Rigging.A8ExtBarFr || RiggingTop == Rigging.A8ExtBarSide)
				{
					// The A8 bar table fills indices 0 to 14.
					for (int j = 0; j < 15; j++)
					{
						THX[j] = TopFrameX1 + (Data.FrameChartTopHolesX_A8[j] * _apa1Cos + Data.FrameChartTopHolesY_A8[j] * _apa1Sin);
						THY[j] = TopFrameY1 - (Data.FrameChartTopHolesX_A8[j] * _apa1Sin - Data.FrameChartTopHolesY_A8[j] * _apa1Cos);
					}
				}
			}
			// Without bottom rigging, the bottom CG comes from a base plate on the last box. The
			// stack tops are skipped because they set it above.
			if (RiggingBot == Rigging.NoRigging && RiggingTop != Rigging.MultipleAngledTStack && RiggingTop != Rigging.SeriesA8Stack)
			{
				BottomFrameCGX = (BottomFrameCGY = 0f);
				int lastIndex = ArrayMdl.NumBoxes - 1;
				// Only the A6 and A8 base plates are handled here. Any other accessory on the last
				// box leaves the bottom CG at the origin.
				if (ArrayMdl.Speakers[lastIndex].Accessory.Value == AccessoryType.SeriesA6Base)
				{
					BottomFrameCGX = ArrayMdl.Speakers[lastIndex].XBotOfBox - Data.A6_BPCGx;
					BottomFrameCGY = ArrayMdl.Speakers[lastIndex].YBotOfBox - Data.A6_BPCGy;
				}
				else if (ArrayMdl.Speakers[lastIndex].Accessory.Value == AccessoryType.A8BasePlate)
				{
					BottomFrameCGX = ArrayMdl.Speakers[lastIndex].XBotOfBox - Data.A8_BPCGx;
					BottomFrameCGY = ArrayMdl.Speakers[lastIndex].YBotOfBox - Data.A8_BPCGy;
				}
			}
			else if (RiggingBot == Rigging.SubFrame)
			{
				if (ClusterType == ClusterType.Flown)
				{
					// A flown bottom frame has its CG along the frame from the bottom hole,
					// rotated by the last box's angle.
					BottomFrameCGX = bottomHoleX - ELRITRA.RiggingSpeakerModel.SFFrameCG(ArrayMdl.LastBox, Data) * ApaCos;
					BottomFrameCGY = bottomHoleY + ELRITRA.RiggingSpeakerModel.SFFrameCG(ArrayMdl.LastBox, Data) * ApaSin;
				}
				else
				{
					// On the ground the frame lies flat, so its CG is not rotated and sits half
					// the frame height below ground.
					BottomFrameCGX = groundX - ELRITRA.RiggingSpeakerModel.SFFrameCG(ArrayMdl.LastBox, Data);
					BottomFrameCGY = groundY - ELRITRA.RiggingSpeakerModel.SFFrameHeight(ArrayMdl.LastBox, Data) / 2f;
				}
			}
			else if (RiggingBot == Rigging.ArrayFrame)
			{
				if (ClusterType == ClusterType.Flown)
				{
					BottomFrameCGX = bottomHoleX - ELRITRA.RiggingSpeakerModel.AFFrameCG(ArrayMdl.LastBox, Data) * ApaCos;
					BottomFrameCGY = bottomHoleY + ELRITRA.RiggingSpeakerModel.AFFrameCG(ArrayMdl.LastBox, Data) * ApaSin;
				}
				else
				{
					BottomFrameCGX = groundX - ELRITRA.RiggingSpeakerModel.AFFrameCG(ArrayMdl.LastBox, Data);
					BottomFrameCGY = groundY - ELRITRA.RiggingSpeakerModel.AFFrameHeight(ArrayMdl.LastBox) / 2f;
				}
			}
			else if (RiggingBot == Rigging.SingleAngledTF || RiggingBot == Rigging.SingleAngledTS)
			{
				int lastIndex = ArrayMdl.NumBoxes - 1;
				BottomFrameCGX = _xb4[lastIndex] - Data.SB_X1_BOTTOM;
				BottomFrameCGY = _yb4[lastIndex] + 0.057f;
			}
			else if (RiggingBot == Rigging.SeriesAFlat)
			{
				int lastIndex = ArrayMdl.NumBoxes - 1;
				BottomFrameCGX = _xb4[lastIndex] - 0.028f;
				BottomFrameCGY = _yb4[lastIndex] + 0.044f;
			}
			else if (RiggingBot == Rigging.A8Adjustable)
			{
				int lastIndex = ArrayMdl.NumBoxes - 1;
				// The A8Adjustable bottom uses the A12 base-plate CG offsets, and adds the Y
				// offset where the base-plate branches above subtract it.
				BottomFrameCGX = ArrayMdl.Speakers[lastIndex].XBotOfBox - Data.A12_BPCGx;
				BottomFrameCGY = ArrayMdl.Speakers[lastIndex].YBotOfBox + Data.A12_BPCGy;
			}
			else if (RiggingBot == Rigging.A8AdjustableSeries15)
			{
				int lastIndex = ArrayMdl.NumBoxes - 1;
				float plateOffsetX = 0.085f;
				float plateOffsetY = 0.296f;
				float plateX = 0f;
				float plateY = 0f;
				// At −3 the rotation in the other branch would be by 0°, so both branches give the
				// same point. AngleValue is in degrees and is converted with DegToRad.
				if (ArrayMdl.Speakers[lastIndex].Accessory.AngleValue == -3f)
				{
					plateX = _boxTopX[lastIndex] - plateOffsetX + 0.033f;
					plateY = _boxTopY[lastIndex] - plateOffsetY + 0.015f;
				}
				else
				{
					// Example: AngleValue 0 gives plateAngle 3°, and the (0.085, 0.296) offset
					// rotated by 3° becomes about (0.0694, 0.3000).
					float plateAngle = ArrayMdl.Speakers[lastIndex].Accessory.AngleValue + 3f;
					float plateSin = (float)Math.Sin((double)(plateAngle * DegToRad));
					float plateCos = (float)Math.Cos((double)(plateAngle * DegToRad));
					float rotatedX = plateOffsetX * plateCos - plateOffsetY * plateSin;
					float rotatedY = plateOffsetX * plateSin + plateOffsetY * plateCos;
					plateX = _boxTopX[lastIndex] - rotatedX + 0.033f;
					plateY = _boxTopY[lastIndex] - rotatedY + 0.015f;
				}
				// The bottom CG sits a fixed 0.161 behind and 0.0063 above the plate point.
				BottomFrameCGX = plateX - 0.161f;
				BottomFrameCGY = plateY + 0.0063f;
			}
			else if (RiggingBot >= Rigging.V25AFT)
			{
				// The depth and height start as the bare frame CG of the family chosen below. The
				// bar cases in the switch replace them with weight mixes, and the bracket cases
				// with fixed values.
				float bottomCGDepth = 0f;
				float bottomCGHeight = 0f;
				// heightReference is read only in the V25ExtBarFr case, where the CG height is
				// heightReference minus the mixed height.
				float heightReference = 0.17f;
				// The family is chosen by enum range. Values up to V25ScoopRR use V25 data, V20AFT
				// to V20AFTRRxl use V20 AF+T data, and everything later, FT frames and brackets
				// included, starts from the FT CG.
				if (RiggingBot <= Rigging.V25ScoopRR)
				{
					cgDepth = Data.V25_AF_T_CGDepth;
					bottomCGDepth = Data.V25_AF_T_CGDepth;
					bottomCGHeight = Data.V25_AF_T_CGHeight;
				}
				else if (RiggingBot >= Rigging.V20AFT && RiggingBot <= Rigging.V20AFTRRxl)
				{
					cgDepth = Data.V20_AF_T_CGDepth;
					bottomCGDepth = Data.V20_AF_T_CGDepth;
					bottomCGHeight = Data.V20_AF_T_CGHeight;
					heightReference = 0.159f;
				}
				else
				{
					cgDepth = Data.V20_FT_CGDepth;
					bottomCGDepth = Data.V20_FT_CGDepth;
					bottomCGHeight = Data.V20_FT_CGHeight;
					heightReference = 0.159f;
				}
				float pivotX = ArrayMdl.LastBox.XBotOfBox;
				float pivotY = ArrayMdl.LastBox.YBotOfBox;
				float pivotCos = 0f;
				float pivotSin = 0f;
				// Bottom rigging not listed in the switch keeps the family defaults, with the last
				// box's bottom corner as pivot and pivotCos and pivotSin at 0.
				switch (RiggingBot)
				{
				case Rigging.V25ExtBarFr:
					bottomCGDepth = (cgDepth * Data.V25_AF_T_FrameWeight + Data.V25_EXT_FR_CGDepth[ExtBarPos - 1] * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = heightReference - (Data.V25_AF_T_CGHeight * Data.V25_AF_T_FrameWeight + Data.V25_EXT_CGHeight * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V25ExtBarRR:
					bottomCGDepth = (Data.V25_AF_T_CGDepth * Data.V25_AF_T_FrameWeight + Data.V25_EXT_RR_CGDepth[ExtBarPos - 1] * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V25_AF_T_CGHeight * Data.V25_AF_T_FrameWeight + Data.V25_EXT_CGHeight * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V25ExtBarSide:
					bottomCGDepth = (cgDepth * Data.V25_AF_T_FrameWeight + Data.V25_EXT_FR_CGDepth[ExtBarPos - 1] * 2f * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V25_AF_T_CGHeight * Data.V25_AF_T_FrameWeight + Data.V25_EXT_CGHeight * 2f * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V25ScoopRR:
					bottomCGDepth = (cgDepth * Data.V25_AF_T_FrameWeight + Data.V25_EXT_RR_CGDepth[ExtBarPos - 1] * 2f * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V25_AF_T_CGHeight * Data.V25_AF_T_FrameWeight + Data.V25_EXT_CGHeight * 2f * Data.V25_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V20ExtBarFr:
					bottomCGDepth = (cgDepth * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_FR_CGDepth[ExtBarPos - 1] * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V20_AF_T_CGHeight * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_CGHeight * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V20ExtBarRR:
					bottomCGDepth = (Data.V20_AF_T_CGDepth * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_RR_CGDepth[ExtBarPos - 1] * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V20_AF_T_CGHeight * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_CGHeight * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V20ExtBarSide:
					bottomCGDepth = (cgDepth * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_FR_CGDepth[ExtBarPos - 1] * 2f * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V20_AF_T_CGHeight * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_CGHeight * 2f * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V20AFTRRxl:
					bottomCGDepth = (cgDepth * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_RR_CGDepth[ExtBarPos - 1] * 2f * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V20_AF_T_CGHeight * Data.V20_AF_T_FrameWeight + Data.V20_AF_T_EXT_CGHeight * 2f * Data.V20_AF_T_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V20FTRR:
					bottomCGDepth = (cgDepth * Data.V20_FT_FrameWeight + Data.V20_FT_EXT_FR_CGDepth[ExtBarPos - 1] * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V20_FT_CGHeight * Data.V20_FT_FrameWeight + Data.V20_FT_EXT_CGHeight * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V20FTFS:
					bottomCGDepth = (Data.V20_FT_CGDepth * Data.V20_FT_FrameWeight + Data.V20_FT_EXT_RR_CGDepth[ExtBarPos - 1] * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V20_FT_CGHeight * Data.V20_FT_FrameWeight + Data.V20_FT_EXT_CGHeight * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V20FTRS:
					bottomCGDepth = (cgDepth * Data.V20_FT_FrameWeight + Data.V20_FT_EXT_FR_CGDepth[ExtBarPos - 1] * 2f * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V20_FT_CGHeight * Data.V20_FT_FrameWeight + Data.V20_FT_EXT_CGHeight * 2f * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					break;
				case Rigging.V20FTFSxl:
					bottomCGDepth = (cgDepth * Data.V20_FT_FrameWeight + Data.V20_FT_EXT_RR_CGDepth[ExtBarPos - 1] * 2f * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					bottomCGHeight = (Data.V20_FT_CGHeight * Data.V20_FT_FrameWeight + Data.V20_FT_EXT_CGHeight * 2f * Data.V20_FT_ExtBarWeight) / AF_T_FrameWeight;
					break;
				// Bracket CGs are fixed data values with no bar mix.
				case Rigging.Bracket23:
				case Rigging.Bracket28:
					bottomCGDepth = Data.V20_PB_CGDepth;
					bottomCGHeight = Data.V20_PB_CGHeight;
					break;
				case Rigging.Bracket25InR:
				case Rigging.Bracket25InL:
				case Rigging.Bracket25Q:
					bottomCGDepth = Data.V25_PB_CGDepth;
					bottomCGHeight = Data.V25_PB_CGHeight;
					break;
				case Rigging.Bracket25OutR:
				case Rigging.Bracket25OutL:
					if (ArrayMdl.BoxAtEnd.Type != BoxTypes.V28)
					{
						int lastIndex = ArrayMdl.NumBoxes - 1;
						pivotX = ArrayMdl.Speakers[lastIndex].XBotOfBox;
						pivotY = ArrayMdl.Speakers[lastIndex].YBotOfBox;
						pivotCos = (float)Math.Cos((double)ArrayMdl.Speakers[lastIndex].ActualPointingAngle);
						pivotSin = (float)Math.Sin((double)ArrayMdl.Speakers[lastIndex].ActualPointingAngle);
						bottomCGDepth = Data.V20_DF_CGDepth;
						bottomCGHeight = Data.V20_DF_CGHeight;
					}
					else
					{
						// With a V28 at the end, the pivot is the box just above the first box
						// carrying a DF, searched from box 1. If none is found, the pivot stays at
						// the last box and pivotCos/pivotSin stay 0, so THX[14] lands on the pivot
						// itself.
						int dfIndex = -1;
						for (int j = 1; j < ArrayMdl.NumBoxes; j++)
						{
							if (ArrayMdl.Speakers[j].Accessory.Value == AccessoryType.DF)
							{
								dfIndex = j - 1;
								break;
							}
						}
						if (dfIndex >= 0)
						{
							pivotX = ArrayMdl.Speakers[dfIndex].XBotOfBox;
							pivotY = ArrayMdl.Speakers[dfIndex].YBotOfBox;
							pivotCos = (float)Math.Cos((double)ArrayMdl.Speakers[dfIndex].ActualPointingAngle);
							pivotSin = (float)Math.Sin((double)ArrayMdl.Speakers[dfIndex].ActualPointingAngle);
						}
					}
					break;
				}
				// The bottom CG is always rotated by the last box's angle (ApaCos/ApaSin), even
				// when the pivot is another box.
				BottomFrameCGX = pivotX - bottomCGDepth * ApaCos - bottomCGHeight * ApaSin;
				BottomFrameCGY = pivotY + bottomCGDepth * ApaSin - bottomCGHeight * ApaCos;
				float holeOffsetX;
				float holeOffsetY;
				// Pick point 14 for the bottom rigging is a fixed local offset from the pivot,
				// chosen by type. Bracket23 and Bracket28 are tested first, then everything
				// ordered before V20AFT gets (−0.654, −0.154).
				if (RiggingBot == Rigging.Bracket23 || RiggingBot == Rigging.Bracket28)
				{
					holeOffsetX = -0.453f;
					holeOffsetY = 0.023f;
				}
				else if (RiggingBot < Rigging.V20AFT)
				{
					holeOffsetX = -0.654f;
					holeOffsetY = -0.154f;
				}
				else if (RiggingBot == Rigging.Bracket25InR || RiggingBot == Rigging.Bracket25InL || RiggingBot == Rigging.Bracket25Q)
				{
					holeOffsetX = -0.672f;
					holeOffsetY = 0.028f;
				}
				else if (RiggingBot == Rigging.Bracket25OutR || RiggingBot == Rigging.Bracket25OutL)
				{
					holeOffsetX = -0.686f;
					holeOffsetY = 0.013f;
				}
				else
				{
					holeOffsetX = -0.401f;
					holeOffsetY = -0.14f;
				}
				if (RiggingBot == Rigging.Bracket25OutR || RiggingBot == Rigging.Bracket25OutL)
				{
					// Outer brackets rotate the hole offset by the pivot box's own angle rather
					// than by ApaCos and ApaSin. The two CG lines after it give the same result as
					// the assignment just above the offset choice.
					THX[14] = pivotX + holeOffsetX * pivotCos + holeOffsetY * pivotSin;
					THY[14] = pivotY - holeOffsetX * pivotSin + holeOffsetY * pivotCos;
					BottomFrameCGX = pivotX - bottomCGDepth * ApaCos - bottomCGHeight * ApaSin;
					BottomFrameCGY = pivotY + bottomCGDepth * ApaSin - bottomCGHeight * ApaCos;
				}
				else if (RiggingTop != Rigging.A6MultiFrame && RiggingTop != Rigging.Series15ExtBarArrayFr && RiggingTop != Rigging.Series15ExtBarArraySide)
				{
					// Other bottoms rotate by the last box's angle. Under A6 multi and Series15
					// tops, index 14 is one of their frame holes and is left alone.
					THX[14] = pivotX + holeOffsetX * ApaCos + holeOffsetY * ApaSin;
					THY[14] = pivotY - holeOffsetX * ApaSin + holeOffsetY * ApaCos;
				}
			}
			// BottomFrameWeight weighs the bottom-frame moments below. It is also added to the
			// total once for each box carrying a fly-bar accessory.
			BottomFrameWeight = GetFrameWeight(RiggingBot, ArrayMdl.LastBox.Type);
			// Frame moments are added per family of box zero; a Jibbox adds none, matching its
			// weight total above.
			if (ArrayMdl.BoxZero.Type != BoxTypes.Jibbox)
			{
				// For a Box906 or BoxSRX906 box zero, flown arrays add the A12 top frame and bar
				// moments, and single-angled bottoms add the bottom bar moment.
				if (LACUtilities.Helper.IsOneOf(ArrayMdl.BoxZero.Type, BoxTypes.Box906, BoxTypes.BoxSRX906))
				{
					if (RiggingTop != Rigging.NoRigging)
					{
						if (ClusterType == ClusterType.Flown)
						{
							if (RiggingTop == Rigging.SingleAngledTF)
							{
								_cgXaxis1 += TopFrameCGX * topFrameWeight;
								_cgYaxis1 += TopFrameCGY * topFrameWeight;
							}
							else
							{
								float shift = ELRITRA.Data.getValueForDimension(BoxTypes.Box906, BoxDimension_.EXT_BAR_SHIFT);
								float frameCGX;
								float frameCGY;
								float extBarCGX;
								float extBarCGY;
								// The reverse-facing AT-single frames use fixed local CGs: the
								// frame at (−0.215, 0.083) and the bar at 0.194 high, moving back
								// one shift per position. The other A12 tops take their frame and
								// bar CGs from Data.
								if (RiggingTop == Rigging.A12AxialATsingle || (RiggingTop == Rigging.A12ExtBarATsingle && FrameOrientation == FrameOrientationType.Reverse))
								{
									float frameX = -0.215f;
									float frameY = 0.083f;
									frameCGX = frameX * _apa1Cos + frameY * _apa1Sin;
									frameCGY = -frameX * _apa1Sin + frameY * _apa1Cos;
									float barX = -0.019f - (ExtBarPos - 1) * shift;
									float barY = 0.194f;
									if (RiggingTop == Rigging.A12ExtBarATsingle || SuspensionPoint == SuspensionPointType.SPandRB)
									{
										barY -= Data.A12_ExtBarYoffs;
									}
									extBarCGX = barX * _apa1Cos + barY * _apa1Sin;
									extBarCGY = -barX * _apa1Sin + barY * _apa1Cos;
								}
								else
								{
									// frameCGX/Y is the rotation of (−A12_AFCGx, A12_AFCGy) by box
									// zero's angle, the same rotation used for the holes.
									frameCGX = -Data.A12_AFCGx * _apa1Cos + Data.A12_AFCGy * _apa1Sin;
									frameCGY = Data.A12_AFCGx * _apa1Sin + Data.A12_AFCGy * _apa1Cos;
									float barX = -Data.A12_AFExtBarCGx + (ExtBarPos - 1) * shift;
									if (RiggingTop == Rigging.A12ExtBarFr || (RiggingTop == Rigging.A12ExtBarATsingle && ExtBarLocation == 1))
									{
										barX = Data.A12_AFExtBarRevCGx - (ExtBarPos - 1) * shift;
									}
									float barY = Data.A12_AFExtBarCGy;
									if (RiggingTop == Rigging.A12ExtBarATsingle || SuspensionPoint == SuspensionPointType.SPandRB)
									{
										barY -= Data.A12_ExtBarYoffs;
									}
									extBarCGX = barX * _apa1Cos + barY * _apa1Sin;
									extBarCGY = -barX * _apa1Sin + barY * _apa1Cos;
								}
								// The AT-single frame, or a suspension point plus rear bar,
								// carries two bars, so the bar weight counts twice.
								if (RiggingTop == Rigging.A12ExtBarATsingle || SuspensionPoint == SuspensionPointType.SPandRB)
								{
									_cgXaxis1 += frameCGX * Data.A12_AFWeight + extBarCGX * Data.A12_AFExtBarWeight * 2f;
									_cgYaxis1 += frameCGY * Data.A12_AFWeight + extBarCGY * Data.A12_AFExtBarWeight * 2f;
								}
								else
								{
									_cgXaxis1 += frameCGX * Data.A12_AFWeight + extBarCGX * Data.A12_AFExtBarWeight;
									_cgYaxis1 += frameCGY * Data.A12_AFWeight + extBarCGY * Data.A12_AFExtBarWeight;
								}
							}
						}
						if (RiggingBot == Rigging.SingleAngledTF || RiggingBot == Rigging.SingleAngledTS)
						{
							_cgXaxis1 += BottomFrameCGX * BottomFrameWeight;
							_cgYaxis1 += BottomFrameCGY * BottomFrameWeight;
						}
					}
				}
				else if (LACUtilities.Helper.IsOneOf(ArrayMdl.BoxZero.Type, BoxTypes.Box906LA, BoxTypes.Box906LAxl))
				{
					// Here ground stacks add moments too. The stack and multi-frame tops count the
					// bottom bar at topFrameWeight, which is 0 for ground stacks, so on the ground
					// those sums add nothing.
					if (RiggingTop != Rigging.NoRigging)
					{
						if (ClusterType == ClusterType.Flown || ClusterType == ClusterType.GroundStack)
						{
							if (RiggingTop == Rigging.SingleAngledTS)
							{
								_cgXaxis1 += TopFrameCGX * topFrameWeight;
								_cgYaxis1 += TopFrameCGY * topFrameWeight;
							}
							else if (RiggingTop == Rigging.MultipleAngledTStack)
							{
								_cgXaxis1 += TopFrameCGX * topFrameWeight + BottomFrameCGX * topFrameWeight;
								_cgYaxis1 += TopFrameCGY * topFrameWeight + BottomFrameCGY * topFrameWeight;
							}
							else if (RiggingTop == Rigging.A8MultiFrame)
							{
								_cgXaxis1 += TopFrameCGX * topFrameWeight + BottomFrameCGX * topFrameWeight;
								_cgYaxis1 += TopFrameCGY * topFrameWeight + BottomFrameCGY * topFrameWeight;
							}
							else
							{
								// Same scheme as the A12 case, with A8 frame and bar data and the
								// A8 bar Y offset for side bars or a suspension point plus rear
								// bar.
								float shift = ELRITRA.Data.getValueForDimension(BoxTypes.Box906LA, BoxDimension_.EXT_BAR_SHIFT);
								float frameCGX = -Data.A8_AFCGx * _apa1Cos + Data.A8_AFCGy * _apa1Sin;
								float frameCGY = Data.A8_AFCGx * _apa1Sin + Data.A8_AFCGy * _apa1Cos;
								float barX = -Data.A8_AFExtBarCGx + (ExtBarPos - 1) * shift;
								if (ExtBarLocation == 1)
								{
									barX = Data.A8_AFExtBarRevCGx - (ExtBarPos - 1) * shift;
								}
								float barY = Data.A8_AFExtBarCGy;
								if (RiggingTop == Rigging.A8ExtBarSide || SuspensionPoint == SuspensionPointType.SPandRB)
								{
									barY -= Data.A8_ExtBarYoffs;
								}
								float extBarCGX = barX * _apa1Cos + barY * _apa1Sin;
								float extBarCGY = -barX * _apa1Sin + barY * _apa1Cos;
								if (RiggingTop == Rigging.A8ExtBarSide || SuspensionPoint == SuspensionPointType.SPandRB)
								{
									_cgXaxis1 += frameCGX * Data.A8_AFWeight + extBarCGX * Data.A8_AFExtBarWeight * 2f;
									_cgYaxis1 += frameCGY * Data.A8_AFWeight + extBarCGY * Data.A8_AFExtBarWeight * 2f;
								}
								else
								{
									_cgXaxis1 += frameCGX * Data.A8_AFWeight + extBarCGX * Data.A8_AFExtBarWeight;
									_cgYaxis1 += frameCGY * Data.A8_AFWeight + extBarCGY * Data.A8_AFExtBarWeight;
								}
							}
						}
						if (RiggingBot == Rigging.SingleAngledTS)
						{
							_cgXaxis1 += BottomFrameCGX * BottomFrameWeight;
							_cgYaxis1 += BottomFrameCGY * BottomFrameWeight;
						}
					}
				}
				else if (LACUtilities.Helper.IsOneOf(ArrayMdl.BoxZero.Type, BoxTypes.BoxA6, BoxTypes.B15_SubBase))
				{
					// The A6 family follows the A8 pattern, with SeriesAFlat as the single-bar top
					// and SeriesA8Stack and A6MultiFrame also adding the bottom bar at
					// topFrameWeight.
					if (RiggingTop != Rigging.NoRigging)
					{
						if (ClusterType == ClusterType.Flown || ClusterType == ClusterType.GroundStack)
						{
							if (RiggingTop == Rigging.SeriesAFlat)
							{
								_cgXaxis1 += TopFrameCGX * topFrameWeight;
								_cgYaxis1 += TopFrameCGY * topFrameWeight;
							}
							else if (RiggingTop == Rigging.SeriesA8Stack)
							{
								_cgXaxis1 += TopFrameCGX * topFrameWeight + BottomFrameCGX * topFrameWeight;
								_cgYaxis1 += TopFrameCGY * topFrameWeight + BottomFrameCGY * topFrameWeight;
							}
							else if (RiggingTop == Rigging.A6MultiFrame)
							{
								_cgXaxis1 += TopFrameCGX * topFrameWeight + BottomFrameCGX * topFrameWeight;
								_cgYaxis1 += TopFrameCGY * topFrameWeight + BottomFrameCGY * topFrameWeight;
							}
						}
						if (RiggingBot == Rigging.SeriesAFlat)
						{
							_cgXaxis1 += BottomFrameCGX * BottomFrameWeight;
							_cgYaxis1 += BottomFrameCGY * BottomFrameWeight;
						}
					}
				}
				else
				{
					// Any other box-zero family adds the top and bottom frame moments, each at its
					// own weight.
					_cgXaxis1 += TopFrameCGX * topFrameWeight + BottomFrameCGX * BottomFrameWeight;
					_cgYaxis1 += TopFrameCGY * topFrameWeight + BottomFrameCGY * BottomFrameWeight;
				}
			}
			bool hasBasePlate = false;
			// Each box's accessory adds its moment and weight. AdgravityX/Y record the accessory
			// CG per box and are reset to 0 first, so boxes without a handled accessory read 0.
			for (int i = 0; i < ArrayMdl.NumBoxes; i++)
			{
				float accessoryAngle;
				if (i > 1)
				{
					accessoryAngle = (ArrayMdl.Speakers[i - 1].ActualPointingAngle + ArrayMdl.Speakers[i].ActualPointingAngle) / 2f;
				}
				else
				{
					accessoryAngle = ArrayMdl.Speakers[0].ActualPointingAngle;
				}
				AdgravityX[i] = 0f;
				AdgravityY[i] = 0f;
				switch (ArrayMdl.Speakers[i].Accessory.Value)
				{
				case AccessoryType.DF:
				{
					// A DF reads the box above it (i − 1), so it cannot sit on box 0. Its angle is
					// that box's angle plus 5° when flown, else this box's minus 5°.
					accessoryAngle = ((ClusterType == ClusterType.Flown) ? (ArrayMdl.Speakers[i - 1].ActualPointingAngle + 5f / Data.RadToDeg) : (ArrayMdl.Speakers[i].ActualPointingAngle - 5f / Data.RadToDeg));
					float dfDepth = Data.V20_DFCGDepth;
					float dfHeight = Data.V20_DFCGHeight;
					// The DF CG lies dfDepth back along the DF angle from the bottom corner of the
					// box above, and dfHeight below it.
					AdgravityX[i] = ArrayMdl.Speakers[i - 1].XBotOfBox - (float)(dfDepth * Math.Cos((double)accessoryAngle));
					AdgravityY[i] = ArrayMdl.Speakers[i - 1].YBotOfBox - dfHeight + (float)(dfDepth * Math.Sin((double)accessoryAngle));
					_cgXaxis1 += AdgravityX[i] * Data.V20_DFWeight;
					_cgYaxis1 += AdgravityY[i] * Data.V20_DFWeight;
					TotalClusterWeight += Data.V20_DFWeight;
					break;
				}
				// Base plates sit below the box's own bottom corner by fixed CG offsets from Data.
				// Their moment and weight enter the sums just like the frames.
				case AccessoryType.SeriesA6Base:
					AdgravityX[i] = ArrayMdl.Speakers[i].XBotOfBox - Data.A6_BPCGx;
					AdgravityY[i] = ArrayMdl.Speakers[i].YBotOfBox - Data.A6_BPCGy;
					_cgXaxis1 += AdgravityX[i] * Data.A6_BPWeight;
					_cgYaxis1 += AdgravityY[i] * Data.A6_BPWeight;
					TotalClusterWeight += Data.A6_BPWeight;
					break;
				case AccessoryType.A8BasePlate:
					AdgravityX[i] = ArrayMdl.Speakers[i].XBotOfBox - Data.A8_BPCGx;
					AdgravityY[i] = ArrayMdl.Speakers[i].YBotOfBox - Data.A8_BPCGy;
					_cgXaxis1 += AdgravityX[i] * Data.A8_BPWeight;
					_cgYaxis1 += AdgravityY[i] * Data.A8_BPWeight;
					TotalClusterWeight += Data.A8_BPWeight;
					// hasBasePlate makes TotalWeight use TotalClusterWeight, which includes these
					// accessories.
					hasBasePlate = true;
					break;
				case AccessoryType.A12BasePlate:
					AdgravityX[i] = ArrayMdl.Speakers[i].XBotOfBox - Data.A12_BPCGxA;
					AdgravityY[i] = ArrayMdl.Speakers[i].YBotOfBox - Data.A12_BPCGyA;
					_cgXaxis1 += AdgravityX[i] * Data.A12_BPWeight;
					_cgYaxis1 += AdgravityY[i] * Data.A12_BPWeight;
					TotalClusterWeight += Data.A12_BPWeight;
					break;
				// The SRX906 plate adds weight only, with no moment and no Adgravity position.
				case AccessoryType.SRX906_BasePlate:
					TotalClusterWeight += Data.V20_BPWeight;
					hasBasePlate = true;
					break;
				case AccessoryType.B28_SoundBase:
					AdgravityX[i] = ArrayMdl.Speakers[i].XBotOfBox - Data.B28_GND_CGx;
					AdgravityY[i] = ArrayMdl.Speakers[i].YBotOfBox - Data.B28_GND_CGy;
					_cgXaxis1 += AdgravityX[i] * Data.B28_GND_Weight;
					_cgYaxis1 += AdgravityY[i] * Data.B28_GND_Weight;
					TotalClusterWeight += Data.B28_GND_Weight;
					hasBasePlate = true;
					break;
				case AccessoryType.A12VT:
				{
					float boxBottomX = ArrayMdl.FirstBox.XBotOfBox;
					float boxBottomY = ArrayMdl.FirstBox.YBotOfBox;
					// vtAngle works out to FirstBox's angle minus 15°, in radians.
					float vtAngle = -(-ArrayMdl.FirstBox.ActualPointingAngle + 15f / Data.RadToDeg);
					float vtCos = (float)Math.Cos((double)vtAngle);
					float vtSin = (float)Math.Sin((double)vtAngle);
					float groundFrameX = 0.399f;
					float groundFrameY = 0.194f;
					float rotatedX = groundFrameX * vtCos + groundFrameY * vtSin;
					float rotatedY = -groundFrameX * vtSin + groundFrameY * vtCos;
					// The ground-frame point is the difference between (0.399, 0.194) and its
					// rotation by vtAngle, shifted by fixed offsets from FirstBox's bottom corner.
					BotFrameCGX1 = boxBottomX - 0.249f + (groundFrameX - rotatedX);
					BotFrameCGY1 = boxBottomY - 0.177f + (groundFrameY - rotatedY);
					float vtFrameX = 0.194f;
					float vtFrameY = 0.081f;
					BottomFrameCGX = boxBottomX - vtFrameX * vtCos - vtFrameY * vtSin;
					BottomFrameCGY = boxBottomY + vtFrameX * vtSin - vtFrameY * vtCos;
					BotFrameCGX2 = BottomFrameCGX;
					BotFrameCGY2 = BottomFrameCGY;
					// The VT ground frame is counted twice plus one VT frame, all measured from
					// FirstBox whatever box carries the accessory.
					_cgXaxis1 += BotFrameCGX1 * 2f * Data.A12_VT_GND_FrameWeight + BotFrameCGX2 * Data.A12_VT_FrameWeight;
					_cgYaxis1 += BotFrameCGY1 * 2f * Data.A12_VT_GND_FrameWeight + BotFrameCGY2 * Data.A12_VT_FrameWeight;
					TotalClusterWeight += 2f * Data.A12_VT_GND_FrameWeight + Data.A12_VT_FrameWeight;
					break;
				}
				case AccessoryType.Series28VT:
					// One CG point, at a fixed offset from FirstBox's bottom corner, carries both
					// ground frames and the V28 VT frame.
					BotFrameCGX1 = ArrayMdl.FirstBox.XBotOfBox - 0.3803f;
					BotFrameCGY1 = ArrayMdl.FirstBox.YBotOfBox - 0.0613f;
					_cgXaxis1 += BotFrameCGX1 * (2f * Data.A12_VT_GND_FrameWeight + Data.V28_VT_FrameWeight);
					_cgYaxis1 += BotFrameCGY1 * (2f * Data.A12_VT_GND_FrameWeight + Data.V28_VT_FrameWeight);
					TotalClusterWeight += 2f * Data.A12_VT_GND_FrameWeight + Data.V28_VT_FrameWeight;
					hasBasePlate = true;
					break;
				case AccessoryType.SRX906_BasePlate_LA:
					AdgravityX[i] = ArrayMdl.Speakers[i].XBotOfBox - Data.SRX906_BPCGx;
					AdgravityY[i] = ArrayMdl.Speakers[i].YBotOfBox - Data.SRX906_BPCGy;
					_cgXaxis1 += AdgravityX[i] * Data.SRX906_BPWeight;
					_cgYaxis1 += AdgravityY[i] * Data.SRX906_BPWeight;
					TotalClusterWeight += Data.SRX906_BPWeight;
					hasBasePlate = true;
					break;
				case AccessoryType.SRX910_BasePlate_LA:
					AdgravityX[i] = ArrayMdl.Speakers[i].XBotOfBox - Data.SRX910_BPCGx;
					AdgravityY[i] = ArrayMdl.Speakers[i].YBotOfBox - Data.SRX910_BPCGy;
					_cgXaxis1 += AdgravityX[i] * Data.SRX910_BPWeight;
					_cgYaxis1 += AdgravityY[i] * Data.SRX910_BPWeight;
					TotalClusterWeight += Data.SRX910_BPWeight;
					hasBasePlate = true;
					break;
				case AccessoryType.B18_S_SoundBase:
					AdgravityX[i] = ArrayMdl.Speakers[i].XBotOfBox - Data.B1_GND_CGx;
					AdgravityY[i] = ArrayMdl.Speakers[i].YBotOfBox - Data.B1_GND_CGy;
					_cgXaxis1 += AdgravityX[i] * Data.B1_GND_Weight;
					_cgYaxis1 += AdgravityY[i] * Data.B1_GND_Weight;
					TotalClusterWeight += Data.B1_GND_Weight;
					hasBasePlate = true;
					break;
				}
				// Fly bars add BottomFrameWeight to the total but no moment.
				if (ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.A12_SoundBaseFlyBar || ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.A8_SoundBaseFlyBar || ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.A6_SoundBaseFlyBar || ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.B28_S_FlyBar || ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.B28_T_FlyBar || ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.B18_S_FlyBar || ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.B18_T_FlyBar)
				{
					TotalClusterWeight += BottomFrameWeight;
				}
			}
			string compressionMessage = "";
			// Only Bracket28, Bracket25Q and Bracket25OutL carry a compression chain. It runs from
			// a start point near the top frame to pick point 14, which the bottom-rigging section
			// above must already have set.
			if (RiggingBot == Rigging.Bracket28 || RiggingBot == Rigging.Bracket25Q || RiggingBot == Rigging.Bracket25OutL)
			{
				float heightOffset;
				float startX;
				float startY;
				if (RiggingBot == Rigging.Bracket28)
				{
					// The start point is the bar offset moved 0.546 further back and raised 0.08.
					// At ExtBarPos 1 the depth is −0.403 − 0.546 = −0.949.
					float depthOffset = -(0.403f - (ExtBarPos - 1) * 0.0762f) - 0.546f;
					heightOffset = 0.08f;
					startX = depthOffset * _apa1Cos + heightOffset * _apa1Sin;
					startY = -depthOffset * _apa1Sin + heightOffset * _apa1Cos;
				}
				else if (RiggingBot == Rigging.Bracket25Q || RiggingBot == Rigging.Bracket25OutL)
				{
					// At ExtBarPos 1 the depth is −0.457 − 0.756 = −1.213, raised 0.095.
					float depthOffset = -(0.457f - (ExtBarPos - 1) * 0.0635f) - 0.756f;
					heightOffset = 0.095f;
					startX = depthOffset * _apa1Cos + heightOffset * _apa1Sin;
					startY = -depthOffset * _apa1Sin + heightOffset * _apa1Cos;
				}
				else
				{
					startX = THX[9];
					startY = THY[9];
				}
				float dx = THX[14] - startX;
				float dy = THY[14] - startY;
				// A zero span, with the start point on hole 14, divides by zero in every ratio
				// below.
				float length = (float)Math.Sqrt((double)(dx * dx + dy * dy));
				float chainStart = 0.3048f;
				float bagOffset = 0.8382f;
				float weightPerLength = 1.06f;
				float totalChainWeight = 18.14388f;
				float endWeight = 1.9504672f;
				float bagPoint = 0.8382f;
				float endOffset = 0.329f;
				// Bracket28 and Bracket25OutL use the lighter set of chain figures, with shorter
				// offsets for the bag and end masses.
				if (RiggingBot == Rigging.Bracket28 || RiggingBot == Rigging.Bracket25OutL)
				{
					bagOffset = 0.317f;
					weightPerLength = 0.47f;
					totalChainWeight = 7.257552f;
					endWeight = 1.5422299f;
					bagPoint = 0.317f;
					endOffset = 0.253f;
				}
				// The chain is split into three masses on the line from the start point to hole
				// 14, each placed a set distance back from hole 14. The hanging part sits at
				// midDistance, the rest at bagPoint and the end at endOffset. Example with the
				// defaults and a 2.0 span: freeLength = 2.0 − 0.3048 − 0.8382 = 0.857,
				// hangingWeight = 1.06 × 0.857 ≈ 0.908, placed 1.5715 back from hole 14.
				float freeLength = length - chainStart - bagOffset;
				float midDistance = freeLength / 2f + chainStart + bagOffset;
				float hangingWeight = weightPerLength * freeLength;
				// hangingWeight + restWeight always equals totalChainWeight, so the cluster total
				// grows by totalChainWeight + endWeight whatever the span. That is 18.14388 +
				// 1.9504672 ≈ 20.09 with the defaults; only the CG moves with the span.
				float restWeight = totalChainWeight - hangingWeight;
				// ratio is the fraction of the way from the start point to hole 14 at which a mass
				// sits, since each mass is placed a set distance back from hole 14. In the 2.0
				// example, (2.0 − 1.5715) / 2.0 ≈ 0.214.
				float ratio = (length - midDistance) / length;
				float pointX = startX + ratio * dx;
				float pointY = startY + ratio * dy;
				_cgXaxis1 += pointX * hangingWeight;
				_cgYaxis1 += pointY * hangingWeight;
				ratio = (length - bagPoint) / length;
				// ratio drops below 0.1 once the span is shorter than bagPoint / 0.9, e.g. 0.8382
				// / 0.9 ≈ 0.931 with the defaults. The mass is still added; only the message is
				// set.
				if (ratio < 0.1f)
				{
					compressionMessage = "Array is not long enough for compression mode.";
				}
				pointX = startX + ratio * dx;
				pointY = startY + ratio * dy;
				_cgXaxis1 += pointX * restWeight;
				_cgYaxis1 += pointY * restWeight;
				ratio = (length - endOffset) / length;
				pointX = startX + ratio * dx;
				pointY = startY + ratio * dy;
				_cgXaxis1 += pointX * endWeight;
				_cgYaxis1 += pointY * endWeight;
				TotalClusterWeight += hangingWeight + restWeight + endWeight;
				ratio = (length - bagOffset) / length;
				// The point bagOffset back from hole 14 is kept in Xbag/Ybag; this method does not
				// read them again.
				Xbag = startX + ratio * dx;
				Ybag = startY + ratio * dy;
			}
			if (CableWeight > 0f)
			{
				// GetCableConnection must run first; it supplies XcableR. The cable's Y is the
				// difference of the mapping's bottom and top vertical distances.
				GetCableConnection();
				_cgXaxis1 += XcableR * CableWeight;
				_cgYaxis1 += (_lac.MappingVM.BottomVerDist.Value - _lac.MappingVM.TopVerDist.Value) * CableWeight;
				TotalClusterWeight += CableWeight;
			}
			// This turns the moment sums into the CG position. TotalClusterWeight must by now
			// include every weight whose moment was added above. A zero total gives NaN or
			// infinity.
			_cgXaxis1 /= TotalClusterWeight;
			_cgYaxis1 /= TotalClusterWeight;
			// From here the CG is a position, and these copies give the chart its CG point.
			CGXYaxisX1 = _cgXaxis1;
			CGXYaxisY1 = _cgYaxis1;
			// The CG line is drawn vertically from the CG up to TopCGChart.
			CGXYaxisX2 = CGXYaxisX1;
			CGXYaxisY2 = TopCGChart;
			// The front point starts invalid and the rear valid; the rules below change each.
			bool frontPointValid = false;
			bool rearPointValid = true;
			// Ground stacks always use hole 1.
			TFrRPHoleChoice = ((ClusterType != ClusterType.GroundStack) ? FrontRigPoint : 1);
			if (RiggingTop != Rigging.ArrayFrame || TFrRPHoleChoice <= 11)
			{
				// An ArrayFrame allows front holes up to 11, and a SubFrame with bottom rigging up
				// to 6; anything else leaves the front point invalid.
				frontPointValid = !(RiggingTop == Rigging.SubFrame && RiggingBot > Rigging.NoRigging && TFrRPHoleChoice > 6);
			}
			TRrRPHoleChoice = 1;
			TRrRPHoleChoice = ((ClusterType != ClusterType.GroundStack) ? RearRigPoint : 1);
			// An SF top hanging alone allows rear choices up to 7. With an SF bottom, choices 8 to
			// 11 are invalid, while 12 and above stay valid and reach the holes from index 11 on.
			if (RiggingTop == Rigging.NoRigging)
			{
				rearPointValid = false;
			}
			else if (RiggingTop == Rigging.ArrayFrame && RiggingBot == Rigging.NoRigging && TRrRPHoleChoice > 11)
			{
				rearPointValid = false;
			}
			else if (RiggingTop == Rigging.SubFrame)
			{
				if (RiggingBot == Rigging.NoRigging && TRrRPHoleChoice > 7)
				{
					rearPointValid = false;
				}
				if (RiggingBot == Rigging.SubFrame && TRrRPHoleChoice > 7 && TRrRPHoleChoice < 12)
				{
					rearPointValid = false;
				}
			}
			else if (RiggingTop == Rigging.A8ExtBarFr || RiggingTop == Rigging.A8ExtBarSide)
			{
				if (ExtBarLocation == 1)
				{
					// With the bar at location 1 the hole numbering runs the other way. 16 − n
					// maps holes 1..15 onto 15..1, and the front and rear choices swap, so
					// FrontRigPoint 3 becomes rear hole 13.
					TRrRPHoleChoice = 16 - FrontRigPoint;
					TFrRPHoleChoice = 16 - RearRigPoint;
					if (RiggingBot == Rigging.SingleAngledTS)
					{
						TFrRPHoleChoice = TRrRPHoleChoice;
					}
				}
			}
			FrontRigPointaxisX1 = (FrontRigPointaxisY1 = 0f);
			FrontRigPointaxisX2 = (FrontRigPointaxisY2 = 0f);
			float frontX = 0f;
			float frontY = 0f;
			float rearX = 0f;
			float rearY = 0f;
			if (frontPointValid)
			{
				if (!DualORQuadPoint)
				{
					// Single-point mode uses 10 as the front X; in dual or quad mode the 1-based
					// hole choice indexes THX.
					frontX = 10f;
				}
				else if (TFrRPHoleChoice > 0)
				{
					frontX = ((ClusterType != ClusterType.GroundStack) ? THX[TFrRPHoleChoice - 1] : 0f);
				}
				if (TFrRPHoleChoice > 0)
				{
					frontY = ((ClusterType != ClusterType.GroundStack) ? THY[TFrRPHoleChoice - 1] : 0f);
				}
				// Single-bar and stack tops ignore the hole choice and put the front point at
				// their own bar, replacing whatever frontX and frontY held.
				if (RiggingTop == Rigging.SingleAngledTF || RiggingTop == Rigging.SingleAngledTS)
				{
					float barX = _xb3[0];
					float barY = _yb3[0];
					if (ArrayMdl.FirstBox.Type == BoxTypes.Box906LAxl)
					{
						float angle = ArrayMdl.Speakers[0].ActualPointingAngle;
						float cos = (float)Math.Cos((double)angle);
						float sin = (float)Math.Sin((double)angle);
						float offsetX = -0.3673f;
						float offsetY = 0.003f;
						// For a 906LAxl first box the bar is the local offset (−0.3673, 0.003)
						// rotated by box 0's angle, the same point the top-frame CG branch uses.
						barX = offsetX * cos + offsetY * sin - 0.00635f;
						barY = -offsetX * sin + offsetY * cos;
					}
					frontX = barX + 0.024f;
					frontY = barY + 0.185f;
				}
				else if (RiggingTop == Rigging.SeriesAFlat)
				{
					float barX = _xb3[0];
					float barY = _yb3[0];
					if (ArrayMdl.FirstBox.Type == BoxTypes.B15_SubBase)
					{
						float angle = ArrayMdl.Speakers[0].ActualPointingAngle;
						float cos = (float)Math.Cos((double)angle);
						float sin = (float)Math.Sin((double)angle);
						float offsetX = -0.2848f;
						float offsetY = 0.003f;
						barX = offsetX * cos + offsetY * sin - 0.002f;
						barY = -offsetX * sin + offsetY * cos;
					}
					frontX = barX + 0.017f;
					frontY = barY + 0.09f;
				}
				else if (RiggingTop == Rigging.MultipleAngledTStack)
				{
					frontX = 0.024f;
					frontY = 0.185f;
				}
				else if (RiggingTop == Rigging.SeriesA8Stack)
				{
					frontX = 0.02f;
					frontY = 0.09f;
				}
				else if (RiggingTop == Rigging.V28MultiFrame)
				{
					frontX = _xb3[0] / 2f;
					frontY = _yb3[0] + 0.15f;
				}
				FrontRigPointaxisX1 = frontX;
				FrontRigPointaxisY1 = frontY;
				FrontRigPointaxisX2 = FrontRigPointaxisX1;
			}
			else
			{
				// An invalid front point is placed at 20 on both axes.
				FrontRigPointaxisY1 = (FrontRigPointaxisX1 = (FrontRigPointaxisX2 = (FrontRigPointaxisY2 = 20f)));
			}
			// Ground stacks end both rig-point lines at 20 instead of TopCGChart, also replacing
			// the 20 already set for an invalid point.
			FrontRigPointaxisY2 = ((ClusterType == ClusterType.GroundStack) ? 20f : TopCGChart);
			RearRigPointaxisX1 = (RearRigPointaxisY1 = 0f);
			RearRigPointaxisX2 = (RearRigPointaxisY2 = 0f);
			if (rearPointValid)
			{
				if (!DualORQuadPoint)
				{
					// Single-point mode puts the rear marker at (10, 10), matching the front
					// marker's 10.
					rearX = 10f;
					rearY = 10f;
				}
				else
				{
					if (ClusterType == ClusterType.GroundStack)
					{
						rearX = 0f;
						rearY = 0f;
					}
					else
					{
						// The rear choice is 1-based, so holeIndex is one less.
						int holeIndex = TRrRPHoleChoice - 1;
						if (RiggingTop == Rigging.V25ExtBarFr || RiggingTop == Rigging.V25ExtBarSide || RiggingTop == Rigging.V25ScoopFR)
						{
							rearX = THX[holeIndex];
							rearY = THY[holeIndex];
							if (ArrayMdl.FirstBox.Type == BoxTypes.V25CV && _lac.ConfigVM.PullBackOptions.ModelValue == PullBackOption.PBout)
							{
								rearX = THX[14];
								rearY = THY[14];
							}
						}
						else if (RiggingTop == Rigging.A8ExtBarFr || RiggingTop == Rigging.A8ExtBarSide || RiggingTop == Rigging.SingleAngledTS || RiggingTop == Rigging.A6MultiFrame)
						{
							// Choices outside 0..15 fall back to hole 15 for these frames.
							if (TRrRPHoleChoice > 15 || TRrRPHoleChoice < 0)
							{
								TRrRPHoleChoice = 15;
							}
							holeIndex = TRrRPHoleChoice - 1;
							rearX = THX[holeIndex];
							rearY = THY[holeIndex];
							// A single-angled TS or SeriesAFlat bottom moves the rear point from
							// the hole to the last box's bar at _xb4/_yb4.
							if (RiggingBot == Rigging.SingleAngledTS)
							{
								int lastIndex = ArrayMdl.NumBoxes - 1;
								rearX = _xb4[lastIndex] - 0.032f;
								rearY = _yb4[lastIndex] + 0.185f;
							}
							else if (RiggingBot == Rigging.SeriesAFlat)
							{
								int lastIndex = ArrayMdl.NumBoxes - 1;
								rearX = _xb4[lastIndex] - 0.025f;
								rearY = _yb4[lastIndex] + 0.075f;
							}
						}
						else if (RiggingTop == Rigging.SeriesAFlat && RiggingBot == Rigging.SeriesAFlat)
						{
							int lastIndex = ArrayMdl.NumBoxes - 1;
							rearX = _xb4[lastIndex] - 0.025f;
							rearY = _yb4[lastIndex] + 0.075f;
						}
						else
						{
							if (RiggingTop == Rigging.V25ExtBarFr || RiggingTop == Rigging.V25ExtBarSide || RiggingTop == Rigging.V25ScoopFR || RiggingTop == Rigging.A12ExtBarFr || RiggingTop == Rigging.A12ExtBarSide || RiggingTop == Rigging.A12AxialATsingle || RiggingTop == Rigging.A12ExtBarATsingle || RiggingTop == Rigging.SingleAngledTF)
							{
								// A12 tops and the single-angled TF read the chosen hole directly,
								// with no limit check, and a TF bottom then moves the point to the
								// last box's bar.
								rearX = THX[holeIndex];
								rearY = THY[holeIndex];
								if (RiggingBot == Rigging.SingleAngledTF)
								{
									int lastIndex = ArrayMdl.NumBoxes - 1;
									rearX = _xb4[lastIndex] - 0.032f;
									rearY = _yb4[lastIndex] + 0.185f;
								}
							}
							else if (RiggingTop == Rigging.MultipleAngledTStack)
							{
								rearX = _xb3[0] - 0.032f;
								rearY = _yb3[0] + 0.185f;
							}
							else if (RiggingTop == Rigging.SeriesA8Stack)
							{
								rearX = _xb3[0] - 0.022f;
								rearY = _yb3[0] + 0.08f;
							}
							else
							{
								// Choices past the frame's hole count put the rear point at the
								// origin.
								int holeLimit = 15;
								if (RiggingTop == Rigging.A8MultiFrame)
								{
									holeLimit = 22;
								}
								else if (RiggingTop == Rigging.A6MultiFrame)
								{
									holeLimit = 30;
								}
								else if (RiggingTop == Rigging.Series15ExtBarArrayFr || RiggingTop == Rigging.Series15ExtBarArraySide)
								{
									holeLimit = 18;
								}
								else if (RiggingBot == Rigging.Bracket25InR)
								{
									// Bracket25InR keeps the limit of 15 and sends the rear point
									// to pick point 14, but only when the choice is 15 or less.
									holeIndex = 14;
								}
								else if (FrameTop == FrameCtrlType.A12Frame)
								{
									holeLimit = 20;
								}
								if (TRrRPHoleChoice <= holeLimit)
								{
									rearX = THX[holeIndex];
									rearY = THY[holeIndex];
								}
								else
								{
									rearX = 0f;
									rearY = 0f;
								}
								if (RiggingTop == Rigging.A8MultiFrame && RiggingBot == Rigging.SingleAngledTS)
								{
									int lastIndex = ArrayMdl.NumBoxes - 1;
									rearX = _xb4[lastIndex] - 0.035f;
									rearY = _yb4[lastIndex] + 0.18f;
								}
							}
							// A V25CV with pull-back out always uses the pick point at index 14.
							if (ArrayMdl.FirstBox.Type == BoxTypes.V25CV && _lac.ConfigVM.PullBackOptions.ModelValue == PullBackOption.PBout)
							{
								rearX = THX[14];
								rearY = THY[14];
							}
						}
					}
					if (RiggingBot == Rigging.B6Forklift)
					{
						// Only in dual or quad mode does a B6Forklift bottom replace the rear
						// point. It uses a fixed offset from the last box's _xb4/_yb4, rotated by
						// that box's inclination.
						int lastIndex = ArrayMdl.NumBoxes - 1;
						float inclinationAngle = ArrayMdl.LastBox.InclinationAngle;
						// The inclination is capped at 38° before conversion to radians.
						if (inclinationAngle > 38f)
						{
							inclinationAngle = 38f;
						}
						inclinationAngle *= DegToRad;
						float inclinationCos = (float)Math.Cos((double)inclinationAngle);
						float inclinationSin = (float)Math.Sin((double)inclinationAngle);
						rearX = _xb4[lastIndex] + (Data.SRX_PB_Ax * inclinationCos + Data.SRX_PB_Ay * inclinationSin);
						rearY = _yb4[lastIndex] + (-Data.SRX_PB_Ax * inclinationSin + Data.SRX_PB_Ay * inclinationCos);
					}
				}
				RearRigPointaxisX1 = rearX;
				RearRigPointaxisY1 = rearY;
				RearRigPointaxisX2 = RearRigPointaxisX1;
			}
			else
			{
				// An invalid rear point is placed at 20 on both axes, like the front.
				RearRigPointaxisX1 = (RearRigPointaxisX2 = 20f);
				RearRigPointaxisY1 = (RearRigPointaxisY2 = 20f);
			}
			RearRigPointaxisY2 = ((ClusterType == ClusterType.GroundStack) ? 20f : TopCGChart);
			float singleX = 0f;
			float singleY = 0f;
			if (ClusterType == ClusterType.GroundStack)
			{
				singleX = (singleY = 0f);
			}
			else
			{
				// The single point shares the CG's X; only its Y is found from the holes.
				singleX = _cgXaxis1;
				// For A12/A8 boxes the single point is where the vertical through the CG crosses
				// the line from upper hole to hole 0. If that fraction is not positive, the
				// segment from the lower hole to the upper hole is used.
				if (LACUtilities.Helper.IsOneOf(ArrayMdl.BoxZero.Type, BoxTypes.Box906, BoxTypes.BoxSRX906, BoxTypes.Box906LA, BoxTypes.Box906LAxl))
				{
					// By default the line runs through holes 9 and 19. A12 bar-front and AT-single
					// tops use 10, and A8 bars use 6, or 8 at location 1, with 14 as the lower
					// hole.
					int upperHole = 9;
					int lowerHole = 19;
					if (RiggingTop == Rigging.A12ExtBarFr || RiggingTop == Rigging.A12AxialATsingle || RiggingTop == Rigging.A12ExtBarATsingle)
					{
						upperHole = 10;
					}
					else if (RiggingTop == Rigging.A8ExtBarFr || RiggingTop == Rigging.A8ExtBarSide)
					{
						upperHole = 6;
						if (ExtBarLocation == 1)
						{
							upperHole = 8;
						}
						lowerHole = 14;
					}
					PointF upperHolePoint = new PointF(THX[upperHole], THY[upperHole]);
					PointF hole0Point = new PointF(THX[0], THY[0]);
					PointF lowerHolePoint = new PointF(THX[lowerHole], THY[lowerHole]);
					PointF cgVerticalTop = new PointF(_cgXaxis1, 0f);
					PointF cgVerticalBottom = new PointF(_cgXaxis1, -10f);
					double fraction;
					// The code then uses fraction as the position along the first segment, from
					// its start point toward its end point, to interpolate the Y.
					Util.LineSLineS(upperHolePoint, hole0Point, cgVerticalTop, cgVerticalBottom, out fraction);
					if (fraction > 0.0)
					{
						singleY = (float)(upperHolePoint.Y + fraction * (hole0Point.Y - upperHolePoint.Y));
					}
					else
					{
						Util.LineSLineS(lowerHolePoint, upperHolePoint, cgVerticalTop, cgVerticalBottom, out fraction);
						singleY = (float)(lowerHolePoint.Y + fraction * (upperHolePoint.Y - lowerHolePoint.Y));
					}
				}
				else
				{
					// Other frames take the line through holes 0 and 5 at the CG's X. Holes (0,
					// 0.1) and (−0.5, 0.15) give slope −0.1, so at X −0.2 the Y is 0.12. Equal X
					// for the two holes gives an infinite slope.
					float slope = (THY[5] - THY[0]) / (THX[5] - THX[0]);
					singleY = slope * singleX + THY[0] - slope * THX[0];
				}
			}
			float singleX2 = singleX;
			SinglePointaxisX1 = (SinglePointaxisY1 = 0f);
			SinglePointaxisX2 = (SinglePointaxisY2 = 0f);
			// The single-point line is drawn only in single-point mode; otherwise its ends stay at
			// the origin.
			if (!DualORQuadPoint)
			{
				SinglePointaxisX1 = singleX;
				SinglePointaxisY1 = singleY;
				SinglePointaxisX2 = singleX2;
				SinglePointaxisY2 = TopCGChart;
			}
			// Without rigging the CG itself is the front limit.
			float frontLimitX = ((RiggingTop != Rigging.NoRigging) ? THX[0] : CGXYaxisX1);
			// arrayWeight counts boxes, frames and one DF weight for each DF box.
			// TotalClusterWeight also holds the other accessories, the chain and the cable.
			float arrayWeight = ELRITRA.RiggingArrayModel.ArrayWt(ArrayMdl, Data) + FrameWeight;
			for (int i = 0; i < ArrayMdl.NumBoxes; i++)
			{
				if (ArrayMdl.Speakers[i].Accessory.Value == AccessoryType.DF)
				{
					arrayWeight += Data.V20_DFWeight;
				}
			}
			// Brackets, the A12 fly bar and base plates use the full cluster total; otherwise
			// boxes, frames, DFs and cable.
			TotalWeight = ((RiggingBot == Rigging.Bracket28 || RiggingBot == Rigging.Bracket25Q || RiggingBot == Rigging.A12_Axial_FlyBar || hasBasePlate) ? TotalClusterWeight : (arrayWeight + CableWeight));
			if (ClusterType == ClusterType.GroundStack)
			{
				// Horizontal clusters report the boxes alone.
				TotalWeight = ELRITRA.RiggingArrayModel.ArrayWt(ArrayMdl, Data);
			}
			if (ClusterType == ClusterType.Flown || ClusterType == ClusterType.GroundStack)
			{
				// These are horizontal distances from the CG to each rig point. XFrontToCG and
				// XRearToCG keep them only in dual or quad mode.
				float frontDistance = Math.Abs(frontX - _cgXaxis1);
				float rearDistance = Math.Abs(_cgXaxis1 - rearX);
				float pointDistance = frontDistance + rearDistance;
				DivWeight = TotalWeight;
				DivWeight = (UnitsFeet ? TotalWeight : (TotalWeight / 2.2046f));
				DivWeight /= pointDistance;
				XFrontToCG = (DualORQuadPoint ? frontDistance : 0f);
				XRearToCG = (DualORQuadPoint ? rearDistance : 0f);
				// In dual- or quad-point mode DivWeight is TotalWeight spread over XFrameLength;
				// in single-point mode it is 0.
				DivWeight = (DualORQuadPoint ? (TotalWeight / XFrameLength) : 0f);
			}
			ErrCGMessage = "";
			if (ClusterType == ClusterType.GroundStack)
			{
				// Ground stacks report a fixed black message and skip the hanging-point checks.
				PointLoadMessage.Value = "Ground Supported";
				PointLoadMessage.Color = LACUtilities.ColorUtility.Instance.GetDrawingColor("BlackColor");
				PointLoadMessage.Enabled = true;
			}
			else if (!DualORQuadPoint)
			{
				float rearLimitX;
				if (RiggingTop == Rigging.SubFrame)
				{
					// The rear limit is the rearmost hole of the chosen top, indexed by the
					// layouts above. It is hole 5 for an SF, 8 for V25AFT, 10 for V25 bars and
					// V20AFT, 13 for V20 bars, 5 or 7 for FT, 19 for A12, 14 for A8 bars, 21, 29
					// or 17 for the multi and Series15 frames, and 10 otherwise.
					rearLimitX = THX[5];
				}
				else if (RiggingTop == Rigging.NoRigging)
				{
					rearLimitX = CGXYaxisX1;
				}
				else if (RiggingTop == Rigging.V25AFT)
				{
					rearLimitX = THX[8];
				}
				else if (RiggingTop >= Rigging.V25ExtBarFr && RiggingTop <= Rigging.V25ScoopRR)
				{
					rearLimitX = THX[10];
				}
				else if (RiggingTop == Rigging.V20AFT)
				{
					rearLimitX = THX[10];
				}
				else if (RiggingTop >= Rigging.V20ExtBarFr && RiggingTop <= Rigging.V20AFTRRxl)
				{
					rearLimitX = THX[13];
				}
				else if (RiggingTop == Rigging.V20FTFR)
				{
					rearLimitX = THX[5];
				}
				else if (RiggingTop >= Rigging.V20FTRR && RiggingTop <= Rigging.V20FTFSxl)
				{
					rearLimitX = THX[7];
				}
				else if ((RiggingTop >= Rigging.A12ExtBarFr && RiggingTop <= Rigging.A12AxialATsingle) || RiggingTop == Rigging.A12ExtBarATsingle)
				{
					rearLimitX = THX[19];
				}
				else if (RiggingTop == Rigging.A8ExtBarFr || RiggingTop == Rigging.A8ExtBarSide)
				{
					rearLimitX = THX[14];
				}
				else if (RiggingTop == Rigging.A8MultiFrame)
				{
					rearLimitX = THX[21];
				}
				else if (RiggingTop == Rigging.A6MultiFrame)
				{
					rearLimitX = THX[29];
				}
				else if (RiggingTop == Rigging.Series15ExtBarArrayFr)
				{
					// With the bar at location 1 the front and rear limits swap.
					rearLimitX = THX[17];
					if (ExtBarLocation == 1)
					{
						rearLimitX = frontLimitX;
						frontLimitX = THX[17];
					}
				}
				else if (RiggingTop == Rigging.Series15ExtBarArraySide)
				{
					rearLimitX = THX[17];
					if (ExtBarLocation == 1)
					{
						rearLimitX = frontLimitX;
						frontLimitX = THX[17];
					}
				}
				else
				{
					rearLimitX = THX[10];
				}
				// Single-bar systems are checked later by sampling the CG around the array angle.
				if (RiggingTop != Rigging.SingleAngledTF && RiggingTop != Rigging.SingleAngledTS && RiggingTop != Rigging.SeriesAFlat)
				{
					// A CG strictly between the two limits is valid. With the generic layouts at
					// angle 0, holes run toward negative X, so the front limit is the larger
					// value.
					if (CGXYaxisX1 < frontLimitX && CGXYaxisX1 > rearLimitX)
					{
						SetPointLoadMessage("");
					}
					else if ((RiggingTop == Rigging.A8MultiFrame || RiggingTop == Rigging.A6MultiFrame) && !bRevTopFrNo)
					{
						// The non-reversed multi frames number their holes the other way, so their
						// limits are tested in the opposite order.
						if (CGXYaxisX1 > frontLimitX && CGXYaxisX1 < rearLimitX)
						{
							SetPointLoadMessage("");
						}
						else
						{
							SetPointLoadMessage("Invalid CG Location");
						}
					}
					else if (RiggingTop != Rigging.NoRigging)
					{
						SetPointLoadMessage("Invalid CG Location");
					}
				}
				ErrCGMessage = PointLoadMessage.Value;
			}
			else if (RiggingTop == Rigging.NoRigging)
			{
				// Without top rigging in dual or quad mode the message keeps its text but turns
				// red, and no CG error is recorded.
				PointLoadMessage.Color = LACUtilities.ColorUtility.Instance.GetDrawingColor("RedColor");
				PointLoadMessage.Enabled = true;
				ErrCGMessage = "";
			}
			else
			{
				if (RiggingTop == Rigging.SingleAngledTF && RiggingBot == Rigging.SingleAngledTF)
				{
					// Single-angled tops with a matching bottom check the CG against the chart rig
					// points set above rather than against the hole positions.
					frontX = FrontRigPointaxisX1;
					rearX = RearRigPointaxisX1;
				}
				else if (RiggingTop == Rigging.SingleAngledTS && RiggingBot == Rigging.SingleAngledTS)
				{
					frontX = FrontRigPointaxisX1;
					rearX = RearRigPointaxisX1;
				}
				if (RiggingTop == Rigging.A8ExtBarFr || RiggingTop == Rigging.A8ExtBarSide)
				{
					frontX = FrontRigPointaxisX1;
					rearX = RearRigPointaxisX1;
					if (ExtBarLocation == 1 && RiggingBot != Rigging.SingleAngledTS)
					{
						frontX = RearRigPointaxisX1;
						rearX = FrontRigPointaxisX1;
					}
				}
				// The arguments go rearX, then the CG, then frontX. The A8 swap above keeps that
				// order when the bar sits at location 1.
				if (!MathHelper.InRange(rearX, _cgXaxis1, frontX))
				{
					SetPointLoadMessage("Invalid CG Location");
					ErrCGMessage = PointLoadMessage.Value;
				}
				else
				{
					PointLoadMessage.Value = "";
				}
			}
			// The push-force flag is cleared on every run that reaches this point and set only by
			// the ground-stack checks below.
			bPushForce = false;
			if (ClusterType == ClusterType.GroundStack)
			{
				// The push height is capped at the height of the first box's bottom.
				float pushHeight = Data.Hpush;
				if (pushHeight > -ArrayMdl.FirstBox.YBotOfBox)
				{
					pushHeight = -ArrayMdl.FirstBox.YBotOfBox;
				}
				// cgHeight is the CG's height above the ground at the first box's bottom:
				// YBotOfBox −0.8 with a CG Y of 0.2 gives 1.0.
				float cgHeight = -ArrayMdl.FirstBox.YBotOfBox + CGXYaxisY1;
				ErrCGMessage = "";
				// The push-force checks apply only above a total weight of 25.
				if (TotalWeight > 25f)
				{
					switch (RiggingBot)
					{
					case Rigging.ArrayFrame:
					case Rigging.SubFrame:
					{
						// The CG must lie between the ground frame's back corner 3 and front
						// corner 1; otherwise the error is set.
						if (CGXYaxisX1 < GroundFrameX3 || CGXYaxisX1 > GroundFrameX1)
						{
							SetCGErrorMsg("Invalid CG Location");
							// Returning here skips everything after the ground checks. That
							// includes message propagation, the load checks, CalcBoxes and the
							// image update, so whatever those compute stays as it was.
							return;
						}
						float rearDistance = CGXYaxisX1 - GroundFrameX3;
						float frontDistance = GroundFrameX1 - CGXYaxisX1;
						float minDistance = ((rearDistance < frontDistance) ? rearDistance : frontDistance);
						// Amin is in degrees. With minDistance 0.3 and cgHeight 1.0, atan(0.3 /
						// 1.13) ≈ 14.9°, below 16. Ft is the force at pushHeight whose moment
						// matches weight × minDistance: 0.3 × 200 / 1.5 = 40.
						Amin = (float)(Math.Atan((double)(minDistance / (cgHeight + 0.13f))) / DegToRad);
						Ft = minDistance * TotalWeight / pushHeight;
						// With bPushNew both conditions must hold; otherwise either one sets the
						// flag.
						if (bPushNew)
						{
							if (Amin < 16f && Ft < Data.Fpush)
							{
								bPushForce = true;
							}
						}
						else if (Amin < 16f)
						{
							bPushForce = true;
						}
						else if (Ft < Data.Fpush)
						{
							bPushForce = true;
						}
						break;
					}
					case Rigging.V25AFT:
					case Rigging.V25ExtBarFr:
					case Rigging.V25ExtBarRR:
					case Rigging.V25ExtBarSide:
					case Rigging.V25ScoopRR:
						// The other families pass the same push height and CG height to their own
						// CheckPushForce helpers.
						CheckPushForceV25(pushHeight, cgHeight);
						break;
					case Rigging.V20AFT:
					case Rigging.V20ExtBarFr:
					case Rigging.V20ExtBarRR:
					case Rigging.V20ExtBarSide:
					case Rigging.V20AFTRRxl:
						CheckPushForceV20(pushHeight, cgHeight);
						break;
					case Rigging.A8AdjustableSeries15:
						CheckPushForceV20_BP(pushHeight, cgHeight);
						break;
					case Rigging.A12_Axial_FlyBar:
						CheckPushForceA12(pushHeight, cgHeight);
						break;
					case Rigging.A8Adjustable:
						CheckPushForceA12_BP(pushHeight, cgHeight);
						break;
					case Rigging.NoRigging:
						// Without bottom rigging, the first box's type picks the helper. A type
						// not listed runs no push-force check.
						if (ArrayMdl.FirstBox.Type == BoxTypes.B15_SubBase || ArrayMdl.FirstBox.Type == BoxTypes.B15_SubBase_Mid || ArrayMdl.FirstBox.Type == BoxTypes.B15_SubBase_Round || ArrayMdl.FirstBox.Type == BoxTypes.B15_SubBase_R15Ring)
						{
							CheckPushForceB15(pushHeight, cgHeight);
						}
						else if (ArrayMdl.FirstBox.Type == BoxTypes.Box906LAxl || ArrayMdl.FirstBox.Type == BoxTypes.B18_S_Right || ArrayMdl.FirstBox.Type == BoxTypes.B18_S_Left || ArrayMdl.FirstBox.Type == BoxTypes.B18_S_Round)
						{
							CheckPushForceB18_28(pushHeight, cgHeight);
						}
						else if (ArrayMdl.FirstBox.Type == BoxTypes.Box218 || ArrayMdl.FirstBox.Type == BoxTypes.Box218_Center)
						{
							CheckPushForceS25(pushHeight, cgHeight);
						}
						else if (ArrayMdl.FirstBox.Type == BoxTypes.BoxA6)
						{
							CheckPushForceA6(pushHeight, cgHeight);
						}
						else if (ArrayMdl.FirstBox.Type == BoxTypes.Box906LA)
						{
							CheckPushForceA8(pushHeight, cgHeight);
						}
						else if (ArrayMdl.FirstBox.Type == BoxTypes.BoxSRX910 || ArrayMdl.FirstBox.Type == BoxTypes.BoxSRX918 || ArrayMdl.FirstBox.Type == BoxTypes.BoxSRX928 || ArrayMdl.FirstBox.Type == BoxTypes.BoxSRX918S)
						{
							CheckPushForceSRX_S(pushHeight, cgHeight);
						}
						else if (ArrayMdl.FirstBox.Type == BoxTypes.BoxSRX906LA || ArrayMdl.FirstBox.Type == BoxTypes.BoxSRX910LA)
						{
							CheckPushForceSRX(pushHeight, cgHeight);
						}
						break;
					case Rigging.B18_S_FlyBar:
					case Rigging.B28_S_FlyBar:
						CheckPushForceB18_28(pushHeight, cgHeight);
						break;
					}
				}
			}
			else
			{
				bPushForce = false;
				if (!DualORQuadPoint)
				{
					float rearLimitX;
					// These limits match the message block above, except that A8 bar tops,
					// A12AxialATsingle and A12ExtBarATsingle with other orientations fall to hole
					// 10 here, and the Series15 limits are not swapped.
					if (RiggingTop == Rigging.SubFrame)
					{
						rearLimitX = THX[5];
					}
					else if (RiggingTop == Rigging.NoRigging)
					{
						rearLimitX = CGXYaxisX1;
					}
					else if (RiggingTop == Rigging.V25AFT)
					{
						rearLimitX = THX[8];
					}
					else if (RiggingTop >= Rigging.V25ExtBarFr && RiggingTop <= Rigging.V25ScoopRR)
					{
						rearLimitX = THX[10];
					}
					else if (RiggingTop == Rigging.V20AFT)
					{
						rearLimitX = THX[10];
					}
					else if (RiggingTop >= Rigging.V20ExtBarFr && RiggingTop <= Rigging.V20AFTRRxl)
					{
						rearLimitX = THX[13];
					}
					else if (RiggingTop == Rigging.V20FTFR)
					{
						rearLimitX = THX[5];
					}
					else if (RiggingTop >= Rigging.V20FTRR && RiggingTop <= Rigging.V20FTFSxl)
					{
						rearLimitX = THX[7];
					}
					else if ((RiggingTop >= Rigging.A12ExtBarFr && RiggingTop <= Rigging.A12ExtBarSide) || RiggingTop == Rigging.A12ExtBarATsingle)
					{
						rearLimitX = THX[19];
					}
					else if (RiggingTop == Rigging.A8MultiFrame)
					{
						rearLimitX = THX[21];
					}
					else if (RiggingTop == Rigging.A6MultiFrame)
					{
						rearLimitX = THX[29];
					}
					else if (RiggingTop == Rigging.Series15ExtBarArrayFr)
					{
						rearLimitX = THX[17];
					}
					else if (RiggingTop == Rigging.Series15ExtBarArraySide)
					{
						rearLimitX = THX[17];
					}
					else
					{
						rearLimitX = THX[10];
					}
					// The error is set when the CG is at or in front of the front limit while
					// still behind the rear limit.
					if (!(CGXYaxisX1 < frontLimitX) && CGXYaxisX1 > rearLimitX)
					{
						SetCGErrorMsg("Invalid CG Location");
					}
					// margin is a fifth of the X gap between holes 0 and 1, projected once more by
					// _apa1Cos. For a V25 front bar at angle 0 the gap is 0.064, giving 0.0128.
					// Each test below flags a CG that falls in the gap between the bar holes and
					// the frame holes, indices matching the layouts built above.
					float margin = 0.2f * (THX[0] - THX[1]) * _apa1Cos;
					bInvPointLoc = false;
					if (RiggingTop == Rigging.V25ExtBarFr || RiggingTop == Rigging.V25ExtBarSide || RiggingTop == Rigging.V25ScoopFR)
					{
						// Each test flags a CG lying in the gap between the last bar hole and the
						// first frame hole, shrunk by margin on both sides.
						if (CGXYaxisX1 < THX[1] - margin && CGXYaxisX1 > THX[2] + margin)
						{
							bInvPointLoc = true;
						}
					}
					else if (RiggingTop == Rigging.V25ExtBarRR || RiggingTop == Rigging.V25ScoopRR)
					{
						if (CGXYaxisX1 < THX[8] - margin && CGXYaxisX1 > THX[9] + margin)
						{
							bInvPointLoc = true;
						}
					}
					else if (RiggingTop == Rigging.V20ExtBarFr || RiggingTop == Rigging.V20ExtBarSide)
					{
						if (CGXYaxisX1 < THX[2] - margin && CGXYaxisX1 > THX[3] + margin)
						{
							bInvPointLoc = true;
						}
					}
					else if (RiggingTop == Rigging.V20ExtBarRR || RiggingTop == Rigging.V20AFTRRxl)
					{
						if (CGXYaxisX1 < THX[10] - margin && CGXYaxisX1 > THX[11] + margin)
						{
							bInvPointLoc = true;
						}
					}
					if (bInvPointLoc)
					{
						SetCGErrorMsg("Invalid Point Location");
						PointLoadMessage.Value = "Invalid Point Location";
						PointLoadMessage.Color = Color.Red;
					}
					// Single-bar systems sample the CG at the array angle and ±0.1. The CG is
					// valid when the bar X lies between the two samples (the differences change
					// sign) or within 0.001 of the value at the angle.
					if (RiggingTop == Rigging.SingleAngledTF || RiggingTop == Rigging.SingleAngledTS || RiggingTop == Rigging.SeriesAFlat || RiggingTop == Rigging.V28MultiFrame)
					{
						// The bar X defaults to _xb3[0] plus SB_X1_TOP. Some first-box types with
						// no bottom rigging, and the B18 S Left box, use their own bar positions.
						float firstAngle = ArrayMdl.FirstBox.ActualPointingAngle;
						float firstCos = (float)Math.Cos((double)firstAngle);
						float barX = _xb3[0] + Data.SB_X1_TOP;
						if (ArrayMdl.FirstBox.Type == BoxTypes.Box906LAxl && RiggingBot == Rigging.NoRigging)
						{
							barX = -0.3673f * firstCos + 0.00635f;
						}
						else if (ArrayMdl.FirstBox.Type == BoxTypes.B15_SubBase && RiggingBot == Rigging.NoRigging)
						{
							barX = -0.2848f * firstCos + 0.002f;
						}
						else if (ArrayMdl.FirstBox.Type == BoxTypes.B18_S_Left)
						{
							barX = _xb3[0] / 2f;
						}
						// arrayAngle is the negated array angle, and the ±0.1 samples are in the
						// same unit as ArrayMdl.Angle.
						float arrayAngle = -ArrayMdl.Angle;
						float cgAtAngle = 0f;
						float cgBelow = 0f;
						float cgAbove = 0f;
						if (RiggingTop == Rigging.SingleAngledTF)
						{
							cgAtAngle = CalcA12CG(arrayAngle);
							cgBelow = CalcA12CG(arrayAngle - 0.1f);
							cgAbove = CalcA12CG(arrayAngle + 0.1f);
						}
						else if (RiggingTop == Rigging.SingleAngledTS)
						{
							cgAtAngle = CalcA8CG(arrayAngle);
							cgBelow = CalcA8CG(arrayAngle - 0.1f);
							cgAbove = CalcA8CG(arrayAngle + 0.1f);
						}
						else if (RiggingTop == Rigging.SeriesAFlat)
						{
							cgAtAngle = CalcA6CG(arrayAngle);
							cgBelow = CalcA6CG(arrayAngle - 0.1f);
							cgAbove = CalcA6CG(arrayAngle + 0.1f);
						}
						else if (RiggingTop == Rigging.V28MultiFrame)
						{
							cgAtAngle = CalcB28CG(arrayAngle);
							cgBelow = CalcB28CG(arrayAngle - 0.1f);
							cgAbove = CalcB28CG(arrayAngle + 0.1f);
						}
						float diffAtAngle = barX - cgAtAngle;
						float diffBelow = barX - cgBelow;
						float diffAbove = barX - cgAbove;
						bool cgInvalid = true;
						// Example: diffBelow 0.02 and diffAbove −0.01 multiply to a negative
						// number, so the bar lies between the two sampled CGs and the location is
						// accepted.
						if (diffBelow * diffAbove < 0f || Math.Abs(diffAtAngle) < 0.001)
						{
							cgInvalid = false;
						}
						if (cgInvalid)
						{
							SetCGErrorMsg("Invalid CG Location");
							SetPointLoadMessage("Invalid CG Location");
						}
						else
						{
							SetCGErrorMsg("");
							PointLoadMessage.Value = "";
						}
					}
				}
				else if (RiggingTop == Rigging.NoRigging)
				{
					SetCGErrorMsg("");
				}
				else if (rearX > _cgXaxis1 || frontX < _cgXaxis1)
				{
					SetCGErrorMsg("Invalid CG Location");
				}
			}
			// bPBLoadError is cleared here before the load checks below run.
			bPBLoadError = false;
			// An earlier message wins. Otherwise the CG error is shown, and the compression note
			// only when there is no CG error.
			if (MessageReporter.ErrMessage.Length == 0)
			{
				if (ErrCGMessage.Length == 0)
				{
					MessageReporter.ErrMessage = string.Empty;
					if (compressionMessage.Length > 0)
					{
						MessageReporter.ErrMessage = compressionMessage;
					}
				}
				else
				{
					MessageReporter.ErrMessage = ErrCGMessage;
				}
			}
			if (DualORQuadPoint)
			{
				float pointSpan = 0f;
				// The span stays 0 unless the array is flown.
				if (ArrayMdl.IsFlown)
				{
					pointSpan = Math.Abs(FrontRigPointaxisX1 - RearRigPointaxisX1);
				}
				// With no top frame the span text and the message are cleared and the message is
				// hidden; otherwise the span between the rig points is stored.
				if (FrameTop == FrameCtrlType.NoFrame)
				{
					_lac.ConfigVM.AttachmentPointSpan.Text = string.Empty;
					PointLoadMessage.Value = string.Empty;
					PointLoadMessage.Enabled = false;
				}
				else
				{
					AttachmentPointSpan = pointSpan;
				}
			}
			// The load checks and the output file name are handled only when no CG error was
			// recorded.
			if (ErrCGMessage.Length == 0)
			{
				// With bOutFile set the file name is chosen by the first box's family, in the
				// user's documents folder.
				if (bOutFile)
				{
					string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					if (LACUtilities.Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.BoxA6, BoxTypes.B15_SubBase))
					{
						FileName = Path.Combine(folderPath, "LoadDataA6.txt");
					}
					else if (LACUtilities.Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.Box906LA, BoxTypes.Box906LAxl))
					{
						FileName = Path.Combine(folderPath, "LoadDataA8.txt");
					}
					else if (LACUtilities.Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.Box906, BoxTypes.BoxSRX906))
					{
						FileName = Path.Combine(folderPath, "LoadDataA12.txt");
					}
					else if (LACUtilities.Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.BoxSRX906LA, BoxTypes.BoxSRX910LA))
					{
						FileName = Path.Combine(folderPath, "LoadDataSRX.txt");
					}
					else
					{
						FileName = Path.Combine(folderPath, "LoadData.txt");
					}
				}
				if (!DualORQuadPoint)
				{
					// The single-point load check runs only for rigged, non-ground arrays.
					if (RiggingTop > Rigging.NoRigging && ClusterType != ClusterType.GroundStack)
					{
						CheckSinglePointLoad();
					}
				}
				else if ((ClusterType == ClusterType.Flown || ClusterType == ClusterType.GroundStack) && RiggingTop > Rigging.NoRigging)
				{
					// Point-style bottoms (none, Bracket28, Bracket25InL, Bracket25Q) use the
					// dual-points check, and every other bottom uses the dual-frames check.
					if (RiggingBot == Rigging.NoRigging || RiggingBot == Rigging.Bracket28 || RiggingBot == Rigging.Bracket25InL || RiggingBot == Rigging.Bracket25Q)
					{
						CheckDualPointsLoad();
					}
					else
					{
						CheckDualFramesLoad();
					}
				}
				if (MessageReporter.ErrMessage.Length == 0)
				{
					// The hinge load is checked only while no message is set, except that Series15
					// tops still run it when writing the output file.
					if ((ClusterType == ClusterType.Flown || ClusterType == ClusterType.GroundStack || RiggingTop > Rigging.NoRigging) && RiggingBot > Rigging.NoRigging)
					{
						CheckHingeLoad();
					}
				}
				else if (bOutFile && (RiggingTop == Rigging.Series15ExtBarArrayFr || RiggingTop == Rigging.Series15ExtBarArraySide) && (ClusterType == ClusterType.Flown || ClusterType == ClusterType.GroundStack || RiggingTop > Rigging.NoRigging) && RiggingBot > Rigging.NoRigging)
				{
					CheckHingeLoad();
				}
				if (MessageReporter.ErrMessage.Length == 0)
				{
					// Frame loading follows the same rule: only while no message is set, or when
					// writing the output file for Series15, A6 or A8 arrays.
					if (ClusterType == ClusterType.Flown || ClusterType == ClusterType.GroundStack)
					{
						CheckFrameLoading();
					}
				}
				else if (bOutFile && (RiggingTop == Rigging.Series15ExtBarArrayFr || RiggingTop == Rigging.Series15ExtBarArraySide || LACUtilities.Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.BoxA6, BoxTypes.B15_SubBase) || LACUtilities.Helper.IsOneOf(ArrayMdl.FirstBox.Type, BoxTypes.Box906LA, BoxTypes.Box906LAxl)) && (ClusterType == ClusterType.Flown || ClusterType == ClusterType.GroundStack))
				{
					CheckFrameLoading();
				}
			}
			// These two messages replace any other, and ErrMaxNumber wins over ErrMessageSH.
			if (ErrMessageSH.Length > 0)
			{
				MessageReporter.ErrMessage = ErrMessageSH;
			}
			if (ErrMaxNumber.Length > 0)
			{
				MessageReporter.ErrMessage = ErrMaxNumber;
			}
			// CalcBoxes and the image update run last, after every field above is set.
			CalcBoxes();
			updateSingleSuspensionCGForImageAfterCalcRiggingValues();
		}
	}
}
