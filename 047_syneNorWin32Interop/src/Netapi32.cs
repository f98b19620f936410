/*
 * Wraps Netapi32 queries for DFS links and network shares. The four public DFS helpers differ only
 * in which native function and level they pass to NetDfsGetInfoBase. That method lets the native
 * call allocate a buffer, copies the head struct out of it, then walks its Storage array to copy
 * each DFS_STORAGE_INFO. It frees the buffer with NetApiBufferFree in finally. NetShareGetInfo2
 * follows the same allocate, copy and free path at level 2. A non-zero native result becomes a
 * Win32Exception, and strings are copied into managed memory before the buffer is released.
 */
namespace syneNor.Win32.Interop
{
	using System;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	public static class Netapi32
	{
		public static class Helper
		{
			/// <summary>
			/// Uses the NetDfsGetClientInfo route at level 3; dfsStorageInfo gets one element per
			/// storage the call reports.
			/// </summary>
			public static UnsafeNativeMethods.DFS_INFO_3 NetDfsGetClientInfo3(
				string DfsEntryPath, string ServerName, string ShareName,
				out UnsafeNativeMethods.DFS_STORAGE_INFO[] dfsStorageInfo)
			{
				return NetDfsGetInfoBase<UnsafeNativeMethods.DFS_INFO_3>(
					NetDfsGetInfoType.NetDfsGetChildInfo, 3,
					DfsEntryPath, ServerName, ShareName, out dfsStorageInfo);
			}

			/// <summary>
			/// Same route as NetDfsGetClientInfo3, but at level 4, so the result also carries
			/// Timeout and GUID.
			/// </summary>
			public static UnsafeNativeMethods.DFS_INFO_4 NetDfsGetClientInfo4(
				string DfsEntryPath, string ServerName, string ShareName,
				out UnsafeNativeMethods.DFS_STORAGE_INFO[] dfsStorageInfo)
			{
				return NetDfsGetInfoBase<UnsafeNativeMethods.DFS_INFO_4>(
					NetDfsGetInfoType.NetDfsGetChildInfo, 4,
					DfsEntryPath, ServerName, ShareName, out dfsStorageInfo);
			}

			/// <summary>
			/// Uses the NetDfsGetInfo route at level 3.
			/// </summary>
			public static UnsafeNativeMethods.DFS_INFO_3 NetDfsGetInfo3(
				string DfsEntryPath, string ServerName, string ShareName,
				out UnsafeNativeMethods.DFS_STORAGE_INFO[] dfsStorageInfo)
			{
				return NetDfsGetInfoBase<UnsafeNativeMethods.DFS_INFO_3>(
					NetDfsGetInfoType.NetDfsGetInfo, 3,
					DfsEntryPath, ServerName, ShareName, out dfsStorageInfo);
			}

			public static UnsafeNativeMethods.DFS_INFO_4 NetDfsGetInfo4(
				string DfsEntryPath, string ServerName, string ShareName,
				out UnsafeNativeMethods.DFS_STORAGE_INFO[] dfsStorageInfo)
			{
				return NetDfsGetInfoBase<UnsafeNativeMethods.DFS_INFO_4>(
					NetDfsGetInfoType.NetDfsGetInfo, 4,
					DfsEntryPath, ServerName, ShareName, out dfsStorageInfo);
			}

			/// <summary>
			/// Selects which native function NetDfsGetInfoBase calls; any value other than
			/// NetDfsGetChildInfo goes to NetDfsGetInfo.
			/// </summary>
			internal enum NetDfsGetInfoType
			{
				NetDfsGetChildInfo = 0,
				NetDfsGetInfo = 1,
			}
			/// <summary>
			/// subType is passed as the native level and must match T (3 with DFS_INFO_3, 4 with
			/// DFS_INFO_4), since the buffer is read with T's layout. The interface constraint lets
			/// the method read NumberOfStorages and Storage without knowing the concrete struct.
			/// </summary>
			internal static T NetDfsGetInfoBase<T>(
				NetDfsGetInfoType type, int subType,
				string DfsEntryPath, string ServerName, string ShareName,
				out UnsafeNativeMethods.DFS_STORAGE_INFO[] dfsStorageInfo)
				where T : UnsafeNativeMethods.DFS_INFO_BASE
			{
				var buffer = IntPtr.Zero;
				T retStruct;

				try {
					int retVal;
					if (type == NetDfsGetInfoType.NetDfsGetChildInfo) {
						retVal = UnsafeNativeMethods.NetDfsGetClientInfo(
							DfsEntryPath, ServerName, ShareName, subType, out buffer);
					}
					else {
						retVal = UnsafeNativeMethods.NetDfsGetInfo(
							DfsEntryPath, ServerName, ShareName, subType, out buffer);
					}

					// On failure the buffer is freed here and zeroed, so the finally block does
					// not free it a second time.
					if (retVal != 0) {
						UnsafeNativeMethods.NetApiBufferFree(buffer);
						buffer = System.IntPtr.Zero;

						throw new Win32Exception(retVal);
					}

					// PtrToStructure copies the strings out now, because they point into the
					// buffer that finally releases.
					retStruct = (T)Marshal.PtrToStructure(buffer, typeof(T));

					// now we can see how many DFS_STORAGE_INFO structs we can marshal
					dfsStorageInfo = new UnsafeNativeMethods.DFS_STORAGE_INFO[retStruct.NumberOfStorages];
					// With zero storages the array is empty and the loop is skipped. Each element
					// sits at Storage plus i times the struct size: for example, with 8-byte
					// pointers the size is 24 (a 4-byte int, 4 bytes of padding and two pointers),
					// so element 2 starts at Storage + 48.
					for (int i = 0; i < retStruct.NumberOfStorages; i++) {
						var tmp = new IntPtr(
							retStruct.Storage.ToInt64() +
							i * Marshal.SizeOf(typeof(UnsafeNativeMethods.DFS_STORAGE_INFO)));
						dfsStorageInfo[i] = (UnsafeNativeMethods.DFS_STORAGE_INFO)Marshal.PtrToStructure(
							tmp, typeof(UnsafeNativeMethods.DFS_STORAGE_INFO));
					}
				}
				finally {
					// If NetApiBufferFree fails, its Win32Exception replaces any exception already
					// leaving the try block.
					if (buffer != System.IntPtr.Zero) {
						int retVal = UnsafeNativeMethods.NetApiBufferFree(buffer);
						if (retVal != 0) {
							throw new Win32Exception(retVal);
						}
					}
				}

				return retStruct;
			}

			public static UnsafeNativeMethods.SHARE_INFO_2 NetShareGetInfo2(string serverName, string netName)
			{
				var buffer = IntPtr.Zero;
				UnsafeNativeMethods.SHARE_INFO_2 s2;
				try {
					// Level 2 is fixed and must match the SHARE_INFO_2 layout read below.
					var retVal = UnsafeNativeMethods.NetShareGetInfo(serverName, netName, 2, out buffer);
					if (retVal != 0) {
						UnsafeNativeMethods.NetApiBufferFree(buffer);
						buffer = System.IntPtr.Zero;

						throw new Win32Exception(retVal);
					}

					s2 = (UnsafeNativeMethods.SHARE_INFO_2)Marshal.PtrToStructure(
						buffer, typeof(UnsafeNativeMethods.SHARE_INFO_2));
				}
				finally {
					if (buffer != System.IntPtr.Zero) {
						int retVal = UnsafeNativeMethods.NetApiBufferFree(buffer);
						if (retVal != 0) {
							throw new Win32Exception(retVal);
						}
					}
				}

				return s2;
			}
		}
		public static class UnsafeNativeMethods
		{
			// This is used by a couple things--it is used to query information about a share in a namespace,
			// and it is also used to query information about a root in a namespace.

			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
			public struct DFS_INFO_3 : DFS_INFO_BASE
			{
				[MarshalAs(UnmanagedType.LPWStr)]
				public string EntryPath;
				[MarshalAs(UnmanagedType.LPWStr)]
				public string Comment;
				public int State;
				public int NumberOfStorages;
				public IntPtr Storage;

				/// <summary>
				/// The explicit implementation returns the public field of the same name, which
				/// lets the generic reader in NetDfsGetInfoBase use it.
				/// </summary>
				int DFS_INFO_BASE.NumberOfStorages
				{
					get { return this.NumberOfStorages; }
				}

				IntPtr DFS_INFO_BASE.Storage
				{
					get { return this.Storage; }
				}
			}

			// Structure for GetInfo on a domain-based root, if the root has a valid "referral timeout" and "domain GUID"
			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
			public struct DFS_INFO_4 : DFS_INFO_BASE
			{
				[MarshalAs(UnmanagedType.LPWStr)]
				public string EntryPath;
				[MarshalAs(UnmanagedType.LPWStr)]
				public string Comment;
				public int State;
				public int Timeout;
				/// <summary>
				/// Guid marshals as 16 bytes inline, between Timeout and NumberOfStorages.
				/// </summary>
				public Guid GUID;
				public int NumberOfStorages;
				public IntPtr Storage;

				int DFS_INFO_BASE.NumberOfStorages
				{
					get { return this.NumberOfStorages; }
				}

				IntPtr DFS_INFO_BASE.Storage
				{
					get { return this.Storage; }
				}
			}

			internal interface DFS_INFO_BASE
			{
				int NumberOfStorages { get; }
				IntPtr Storage { get; }
			}

			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
			public struct DFS_STORAGE_INFO
			{
				public int State;
				[MarshalAs(UnmanagedType.LPWStr)]
				public string ServerName;
				[MarshalAs(UnmanagedType.LPWStr)]
				public string ShareName;
			}

			/// <summary>
			/// The helpers read the returned status code, not the last Win32 error.
			/// </summary>
			[DllImport("Netapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
			internal extern static int NetDfsGetClientInfo(
				[MarshalAs(UnmanagedType.LPWStr)] string DfsEntryPath,
				[MarshalAs(UnmanagedType.LPWStr)] string ServerName,
				[MarshalAs(UnmanagedType.LPWStr)] string ShareName,
				int Level, out IntPtr Buffer
				);

			[DllImport("Netapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
			internal extern static int NetDfsGetInfo(
				[MarshalAs(UnmanagedType.LPWStr)] string DfsEntryPath,
				[MarshalAs(UnmanagedType.LPWStr)] string ServerName,
				[MarshalAs(UnmanagedType.LPWStr)] string ShareName,
				int Level, out IntPtr Buffer
				);

			/// <summary>
			/// Releases the buffers that the Net* calls return; a return of 0 means success.
			/// </summary>
			[DllImport("Netapi32.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
			internal static extern int NetApiBufferFree([In] IntPtr buffer);

			[DllImport("Netapi32.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
			internal extern static int NetShareGetInfo(
				[In] string servername,
				[In] string netname,
				[In] int level,
				out IntPtr bufptr);

			/// <summary>
			/// The field order must match the native level-2 record; CharSet.Unicode makes the
			/// string fields marshal as wide-character pointers.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
			public struct SHARE_INFO_2
			{
				public string shi2_netname;
				public int shi2_type;
				public string shi2_remark;
				public int shi2_permissions;
				public int shi2_max_uses;
				public int shi2_current_uses;
				public string shi2_path;
				public string shi2_passwd;
			}
		}
	}
}
