/*
 * Declares a COM-visible dual interface with two Open methods, and a COM class implementing it
 * whose methods only throw a COMException.
 */
using System;
using System.Runtime.InteropServices;

namespace DalreRel.Interfaces
{
	[Guid("F04C7A41-90E9-11D2-8A40-00A0C91D1F13")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[ComVisible(true)]
	public interface IAMSApplication
	{
		/// <summary>
		/// Late-bound callers find these methods by dispatch IDs 1 and 2.
		/// </summary>
		[DispId(1)]
		IntPtr Open([MarshalAs(UnmanagedType.BStr)] string link);
		[DispId(2)]
		IntPtr Open2([MarshalAs(UnmanagedType.BStr)] string link, IntPtr parentWindowHandle);
	}

	[Guid("F04C7A43-90E9-11D2-8A40-00A0C91D1F13")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class DRADEREXApplicationDummy : IAMSApplication
	{
		public IntPtr Open(string link)
		{
			// unchecked lets the HRESULT, above int.MaxValue, become a negative int with the same
			// bits.
			throw new COMException("Class " + this.GetType().Name + " must not be used directly.", unchecked((int)0x80040154));
		}

		public IntPtr Open2(string link, IntPtr parentWindowHandle)
		{
			throw new COMException("Class " + this.GetType().Name + " must not be used directly.", unchecked((int)0x80040154));
		}
	}
}
