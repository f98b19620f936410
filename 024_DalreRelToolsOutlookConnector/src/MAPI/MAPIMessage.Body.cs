using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DalreRel.Tools.Outlook.Connector.MAPI {
	/// <summary>
	/// Streamed properties of a MAPI message and the type and encoding of its body.
	/// </summary>
	sealed partial class MAPIMessage {
		bool _bodyInfoRead;

		/// <summary>
		/// Reads a property that MAPI hands out as a stream; the first such read also takes the message's native
		/// body type and the code page of its body.
		/// </summary>
		TResult _GetStreamedProperty<TResult>(NativeMethods.MAPI_PROP propertyTag, ExtractStreamedValueDelegate<TResult> extractHandler) {
			_ReadBodyInfo();
			IntPtr value;
			int cbSize;
			int hr = NativeMethods.OpenProperty(_message, propertyTag, out value, out cbSize);
			if(hr < 0) Marshal.ThrowExceptionForHR(hr);
			try {
				return extractHandler(value, cbSize);
			} finally {
				NativeMethods.MAPIFreeBuffer(value);
			}
		}

		void _ReadBodyInfo() {
			if(_bodyInfoRead) return;
			_bodyInfoRead = true;
			// A message without these properties keeps an undefined body type and no encoding.
			try {
				_bodyType = (NativeMethods.MAPI_NATIVE_BODY_TYPE) _GetIntProperty(NativeMethods.MAPI_PROP.PR_NATIVE_BODY_INFO);
			} catch(COMException) {
				_bodyType = NativeMethods.MAPI_NATIVE_BODY_TYPE.MAPI_NATIVE_BODY_TYPE_UNDEFINED;
			}
			try {
				_bodyEncoding = Encoding.GetEncoding(_GetIntProperty(NativeMethods.MAPI_PROP.PR_INTERNET_CPID));
			} catch(COMException) {
			}
		}
	}
}
