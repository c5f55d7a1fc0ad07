using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LACUtilities;

namespace EQGraphControl
{
	/// <summary>
	/// The rows of the EQ window by name; Rows is indexed by filter number (ASC 0, UPEQ1 1,
	/// UPEQ2 2, AAC 3, TDC 4).
	/// </summary>
	public class EqVM
	{
		public EqVM(EqRowVM[] rows)
		{
			Rows = rows;
		}

		public EqRowVM[] Rows { get; private set; }
		public EqRowVM ASC { get { return Rows[0]; } }
		public EqRowVM UPEQ1 { get { return Rows[1]; } }
		public EqRowVM UPEQ2 { get { return Rows[2]; } }
		public EqRowVM AAC { get { return Rows[3]; } }
		public EqRowVM TDC { get { return Rows[4]; } }
	}

	/// <summary>
	/// The EQ window of one cabinet: a graph with one parametric curve per filter, the filter rows
	/// that edit them, an "enable all" switch and OK/Cancel. Edits are reported through
	/// CurveChanged (per filter) and UpdateGraph (the response changed).
	/// </summary>
	public class EQGraphControl : Form
	{
		public delegate void CurveUpdateEventHandler(object sender, int filterIndex, filter value);

		public event CurveUpdateEventHandler CurveChanged;
		public event EventHandler UpdateGraph;
		public event EventHandler LMouseDown;
		public event EventHandler CloseOK;
		public event EventHandler CloseCancel;

		private readonly CheckBox _enableAll;
		private bool _loading;
		private bool _dragging;
		private bool _closedByButton;

		private static readonly string[] s_curveLabels = { "1", "4", "5", "2", "3" };

