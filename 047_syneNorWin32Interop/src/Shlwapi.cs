namespace syneNor.Win32.Interop
{
	using System.Runtime.InteropServices;

	public static class Shlwapi
	{
		public static class UnsafeNativeMethods
		{
			/// <summary>
			/// True for UNC paths and for paths on network drives.
			/// </summary>
			[DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
			[return: MarshalAs(UnmanagedType.Bool)]
			public static extern bool PathIsNetworkPath(string pszPath);
		}
	}
}
