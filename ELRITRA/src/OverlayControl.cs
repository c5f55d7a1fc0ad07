/*
 * Draws filled circles and cog icons over other controls without catching mouse input. Callers
 * pass a centre and size in the config panel's coordinates. Each shape is mapped into this
 * control's own coordinates, queued in a list, and a repaint is requested. OnPaint draws the
 * queued shapes once and then empties the lists, so shapes must be pushed again before each paint
 * that should show them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace ELRITRA {
    public class OverlayControl : Control {
        public OverlayControl(ConfigVM configVM) {
            this.ConfigVM = configVM;
        }

        ConfigVM ConfigVM;

        private const int WS_EX_TRANSPARENT = 0x00000020;


        /// <summary>
        /// Adds the transparent extended window style to the creation parameters, which are read
        /// when the window handle is created.
        /// </summary>
        protected override CreateParams CreateParams {
            get {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= WS_EX_TRANSPARENT;
                return createParams;
            }
        }

        protected override void WndProc(ref Message m) {
            const int WM_NCHITTEST = 0x84;
            const int HTTRANSPARENT = -1;

            // Answering hit tests with HTTRANSPARENT passes mouse input to the window underneath.
            if (m.Msg == WM_NCHITTEST) {
                m.Result = (IntPtr)HTTRANSPARENT;
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Shape queues filled by the push methods and emptied by OnPaint or Clear.
        /// </summary>
        List<Rectangle> icons = new List<Rectangle>();
        List<Tuple<Brush, Rectangle>> ellipses = new List<Tuple<Brush, Rectangle>>();

        public void Clear() {
            ellipses.Clear();
            icons.Clear();
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            // Override to do nothing, ensuring the background is not painted
        }

        public void PushCog(float xCenter, float yCenter, float size) {
            // The centre is turned into a top-left corner and truncated, e.g. centre 50 with size
            // 20 gives 40, then mapped from panel to screen to this control's coordinates.
            Point pOut = this.ConfigVM.panelConfig.PointToScreen(new Point((int)(xCenter - size / 2f), (int)(yCenter - size / 2f)));
            Point pClient = PointToClient(pOut);
            icons.Add(new Rectangle(pClient.X, pClient.Y, (int)size, (int)size));
            Invalidate();
        }

        public void RiggingEllipse(Brush brush, float xCenter, float yCenter, float size) {
            Point pOut = this.ConfigVM.panelConfig.PointToScreen(new Point((int)(xCenter - size / 2f), (int)(yCenter - size/2f)));
            Point pClient = PointToClient(pOut);
            ellipses.Add(new Tuple<Brush, Rectangle>(brush, new Rectangle(pClient.X, pClient.Y, (int)size, (int)size)));
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            foreach (Tuple<Brush, Rectangle> circle in ellipses) {
                e.Graphics.FillEllipse(circle.Item1, circle.Item2.X, circle.Item2.Y, circle.Item2.Width, circle.Item2.Height);
            }
            // Emptying after drawing means a later paint shows nothing unless shapes are pushed
            // again.
            ellipses.Clear();
            // Icons are drawn after the ellipses, so they appear on top of them.
            foreach (Rectangle p in icons) {
                e.Graphics.DrawImage(this.ConfigVM.cogIcon, p.X, p.Y, p.Width, p.Height);
            }
            icons.Clear();
        }
    }
}