		public EQGraphControl(int numFilters, bool enableAll, bool runningLAC3)
		{
			RunningLAC3 = runningLAC3;
			Text = "EQ";
			ClientSize = new Size(600, 330);

			InputEQGraph = new EQGraph
			{
				Dock = DockStyle.Fill,
				BackColor = Color.Black,
				ForeColor = Color.White,
				Font = new Font("Arial", 6),
				CurveFont = new Font("Arial", 8),
				ShowBlocks = false,
				ColorScheme = CurveColorScheme.BY_INDEX,
				CurveColors = new[]
				{
					Color.FromArgb(99, 183, 28, 28), Color.FromArgb(99, 49, 30, 146), Color.FromArgb(99, 245, 127, 23),
					Color.FromArgb(99, 136, 14, 79), Color.FromArgb(99, 27, 94, 32)
				}
			};

			var rows = new EqRowVM[numFilters];
			var curves = new EQCurve[numFilters];
			for (int i = 0; i < numFilters; i++)
			{
				var curve = new ParametricEQCurve
				{
					BandNumber = i,
					CurveIndex = i,
					CurveLabel = i < s_curveLabels.Length ? s_curveLabels[i] : (i + 1).ToString(),
					ParentGraph = InputEQGraph
				};
				curves[i] = curve;
				rows[i] = NewRow(i, curve);
			}
			InputEQGraph.Channels = new[] { new EQChannel(0) { Curves = curves } };
			InputEQGraph.ResetCurveColors();
			eqVM = new EqVM(rows);

			for (int i = 0; i < numFilters; i++)
			{
				var f = new filter();
				ResetFilterToDefault(i, ref f, false);
				updateControls(i, f);
				rows[i].SubscribeChanged(Row_Changed);
			}

			InputEQGraph.MouseDown += (o, e) =>
			{
				if (e.Button == MouseButtons.Left)
				{
					_dragging = true;
					LMouseDown?.Invoke(this, EventArgs.Empty);
				}
			};
			InputEQGraph.OnSelectionChanged += (o, e) => ReadCurves();
			InputEQGraph.MouseUp += (o, e) =>
			{
				_dragging = false;
				ReadCurves();
				UpdateGraph?.Invoke(this, EventArgs.Empty);
			};

			_enableAll = new CheckBox { Text = "Enable all", Checked = enableAll, AutoSize = true, Left = 10, Top = 8 };
			_enableAll.CheckedChanged += (o, e) => UpdateGraph?.Invoke(this, EventArgs.Empty);
			var ok = new Button { Text = "OK", Width = 75, Top = 5, Anchor = AnchorStyles.Top | AnchorStyles.Right };
			var cancel = new Button { Text = "Cancel", Width = 75, Top = 5, Anchor = AnchorStyles.Top | AnchorStyles.Right };
			var bottom = new Panel { Dock = DockStyle.Bottom, Height = 35, Width = ClientSize.Width };
			cancel.Left = ClientSize.Width - cancel.Width - 10;
			ok.Left = cancel.Left - ok.Width - 10;
			ok.Click += (o, e) => CloseWith(CloseOK);
			cancel.Click += (o, e) => CloseWith(CloseCancel);
			bottom.Controls.AddRange(new Control[] { _enableAll, ok, cancel });
			Controls.Add(InputEQGraph);
			Controls.Add(bottom);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public EqVM eqVM { get; private set; }

		public EQGraph InputEQGraph { get; private set; }

		public bool RunningLAC3 { get; private set; }

		// The shelves of ASC are low shelves, those of AAC and TDC high shelves; the user filters
		// are parametric only.
		private EqRowVM NewRow(int index, ParametricEQCurve curve)
		{
			switch (index)
			{
				case 0:
					return new EqRowVM(index, curve, new[] { "LP Shelf 6dB/oct", "LP Shelf EQ" }, new[] { "HPSh1", "HPSh2" },
						new[] { FilterType.LPSh1, FilterType.LowShelf });
				case 3:
				case 4:
					return new EqRowVM(index, curve, new[] { "HP Shelf 6dB/oct", "HP Shelf EQ", "Parametric EQ" }, new[] { "HPSh1", "HPSh2", "PEQ" },
						new[] { FilterType.HPSh1, FilterType.HPSh2, FilterType.PARAMETRIC_2 });
				default:
					return new EqRowVM(index, curve, new[] { "Parametric EQ" }, new[] { "PEQ" }, new[] { FilterType.PARAMETRIC_2 });
			}
		}

		public static void ResetFilterToDefault(int index, ref filter value, bool oldProduct)
		{
			FilterUtility.ResetToDefault(index, ref value, oldProduct);
		}

		/// <summary>
		/// Shows a filter record in its row and curve without reporting it back.
		/// </summary>
		public void updateControls(int index, filter value)
		{
			_loading = true;
			try
			{
				eqVM.Rows[index].Load(value);
			}
			finally
			{
				_loading = false;
			}
		}

		/// <summary>
		/// Sets the filter to 0 dB and switches it off, without reporting it back.
		/// </summary>
		public void FlattenFilter(int index)
		{
			_loading = true;
			try
			{
				eqVM.Rows[index].SetGain(0);
				eqVM.Rows[index].TriggerDisable();
			}
			finally
			{
				_loading = false;
			}
		}

		public void SetTitle(string title)
		{
			Text = title;
		}

		public bool GetEnableAll()
		{
			return _enableAll.Checked;
		}

		/// <summary>
		/// Gives each filter whose number the collection holds its gain table, and takes it from
		/// the others.
		/// </summary>
		public void UpdateGainRefinement(GainRefinementCollection refinements)
		{
			foreach (var row in eqVM.Rows)
			{
				row.Refinement = refinements.Contains(row.Index) ? refinements[row.Index] : null;
			}
		}

		/// <summary>
		/// Sets the gain of the row that shows this field, held to the row's range.
		/// </summary>
		public void UpdateGain(FloatVM gain, float value)
		{
			var row = eqVM.Rows.FirstOrDefault(r => r.Gain == gain);
			if (row != null)
			{
				row.SetGain(value);
			}
		}

		/// <summary>
		/// The response of the switched-on filters attached to the graph at each frequency: gain in
		/// dB and phase in radians (−π..π).
		/// </summary>
		public void GetGainPhase(int[] frequencies, float[] gainDB, float[] phase)
		{
			for (int i = 0; i < frequencies.Length && i < gainDB.Length && i < phase.Length; i++)
			{
				double mag = 1, ph = 0;
				foreach (var row in eqVM.Rows)
				{
					if (row.BtnEnable.Checked && row.Curve.ParentGraph != null)
					{
						double m, p;
						row.Curve.ComputeGainPhase(frequencies[i], out m, out p);
						mag *= m;
						ph += p;
					}
				}
				gainDB[i] = (float)(20 * Math.Log10(mag));
				phase[i] = (float)Math.Atan2(Math.Sin(ph), Math.Cos(ph));
			}
		}

		private void ReadCurves()
		{
			foreach (var row in eqVM.Rows)
			{
				row.ReadCurve();
			}
		}

		private void Row_Changed(EqRowVM row)
		{
			if (_loading)
			{
				return;
			}
			CurveChanged?.Invoke(this, row.Index, row.Filter);
			// While a nub is dragged the response is reported once, on release.
			if (!_dragging)
			{
				UpdateGraph?.Invoke(this, EventArgs.Empty);
			}
		}

		private void CloseWith(EventHandler handler)
		{
			_closedByButton = true;
			handler?.Invoke(this, EventArgs.Empty);
			Close();
		}

		/// <summary>
		/// Closing the window any other way than by OK counts as Cancel.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!_closedByButton && e.CloseReason == CloseReason.UserClosing)
			{
				CloseCancel?.Invoke(this, EventArgs.Empty);
			}
			_closedByButton = false;
			base.OnFormClosing(e);
		}
	}
}
