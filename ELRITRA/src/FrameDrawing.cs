/*
 * Records drawing commands for a frame as a list of shape objects and replays them later onto a
 * Graphics. Each Add, Draw or Fill method of FrameDrawingVM appends one or two shapes to its
 * public frameObjects list. DrawHelper.DrawFrameStuff then calls Draw on every entry in insertion
 * order, passing a frame colour and brush, and afterwards clears the list. A shape built with
 * ColorUtility's transparent colour or brush keeps that value as a placeholder. At draw time the
 * placeholder is replaced by the colour or brush passed in, so one recorded frame can appear in
 * the on-screen frame colour or in black for print and clipboard.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Text;
using LACUtilities;

namespace ELRITRA
{
    /// <summary>
    /// Closed outline through the stored points. The colour-only and points-only constructors use
    /// width 2. The points-only and width-only constructors store the placeholder colour, so the
    /// outline takes the frame colour.
    /// </summary>
    public class FramePolygon : IFrameObject
    {
        private int Width;
        private Color Color;
        /// <summary>
        /// Every constructor copies the caller's array with ToArray, so later changes to that array
        /// do not alter what is drawn.
        /// </summary>
        private PointF[] pts;
        public FramePolygon(PointF[] npts) : this(ColorUtility.Instance.GetTransparentColor(), npts) { }
        public FramePolygon(int width, PointF[] npts) { Color = ColorUtility.Instance.GetTransparentColor(); Width = width; pts = npts.ToArray(); }
        public FramePolygon(Color color, PointF[] npts) { Width = 2; Color = color; pts = npts.ToArray(); }
        public FramePolygon(int width, Color color, PointF[] npts) { Width = width; Color = color; pts = npts.ToArray(); }
        public void Draw(Graphics gr, Color DrawFrame, Brush DrawFrameBrush)
        {
            // A colour equal to the transparent placeholder means "use the frame colour given to
            // Draw"; any other colour is drawn as stored. A new pen is made for each call and
            // disposed at the end of it.
            using (var pen = new Pen(Color == ColorUtility.Instance.GetTransparentColor() ? DrawFrame : Color, Width))
            {
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                gr.DrawPolygon(pen, pts);
            }
        }
    }
    public class FrameFillPolygon : IFrameObject
    {
        private Brush Brush;
        private PointF[] pts;
        public FrameFillPolygon(PointF[] npts) : this(ColorUtility.Instance.GetTransparentBrush(), npts) { }
        public FrameFillPolygon(Brush brush, PointF[] npts) { Brush = brush; pts = npts.ToArray(); }
        public void Draw(Graphics gr, Color DrawFrame, Brush DrawFrameBrush)
        {
            // Brushes are compared by reference, so only the very object that GetTransparentBrush
            // returns is swapped for the frame brush; any other brush fills as given.
            Brush brush = Brush == ColorUtility.Instance.GetTransparentBrush() ? DrawFrameBrush : Brush;
            gr.FillPolygon(brush, pts);
        }
    }

    /// <summary>
    /// Open polyline through the points in order; a two-point array draws a single segment. Width
    /// is 2 unless given, and the colour is the placeholder unless given.
    /// </summary>
    public class FrameLines : IFrameObject
    {
        private int Width;
        private Color Color;
        private PointF[] pts;
        public FrameLines(PointF[] npts) : this(2, ColorUtility.Instance.GetTransparentColor(), npts) { ; }
        public FrameLines(int width, PointF[] npts) : this(width, ColorUtility.Instance.GetTransparentColor(), npts) { ; }
        public FrameLines(Color color, PointF[] npts) : this(2, color, npts) { ; }
        public FrameLines(int width, Color color, PointF[] npts) { Width = width; Color = color; pts = npts.ToArray(); }

        public void Draw(Graphics gr, Color DrawFrame, Brush DrawFrameBrush)
        {
            using (var pen = new Pen(Color == ColorUtility.Instance.GetTransparentColor() ? DrawFrame : Color, Width))
            {
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                // DrawLines connects consecutive points and does not close the shape, so closed
                // outlines pass their first point again at the end.
                gr.DrawLines(pen, pts);
            }
        }
    }
    public class DashedFrameLine : IFrameObject
    {
        private int Width;
        private Color Color;
        private PointF[] pts;
        private float[] dashValues;
        public DashedFrameLine(int width, Color color, PointF[] npts, float[] dashVal)
        {
            Width = width;
            Color = color;
            pts = npts.ToArray();
            // The dash values are copied as well, so the caller can reuse its array.
            dashValues = dashVal.ToArray();
        }

        public void Draw(Graphics gr, Color DrawFrame, Brush DrawFrameBrush)
        {
            using (var pen = new Pen(Color == ColorUtility.Instance.GetTransparentColor() ? DrawFrame : Color, Width))
            {
                // Flat caps end each dash exactly at its pattern length. DashPattern entries are
                // multiples of the pen width: {3, 2} with width 2 gives 6-unit dashes and 4-unit
                // gaps.
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                pen.DashPattern = dashValues;
                gr.DrawLines(pen, pts);
            }
        }
    }

    /// <summary>
    /// Always stroked in the frame colour passed to Draw; this shape has no colour of its own.
    /// </summary>
    public class FrameEllipse : IFrameObject
    {
        private RectangleF rect;
        private int Width = 2;

        public FrameEllipse(RectangleF nrect) { Width = 2; rect = nrect; }
        public FrameEllipse(int width, RectangleF nrect) { Width = width; rect = nrect; }
        public void Draw(Graphics gr, Color DrawFrame, Brush DrawFrameBrush)
        {
            using (var pen = new Pen(DrawFrame, Width))
            {
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                gr.DrawEllipse(pen, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }
    }
    public class FrameFillEllipse : IFrameObject
    {
        private Brush Brush = null;
        private RectangleF rect;

        public FrameFillEllipse(RectangleF nrect) : this(ColorUtility.Instance.GetTransparentBrush(), nrect) { }
        public FrameFillEllipse(Brush brush, RectangleF nrect) { Brush = brush; rect = nrect; }
        public void Draw(Graphics gr, Color DrawFrame, Brush DrawFrameBrush)
        {
            Brush brush = Brush == ColorUtility.Instance.GetTransparentBrush() ? DrawFrameBrush : Brush;
            gr.FillEllipse(brush, rect);
        }
    }

    /// <summary>
    /// Open ring in the frame colour, with a gap at the bottom.
    /// </summary>
    public class FrameArc : IFrameObject
    {
        private int Width;
        private RectangleF rect;

        public FrameArc(int width, RectangleF nrect) { rect = nrect; Width = width; }
        public void Draw(Graphics gr, Color DrawFrame, Brush DrawFrameBrush)
        {
            using (var pen = new Pen(DrawFrame, Width))
            {
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Flat;
                // GDI+ measures angles clockwise from the positive x axis, with y pointing down.
                // The arc starts at 130° and sweeps 280°, ending at 410°, which is 50°. That
                // leaves an 80° gap from 50° to 130°, centred on 90°, the bottom of the bounding
                // rectangle.
                gr.DrawArc(pen, rect, 130, 280);
            }
        }
    }

    /// <summary>
    /// Text item that keeps the font as family name, size and style.
    /// </summary>
    public class FrameString : IFrameObject
    {
        private string String;
        private float X, Y;
        private StringFormat stringFormat;
        private Brush Brush = null;

        private string fontFamily;
        private float fontSize;
        private FontStyle fontStyle;

        public FrameString(Brush br, string str, StringFormat format, float x, float y, string fontFamily, float fontSize, FontStyle fontStyle)
        {
            String = str;
            stringFormat = format;
            X = x;
            Y = y;
            Brush = br;
            this.fontFamily = fontFamily;
            this.fontSize = fontSize;
            this.fontStyle = fontStyle;
        }
        public void Draw(Graphics gr, Color DrawFrame, Brush DrawFrameBrush)
        {
            Brush brush = Brush == ColorUtility.Instance.GetTransparentBrush() ? DrawFrameBrush : Brush;
            // Draw builds a new Font from the stored family, size and style and disposes it right
            // after, so the list holds no Font objects.
            using (Font font = new Font(fontFamily, fontSize, fontStyle))
            {
                // X, Y is the anchor point; stringFormat sets how the text is aligned to it.
                gr.DrawString(String, font, brush, X, Y, stringFormat);
            }
        }
    }

    // next level up
    public class FrameDrawingVM
    {
        /// <summary>
        /// Entries are painted in list order, so later entries cover earlier ones. DrawFrameStuff
        /// empties the list after each paint.
        /// </summary>
        public List<IFrameObject> frameObjects = new List<IFrameObject>();

        public void AddEllipse(RectangleF rect)
        {
            frameObjects.Add(new FrameEllipse(rect));
        }
        public void AddEllipse(int width, RectangleF rect)
        {
            frameObjects.Add(new FrameEllipse(width, rect));
        }
        public void AddArc(int width, RectangleF rect)
        {
            // this looks better than an ellipse
            frameObjects.Add(new FrameArc(width, rect));
        }

        public void AddFilledPolygon(Brush brush, PointF[] pts)
        {
            frameObjects.Add(new FrameFillPolygon(brush, pts));
        }
        /// <summary>
        /// Uses the placeholder colour, so the cross takes the frame colour at draw time.
        /// </summary>
        public void AddPlus(float x, float y, int D)
        {
            AddPlus(ColorUtility.Instance.GetTransparentColor(), x, y, D);
        }
        /// <summary>
        /// Adds two separate 2-wide segments of length 2·D that cross at (x, y). For x = 10, y =
        /// 20, D = 5 they are (10,15)–(10,25) and (5,20)–(15,20).
        /// </summary>
        public void AddPlus(Color color, float x, float y, int D)
        {
            frameObjects.Add(new FrameLines(color, new PointF[2] { new PointF(x, y - D), new PointF(x, y + D) }));
            frameObjects.Add(new FrameLines(color, new PointF[2] { new PointF(x - D, y), new PointF(x + D, y) }));
        }
        public void AddPlus(int width, float x, float y, int D)
        {
            AddPlus(width, ColorUtility.Instance.GetTransparentColor(), x, y, D);
        }
        public void AddPlus(int width, Color color, float x, float y, int D)
        {
            frameObjects.Add(new FrameLines(width, color, new PointF[2] { new PointF(x, y - D), new PointF(x, y + D) }));
            frameObjects.Add(new FrameLines(width, color, new PointF[2] { new PointF(x - D, y), new PointF(x + D, y) }));
        }
        public void AddPolygon(PointF[] pts)
        {
            frameObjects.Add(new FramePolygon(pts));
        }
        public void AddPolygon(int width, PointF[] pts)
        {
            frameObjects.Add(new FramePolygon(width, pts));
        }
        public void AddPolygon(Color color, PointF[] pts)
        {
            frameObjects.Add(new FramePolygon(color, pts));
        }
        public void AddPolygon(int width, Color color, PointF[] pts)
        {
            frameObjects.Add(new FramePolygon(width, color, pts));
        }
        public void DrawString(string str, Font font, Brush br, float x, float y, StringFormat format)
        {
            // Only the font's family name, size and style are stored; the Font passed in is not
            // kept.
            frameObjects.Add(new FrameString(br, str, format, x, y, font.FontFamily.Name, font.Size, font.Style));
        }
        public void AddString(string str,string fontFamily, float fontHeight, FontStyle fontStyle, Brush br, float x, float y, StringFormat format)
        {
            frameObjects.Add(new FrameString(br, str, format, x, y, fontFamily, fontHeight, fontStyle));
        }
        public void AddFilledEllipse(Brush brush, float x, float y, float width, float height)
        {
            // (x, y) is the top-left corner of the ellipse's bounding rectangle.
            AddFilledEllipse(brush, new RectangleF() { X = x, Y = y, Width = width, Height = height });
        }
        /// <summary>
        /// Adds the same shape as AddFilledEllipse(Brush, RectangleF).
        /// </summary>
        public void FillEllipse(Brush brush, RectangleF rect)
        {
            frameObjects.Add(new FrameFillEllipse(brush, rect));
        }
        public void AddFilledEllipse(Brush brush, RectangleF rect)
        {
            frameObjects.Add(new FrameFillEllipse(brush, rect));
        }
        public void AddFilledRectangle(Brush brush, float x, float y, float width, float height)
        {
            // Fills the same five-point closed outline that AddRectangle strokes.
            frameObjects.Add(new FrameFillPolygon(brush, GetRectangle(x, y, width, height)));
        }
        public void AddLine(float x1, float y1, float x2, float y2)
        {
            // Width 2 and the placeholder colour, so the line is drawn in the frame colour.
            frameObjects.Add(new FrameLines(new PointF[2] { new PointF(x1, y1), new PointF(x2, y2) }));
        }
        public void AddLine(int width, float x1, float y1, float x2, float y2)
        {
            frameObjects.Add(new FrameLines(width, new PointF[2] { new PointF(x1, y1), new PointF(x2, y2) }));
        }
        public void AddLine(System.Drawing.Color color, float x1, float y1, float x2, float y2)
        {
            frameObjects.Add(new FrameLines(color, new PointF[2] { new PointF(x1, y1), new PointF(x2, y2) }));
        }
        public void AddLine(int width, System.Drawing.Color color, float x1, float y1, float x2, float y2)
        {
            frameObjects.Add(new FrameLines(width, color, new PointF[2] { new PointF(x1, y1), new PointF(x2, y2) }));
        }
        public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
        {
            // Only the pen's colour is used. Its width and dash settings are dropped, and the line
            // is drawn 2 wide.
            frameObjects.Add(new FrameLines(pen.Color, new PointF[2] { new PointF(x1, y1), new PointF(x2, y2) }));
        }
        public void DrawLine(int width, Pen pen, float x1, float y1, float x2, float y2)
        {
            // The width comes from the width argument, not from the pen.
            frameObjects.Add(new FrameLines(width, pen.Color, new PointF[2] { new PointF(x1, y1), new PointF(x2, y2) }));
        }
        public void AddLine(PointF from, PointF to)
        {
            frameObjects.Add(new FrameLines(new PointF[2] { from, to }));
        }
        public void AddLine(int width, PointF from, PointF to)
        {
            frameObjects.Add(new FrameLines(width, new PointF[2] { from, to }));
        }
        public void AddLine(Color color, PointF from, PointF to)
        {
            frameObjects.Add(new FrameLines(color, new PointF[2] { from, to }));
        }
        public void AddLine(int width, Color color, PointF from, PointF to)
        {
            frameObjects.Add(new FrameLines(width, color, new PointF[2] { from, to }));
        }
        public void AddDashedLine(int width, Color color, PointF from, PointF to, float[] dashValues)
        {
            frameObjects.Add(new DashedFrameLine(width, color, new PointF[2]{from, to}, dashValues));
        }
        public void AddPolyline(PointF[] pts)
        {
            frameObjects.Add(new FrameLines(pts));
        }
        public void AddPolyline(int width, PointF[] pts)
        {
            frameObjects.Add(new FrameLines(width, pts));
        }
        public void AddPolyline(Color color, PointF[] pts)
        {
            frameObjects.Add(new FrameLines(color, pts));
        }
        public void AddPolyline(int width, Color color, PointF[] pts)
        {
            frameObjects.Add(new FrameLines(width, color, pts));
        }
        public void AddRectangle(float x, float y, float width, float height)
        {
            // GetRectangle repeats the first corner at the end, so DrawLines gives a closed
            // outline, 2 wide, in the frame colour.
            frameObjects.Add(new FrameLines(GetRectangle(x, y, width, height)));
        }
        public void AddRectangle(int Pwidth, float x, float y, float width, float height)
        {
            frameObjects.Add(new FrameLines(Pwidth, GetRectangle(x, y, width, height)));
        }
        public void AddRectangle(Color color, float x, float y, float width, float height)
        {
            frameObjects.Add(new FrameLines(color, GetRectangle(x, y, width, height)));
        }
        public void DrawRectangle(Pen pen, float x, float y, float width, float height)
        {
            // Keeps only the pen's colour; the outline is 2 wide.
            frameObjects.Add(new FrameLines(pen.Color, GetRectangle(x, y, width, height)));
        }
        public void DrawRectangle(int Pwidth, Pen pen, float x, float y, float width, float height)
        {
            frameObjects.Add(new FrameLines(Pwidth, pen.Color, GetRectangle(x, y, width, height)));
        }
        public void AddDiamond(float x, float y, int size)
        {
            // Uses the placeholder brush, so the diamond is filled with the frame brush.
            frameObjects.Add(new FrameFillPolygon(GetDiamond(x, y, size)));
        }
        public void AddDiamond(Brush brush, float x, float y, int size)
        {
            frameObjects.Add(new FrameFillPolygon(brush, GetDiamond(x, y, size)));
        }
        /// <summary>
        /// Returns the four tips at distance D from (X, Y), in the order below, right, above, left
        /// (y grows downward). For (10, 10, 3): (10,13), (13,10), (10,7), (7,10).
        /// </summary>
        private PointF[] GetDiamond(float X, float Y, int D)
        {
            return new PointF[]{
                    new PointF(X, Y + D),
                    new PointF(X + D, Y),
                    new PointF(X, Y - D),
                    new PointF(X - D, Y),
                 };
        }
        /// <summary>
        /// Returns five points, the last repeating the first, so DrawLines closes the outline. For
        /// (0, 0, 4, 2): (0,0), (4,0), (4,2), (0,2), (0,0).
        /// </summary>
        private PointF[] GetRectangle(float X, float Y, float width, float height)
        {
            return new PointF[]{
                    new PointF(X, Y),
                    new PointF(X + width, Y),
                    new PointF(X+width, Y+height),
                    new PointF(X, Y + height),
                    new PointF(X, Y)
                 };
        }
    }

    
    public static class DrawHelper
    {
        /// <summary>
        /// Extension on ConfigVM. The recorded objects are replayed once, in insertion order, onto
        /// gr, and then the list is cleared. The frame must therefore be recorded again before the
        /// next paint.
        /// </summary>
        public static void DrawFrameStuff(this ConfigVM configVM, Graphics gr, bool bPrint)
        {
            // black for clipboard and for printout
            Color frameColor = bPrint || configVM._clipboard.bClipboard ? ColorUtility.Instance.GetFixedColor("BlackColor") : configVM.FrameColor;
            // Colour and brush switch together, so placeholder strokes and placeholder fills match
            // in every mode.
            Brush frameBrush = bPrint || configVM._clipboard.bClipboard ? ColorUtility.Instance.GetFixedBrush("BlackColor") : configVM.FrameBrush;

            foreach (var v in configVM._frameVM.frameObjects)
            {
                v.Draw(gr, frameColor, frameBrush);
            }
            configVM._frameVM.frameObjects.Clear();
        }
    }
}
