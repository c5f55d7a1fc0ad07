// Stand-in for the OpenGL binding (opengl32.dll, with wglMakeCurrent) that the mapping view's
// drawing code calls as ELRITRA.GL. OpenGL is a renderer and is not rebuilt here: the calls take
// their arguments and draw nothing, so that code runs without a GPU or a GL context; the GL view
// control (QSControl1) still shows what the code paints with GDI+. The constants are OpenGL's
// values. Compiled into ELRITRA through ELRITRA.csproj.
using System;

namespace ELRITRA
{
    public static class GL
    {
        public const uint GL_LINES = 0x0001;
        public const uint GL_LINE_LOOP = 0x0002;
        public const uint GL_QUADS = 0x0007;
        public const uint GL_SRC_ALPHA = 0x0302;
        public const uint GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public const uint GL_LINE_SMOOTH = 0x0B20;
        public const uint GL_LINE_STIPPLE = 0x0B24;
        public const uint GL_BLEND = 0x0BE2;
        public const uint GL_LINE_SMOOTH_HINT = 0x0C52;
        public const uint GL_NICEST = 0x1102;

        [Flags]
        public enum AttribMask : uint
        {
            GL_DEPTH_BUFFER_BIT = 0x0100,
            GL_ACCUM_BUFFER_BIT = 0x0200,
            GL_COLOR_BUFFER_BIT = 0x4000
        }

        public enum DrawBufferMode : uint { GL_FRONT_AND_BACK = 0x0408 }

        public enum PolygonMode : uint { GL_FILL = 0x1B02 }

        public enum ShadingModel : uint { GL_FLAT = 0x1D00, GL_SMOOTH = 0x1D01 }

        /// <summary>Makes a rendering context current (zero handles release it); there is no context to fail.</summary>
        public static bool wglMakeCurrent(IntPtr hdc, IntPtr hglrc) { return true; }

        public static void glViewport(int x, int y, int width, int height) { }
        public static void glMatrixMode(uint mode) { }
        public static void glLoadIdentity() { }
        public static void glOrtho(double left, double right, double bottom, double top, double zNear, double zFar) { }
        public static void glPushMatrix() { }
        public static void glPopMatrix() { }
        public static void glTranslatef(float x, float y, float z) { }
        public static void glRotatef(float angle, float x, float y, float z) { }
        public static void glEnable(uint cap) { }
        public static void glDisable(uint cap) { }
        public static void glHint(uint target, uint mode) { }
        public static void glBlendFunc(uint sfactor, uint dfactor) { }
        public static void glShadeModel(ShadingModel mode) { }
        public static void glPolygonMode(DrawBufferMode face, PolygonMode mode) { }
        public static void glLineWidth(float width) { }
        public static void glLineStipple(int factor, ushort pattern) { }
        public static void glClearColor(float red, float green, float blue, float alpha) { }
        public static void glClearAccum(float red, float green, float blue, float alpha) { }
        public static void glClearDepth(double depth) { }
        public static void glClear(AttribMask mask) { }
        public static void glColor3f(float red, float green, float blue) { }
        public static void glColor4f(float red, float green, float blue, float alpha) { }
        public static void glBegin(uint mode) { }
        public static void glVertex3f(float x, float y, float z) { }
        public static void glEnd() { }
        public static void glFlush() { }
    }
}
