using System.Drawing;
using System.Windows.Forms;

namespace ELRITRA
{
	/// <summary>
	/// The GL view of the mapping panel (MappingGraphs.GLwin). Each paint raises Draw with the
	/// graphics of a back buffer; the handler draws the frame into it and calls SwapBuffer to put
	/// the finished frame on screen. A frame that is not swapped is not shown.
	/// </summary>
	public class QSControl1 : UserControl
	{
		private BufferedGraphics _backBuffer;

		public event PaintEventHandler Draw;

		public QSControl1()
		{
			// The whole client area is drawn by Draw into the back buffer, so the background is
			// not erased first.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
			this.ResizeRedraw = true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (_backBuffer = BufferedGraphicsManager.Current.Allocate(e.Graphics, this.ClientRectangle))
			{
				_backBuffer.Graphics.Clear(this.BackColor);
				this.Draw?.Invoke(this, new PaintEventArgs(_backBuffer.Graphics, e.ClipRectangle));
			}
			_backBuffer = null;
			base.OnPaint(e);
		}

		/// <summary>
		/// Shows the frame drawn so far. Outside a paint there is no frame, and nothing happens.
		/// </summary>
		public void SwapBuffer()
		{
			_backBuffer?.Render();
		}
	}
}
