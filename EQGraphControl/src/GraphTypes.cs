using System;

namespace EQGraphControl
{
	/// <summary>
	/// Shapes a nub can be drawn in. OutlinedCircle is the circle drawn with its halo and outline.
	/// </summary>
	public enum NubDrawStyle
	{
		CIRCLE,
		SQUARE,
		DIAMOND,
		POINTER,
		CIRCLEDNUMBER,
		OutlinedCircle = CIRCLE
	}

	/// <summary>
	/// When a curve's nubs are drawn.
	/// </summary>
	public enum NubDrawWhen
	{
		NEVER,
		SELECTED,
		ACTIVE,
		ALWAYS,
		SECONDARYWHENSELECTED,
		Always = ALWAYS
	}

	/// <summary>
	/// Which nubs are drawn: the centre (primary) nub, the width (secondary) nubs or both.
	/// ALLNUBS and MIDONLY are the product-line names for ALL and PRIMARY.
	/// </summary>
	public enum NubDrawWhich
	{
		ALL,
		PRIMARY,
		SECONDARY,
		ALLNUBS = ALL,
		MIDONLY = PRIMARY
	}

	/// <summary>
	/// The level a curve's area is filled towards.
	/// </summary>
	public enum CurveFillStyle
	{
		ZERO_FILL,
		BANDPASS_FILL,
		BASE_FILL
	}

	/// <summary>
	/// Every channel shown, or only the selected one.
	/// </summary>
	public enum ChannelVisibility
	{
		ALL_VISIBLE,
		SELECTED_ONLY
	}

	/// <summary>
	/// Which number picks a curve's colour from the graph's palette.
	/// </summary>
	public enum CurveColorScheme
	{
		BY_BAND,
		BY_CHANNEL,
		BY_INDEX
	}

	public enum GraphDragType
	{
		NONE,
		CURVE
	}

	/// <summary>
	/// The family a filter type belongs to; it decides fill style, nubs and whether Q or slope
	/// sets the width.
	/// </summary>
	public enum FilterGenus
	{
		PARAMETRIC,
		NOTCH,
		SHELF,
		LINKWITZ_RILEY,
		VARIABLE_Q
	}

	public enum CurveType
	{
		PARAMETRIC_EQ
	}

	/// <summary>
	/// Where an image of the ImageLibrarian comes from.
	/// </summary>
	public enum ResType
	{
		UNKNOWN,
		THIS_DLL,
		FILE,
		SPECIAL
	}

	/// <summary>
	/// Property grid categories of the graph.
	/// </summary>
	public static class HProCategory
	{
		public const string APPEARANCE = "Appearance";
		public const string CTRLBLOCKS = "Control Blocks";
		public const string CURVES = "Curves";
		public const string GENERAL = "General";
		public const string GRAPH = "Graph";
		public const string NUBBINS = "Nubbins";
		public const string SUMCURVE = "Sum Curve";
	}

	public delegate void VoidFunctionDelegate();

	/// <summary>
	/// Sent when the selected curve changes; Curve is null when no band is selected.
	/// </summary>
	public class CurveSelectionEventArgs : EventArgs
	{
		public CurveSelectionEventArgs(EQGraph graph, EQCurve curve)
		{
			Graph = graph;
			Curve = curve;
		}

		public EQGraph Graph { get; private set; }
		public EQCurve Curve { get; private set; }
	}

	/// <summary>
	/// A control that can paint itself straight onto a Graphics without the usual paint cycle.
	/// </summary>
	public interface IDrawFastControl
	{
		void DrawFast(System.Drawing.Graphics dc);
	}
}
