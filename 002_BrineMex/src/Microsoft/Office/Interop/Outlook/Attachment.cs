/*
 * Declares the Outlook attachment COM type locally with only the FileName property, which is read
 * through its dispatch id. It also declares the attachment kinds, which carry explicit numbers.
 */
namespace Microsoft.Office.Interop.Outlook
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[TypeIdentifier]
	[ComImport]
	[Guid("00063007-0000-0000-C000-000000000046")]
	public interface Attachment
	{
		[DispId(14084)]
		string FileName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(14084)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}

	[TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlAttachmentType")]
	public enum OlAttachmentType
	{
		/// <summary>
		/// These numbers are exchanged with COM, so they must stay exactly as listed.
		/// </summary>
		olByValue = 1,
		olByReference = 4,
		olEmbeddeditem = 5,
		olOLE = 6
	}
}
