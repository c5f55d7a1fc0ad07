/*
 * Process-wide static state: AngV, X/Y/Z angles starting at -90, 0, 0, and Shift/Ctrl flags.
 */
namespace ELRITRA
{
	public static class GLInternals
	{
		public static int AngV = 0;
		public static float AngleX = -90f;
		public static float AngleY = 0f;
		public static float AngleZ = 0f;

		public static bool bShift = false;
		public static bool bCtrl = false;
	}
}
