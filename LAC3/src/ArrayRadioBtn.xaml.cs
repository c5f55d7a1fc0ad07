/*
 * Clickable control that shows an icon path chosen by cluster type. Setting ArrType stores the
 * type and copies one of four path strings into the PathData dependency property for its XAML to
 * bind to. The control is its own DataContext, so Title, IsSelected and PathData bind directly.
 * Its inner button's click is re-raised as Click, with the control as sender.
 */
using System;
using LACModel;
using Button = System.Windows.Controls.Button;

namespace LAC3
{
	/// <summary>
	/// Interaction logic for ArrayRadioBtn.xaml
	/// </summary>
	public partial class ArrayRadioBtn
	{
		/// <summary>
		/// This backing field for ArrType is written only by that setter.
		/// </summary>
		private ClusterType _arraytype;

		public string Title { get; set; }

		/// <summary>
		/// The null literal selects the PropertyChangedCallback overload of UIPropertyMetadata,
		/// which is more specific than object. So there is no change callback and the default value
		/// is false.
		/// </summary>
		public static readonly System.Windows.DependencyProperty IsSelectedProperty =
			System.Windows.DependencyProperty.Register("IsSelected", typeof(bool),
			typeof(ArrayRadioBtn), new System.Windows.UIPropertyMetadata(null));
		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		public static readonly System.Windows.DependencyProperty PathDataProperty =
			System.Windows.DependencyProperty.Register("PathData", typeof(string),
			typeof(ArrayRadioBtn), new System.Windows.UIPropertyMetadata(null));

		/// <summary>
		/// These are path markup strings, one for each of the four cluster types that ArrType maps.
		/// </summary>
		private string pData1 = "M40.327,35.273 L70.211,36.831 L66.955,66.476 L37.443,61.529 L40.327,35.273 Z M37.217,60.395 L66.851,64.548 L61.019,93.796 L32.051,86.300 L37.217,60.395 Z M32.104,85.137 L61.264,91.852 L52.900,120.481 L24.696,110.494 L32.104,85.137 Z M24.631,109.508 L53.093,118.734 L42.261,146.526 L15.037,134.124 L24.631,109.508 Z M40.206,10.259 L70.082,8.555 L70.082,38.378 L40.206,36.673 L40.206,10.259 Z M32.030,9.831 L32.304,5.299 L72.081,4.453 M9.475,1.772 L0.673,2.804 L1.009,10.400 L5.760,10.661 L73.345,9.827 L73.665,4.540 L72.873,4.497 L72.309,0.677 L32.532,1.523 L32.349,4.544 L10.039,5.592 L9.475,1.772 Z M5.806,9.906 L6.826,6.173 L9.247,5.548";
   	private string pData2 = "M40.206,9.259 L70.082,8.555 L70.082,38.378 L40.206,36.673 L40.206,9.259 Z M40.206,39.259 L70.082,37.555 L70.082,67.378 L40.206,65.673 L40.206,39.259 Z M40.206,68.259 L70.082,66.555 L70.082,96.378 L40.206,94.673 L40.206,68.259 Z M40.206,98.259 L70.082,96.555 L70.082,126.378 L40.206,124.673 L40.206,98.259 Z M40.206,128.259 L70.082,126.555 L70.082,156.378 L40.206,154.673 L40.206,128.259 Z M32.030,9.831 L32.304,5.299 L72.081,4.453 M9.475,1.772 L0.673,2.804 L1.009,10.400 L5.760,10.661 L73.345,9.827 L73.665,4.540 L72.873,4.497 L72.309,0.677 L32.532,1.523 L32.349,4.544 L10.039,5.592 L9.475,1.772 Z M5.806,9.906 L6.826,6.173 L9.247,5.548";
   	private string pData3 = "M44.058,8.980 L72.703,0.891 L79.145,29.934 L49.764,34.704 L44.058,8.980 Z M49.487,33.656 L78.728,28.097 L82.618,57.590 L52.931,59.779 L49.487,33.656 Z M52.908,59.614 L82.524,56.627 L83.830,86.345 L54.065,85.936 L52.908,59.614 Z M53.987,84.976 L83.752,84.585 L82.465,114.302 L52.848,111.298 L53.987,84.976 Z M52.662,111.207 L82.349,113.413 L78.479,142.904 L49.234,137.327 L52.662,111.207 Z M36.319,139.333 L36.319,144.666 L80.884,148.222 M10.471,147.333 L0.666,145.555 L1.558,136.666 L6.906,136.666 L82.666,142.000 L82.666,148.222 L81.775,148.222 L80.884,152.666 L36.319,149.111 L36.319,145.555 L11.362,142.889 L10.471,147.333 Z M6.906,137.555 L7.797,142.000 L10.471,142.889 ";
   	private string pData4 = "M1.206,3.259 L31.082,1.555 L31.082,31.378 L1.206,29.673 L1.206,3.259 Z M1.206,32.259 L31.082,30.555 L31.082,60.378 L1.206,58.673 L1.206,32.259 Z M1.206,61.259 L31.082,59.555 L31.082,89.378 L1.206,87.673 L1.206,61.259 Z M1.206,91.259 L31.082,89.555 L31.082,119.378 L1.206,117.673 L1.206,91.259 Z M1.206,121.259 L31.082,119.555 L31.082,149.378 L1.206,147.673 L1.206,121.259 Z";

		/// <summary>
		/// Types other than Single, Vertical, Rigging and RandomArray are still stored, but
		/// PathData keeps whatever path it held before.
		/// </summary>
		public ClusterType ArrType
		{
			get { return _arraytype; }
			set {
				_arraytype = value;
				if( value == ClusterType.Single ) PathData = pData1;
				if( value == ClusterType.Vertical ) PathData = pData2;
				if( value == ClusterType.Rigging ) PathData = pData3;
				if( value == ClusterType.RandomArray ) PathData = pData4;
			}
		}

		public string PathData
		{
			get { return (string)GetValue(PathDataProperty); }
			set { SetValue(PathDataProperty, value); }
		}

		/// <summary>
		/// Title is a plain property with no change notification, so bindings to it see the value
		/// present when they evaluate.
		/// </summary>
		public ArrayRadioBtn()
		{
			InitializeComponent();
			DataContext = this;
		}

		public event System.Windows.RoutedEventHandler Click;

		/// <summary>
		/// With no subscribers the click is dropped. Otherwise handlers receive this control rather
		/// than the inner button, so they can read its ArrType.
		/// </summary>
		private void button_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (Click != null)
				Click(this, e);
		}
	}
}
