namespace syneNor.Win32.Interop
{
	using System.Runtime.InteropServices;
	using System.Text;

	public static class Msi
	{
		public static class UnsafeNativeMethods
		{
			/// <summary>
			/// Callers spell success three ways; all three are ERROR_SUCCESS.
			/// </summary>
			public enum ErrorCode
			{
				ERROR_SUCCESS = 0,
				Success = ERROR_SUCCESS,
				SUCCESS = ERROR_SUCCESS,
				ERROR_INVALID_PARAMETER = 87,
				ERROR_UNKNOWN_PRODUCT = 1605,
				ERROR_UNKNOWN_COMPONENT = 1607,
			}

			public enum INSTALLSTATE
			{
				INSTALLSTATE_INVALIDARG = -2,
				INSTALLSTATE_UNKNOWN = -1,
				INSTALLSTATE_ABSENT = 2,
				INSTALLSTATE_LOCAL = 3,
				INSTALLSTATE_SOURCE = 4,
			}

			/// <summary>
			/// lpBuf39 must hold 39 characters: a braced product GUID and the terminator.
			/// </summary>
			[DllImport("msi.dll", CharSet = CharSet.Auto)]
			public static extern ErrorCode MsiGetProductCode(string szComponent, StringBuilder lpBuf39);

			/// <summary>
			/// Returns 0 on success; pcchValueBuf is the buffer size in characters on input and the
			/// value length on output.
			/// </summary>
			[DllImport("msi.dll", CharSet = CharSet.Auto)]
			public static extern int MsiGetProductInfo(
				string szProduct, string szProperty, StringBuilder lpValueBuf, ref int pcchValueBuf);

			[DllImport("msi.dll", CharSet = CharSet.Auto)]
			public static extern INSTALLSTATE MsiQueryFeatureState(string szProduct, string szFeature);

			/// <summary>
			/// Returns the INSTALLSTATE of the component as its number (INSTALLSTATE_LOCAL = 3).
			/// </summary>
			[DllImport("msi.dll", CharSet = CharSet.Auto)]
			public static extern int MsiGetComponentPath(
				string szProduct, string szComponent, StringBuilder lpPathBuf, ref int pcchBuf);
		}
	}
}
