// ReSharper disable once CheckNamespace

namespace syneNor.Win32.Interop
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Holds the P/Invoke declarations used to build a security descriptor in managed memory.
	/// </summary>
	public static class Advapi32
	{
		public class UnsafeNativeMethods
		{
			// ReSharper disable InconsistentNaming
			public const int SECURITY_DESCRIPTOR_REVISION = 1;

			/// <summary>
			/// Sequential layout keeps the fields in declared order so the struct can be passed by
			/// reference to the two imports below; the four pointer fields follow the platform
			/// pointer width.
			/// </summary>
			[StructLayout(LayoutKind.Sequential)]
			public struct SECURITY_DESCRIPTOR
			{
				public byte revision;
				public byte size;
				public short control;
				public System.IntPtr owner;
				public System.IntPtr group;
				public System.IntPtr sacl;
				public System.IntPtr dacl;
			}

			/// <summary>
			/// Pass SECURITY_DESCRIPTOR_REVISION as dwRevision; a false result means failure, and
			/// SetLastError lets Marshal.GetLastWin32Error report why.
			/// </summary>
			[DllImport("advapi32.dll", SetLastError = true)]
			public static extern bool InitializeSecurityDescriptor(ref SECURITY_DESCRIPTOR sd, int dwRevision);

			/// <summary>
			/// Call after InitializeSecurityDescriptor on the same struct; daclPresent true with a
			/// zero dacl pointer sets a null DACL.
			/// </summary>
			[DllImport("advapi32.dll", SetLastError = true)]
			public static extern bool SetSecurityDescriptorDacl(
				ref SECURITY_DESCRIPTOR sd, bool daclPresent, System.IntPtr dacl, bool daclDefaulted);
			// ReSharper restore InconsistentNaming

			private UnsafeNativeMethods()
			{
				// non-instantiable
			}
		}
	}
}
