using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace EQGraphControl
{
	/// <summary>
	/// Base of the graph and of its curves: drawing entry point, value format, write protection
	/// and the highlight colour matrix.
	/// </summary>
	public abstract class GraphControl : UserControl
	{
		private string _format = "0.##";
		private bool _highlight;

		// Highlighting lifts every colour channel by a fifth of full scale.
		protected readonly ColorMatrix highlightMatrix = new ColorMatrix(new float[][]
		{
			new float[] { 1, 0, 0, 0, 0 },
			new float[] { 0, 1, 0, 0, 0 },
			new float[] { 0, 0, 1, 0, 0 },
			new float[] { 0, 0, 0, 1, 0 },
			new float[] { 0.2f, 0.2f, 0.2f, 0, 1 }
		});
		protected readonly ImageAttributes highlightAttr = new ImageAttributes();
		private static readonly ColorMatrix s_identity = new ColorMatrix();

		protected GraphControl()
		{
			highlightAttr.SetColorMatrix(highlightMatrix);
			IsWriteable = true;
		}

		public abstract void Draw(Graphics dc);

		[DefaultValue("0.##")]
		public virtual string Format
		{
			get { return _format; }
			set { _format = value; }
		}

		public virtual Size ControlSize
		{
			get { return Size; }
			set { Size = value; }
		}

		[Browsable(false)]
		public string CtrlName
		{
			get { return Name; }
			set { Name = value; }
		}

		/// <summary>
		/// A read-only control ignores drags and shows no move cursors.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(true)]
		public bool IsWriteable { get; set; }

		[Browsable(false)]
		public bool Highlight
		{
			get { return _highlight; }
			set { _highlight = value; InvalidateEx(); }
		}

		/// <summary>
		/// The matrix for the current state: the highlight matrix while highlighted, else identity.
		/// </summary>
		[Browsable(false)]
		public virtual ColorMatrix ColorMatrix
		{
			get { return _highlight ? highlightMatrix : s_identity; }
		}

		[Browsable(false)]
		public virtual bool ParentGraphInDesignMode
		{
			get { return DesignMode; }
		}

		public static SizeF MeasureString(Graphics g, string text, Font font)
		{
			return g.MeasureString(text, font);
		}

		public void InvalidateEx()
		{
			Invalidate();
		}

		/// <summary>
		/// Asks for a repaint of whatever shows this control.
		/// </summary>
		public virtual void InvalidateHelper()
		{
			InvalidateEx();
		}

		/// <summary>
		/// The control paints its whole area itself, so it stops asking for a transparent
		/// background once painting starts with an opaque back colour.
		/// </summary>
		protected void UndoExTransparentStyle()
		{
			if (BackColor.A == 255 && GetStyle(ControlStyles.SupportsTransparentBackColor))
			{
				SetStyle(ControlStyles.SupportsTransparentBackColor, false);
			}
		}

		/// <summary>
		/// The colour through the matrix, only while highlighted.
		/// </summary>
		public Color AdjustColor(Color color, ColorMatrix matrix)
		{
			return _highlight ? AdjustColorReguardless(color, matrix) : color;
		}

		/// <summary>
		/// The colour through the matrix, alpha included.
		/// </summary>
		public static Color AdjustColorReguardless(Color color, ColorMatrix matrix)
		{
			float[] c = { color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f, 1 };
			int[] o = new int[4];
			for (int j = 0; j < 4; j++)
			{
				float v = 0;
				for (int i = 0; i < 5; i++)
				{
					v += c[i] * matrix[i, j];
				}
				o[j] = Math.Max(0, Math.Min(255, (int)Math.Round(v * 255)));
			}
			return Color.FromArgb(o[3], o[0], o[1], o[2]);
		}

		/// <summary>
		/// The colour through the matrix with its alpha left as it was.
		/// </summary>
		public static Color AdjustColorNA(Color color, ColorMatrix matrix)
		{
			return Color.FromArgb(color.A, AdjustColorReguardless(color, matrix));
		}

		/// <summary>
		/// Key state in the GetAsyncKeyState form (bit 0x8000 set while down) for the modifier keys
		/// and mouse buttons, read from the current input state.
		/// </summary>
		protected static short GetAsyncKeyState(int vKey)
		{
			bool down;
			switch ((Keys)vKey)
			{
				case Keys.ControlKey: case Keys.LControlKey: case Keys.RControlKey:
					down = (ModifierKeys & Keys.Control) != 0; break;
				case Keys.ShiftKey: case Keys.LShiftKey: case Keys.RShiftKey:
					down = (ModifierKeys & Keys.Shift) != 0; break;
				case Keys.Menu: case Keys.LMenu: case Keys.RMenu:
					down = (ModifierKeys & Keys.Alt) != 0; break;
				case Keys.LButton: down = (MouseButtons & MouseButtons.Left) != 0; break;
				case Keys.RButton: down = (MouseButtons & MouseButtons.Right) != 0; break;
				case Keys.MButton: down = (MouseButtons & MouseButtons.Middle) != 0; break;
				default: down = false; break;
			}
			return down ? unchecked((short)0x8000) : (short)0;
		}
	}
}
