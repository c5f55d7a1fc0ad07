using System;
using System.Runtime.InteropServices;

namespace ELRITRA
{
	public partial class LAC
	{
		// The Windows loader, used by DllLoad to load LACprima.dll and bind its exports. The name has no
		// ".dll": Windows adds it, and Mono then finds libkernel32.so beside the assembly instead of
		// applying its own map of "kernel32.dll".
		[DllImport("kernel32", SetLastError = true)]
		private static extern IntPtr LoadLibrary(string lpFileName);

		[DllImport("kernel32", SetLastError = true)]
		private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

		[DllImport("kernel32", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool FreeLibrary(IntPtr hModule);
	}
}
