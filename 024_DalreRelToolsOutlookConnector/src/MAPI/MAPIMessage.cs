using System;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using System.IO;

namespace DalreRel.Tools.Outlook.Connector.MAPI {
	/// <summary>
	/// Represents a MAPI message.
	/// </summary>
	sealed partial class MAPIMessage : MAPIWrapper {
		#region Instance Variables

		string _subject;
		string _bodyPlainText;
		string _bodyFormatted;
		Encoding _bodyEncoding;
		NativeMethods.MAPI_NATIVE_BODY_TYPE _bodyType;
		DateTime? _dateTimeSent;
		NativeMethods.IStorage _storage;
		bool _releaseStorage;
		IntPtr _message;

		#endregion

		#region Instance Constructors / Destructors

		/// <summary>
		/// Initializes a new <see cref="MAPIMessage"/> instance.
		/// </summary>
		/// <param name="filePath">The file containing the MAPI messages.</param>
		public MAPIMessage(string filePath) {
			_storage = NativeMethods.StgOpenStorage(filePath, null, NativeMethods.STGM.STGM_SHARE_EXCLUSIVE, IntPtr.Zero, 0);
			// The storage was opened here, so this instance owns it and releases it in Dispose.
			_releaseStorage = true;
			_InitializeFromStorage();
		}

		/// <summary>
		/// Initializes a new <see cref="MAPIMessage"/> instance.
		/// </summary>
		/// <param name="fileContents">A stream containing the MAPI messages.</param>
		public MAPIMessage(MemoryStream fileContents) {
			// The whole stream is copied, so messages must fit in an int length.
			int length = (int) fileContents.Length;
			byte[] localCopy = new byte[length];
			fileContents.Position = 0;
			fileContents.Read(localCopy, 0, length);

			IntPtr memory = Marshal.AllocHGlobal(length);
			try {
				IntPtr memoryStart = NativeMethods.GlobalLock(new HandleRef(this, memory));
				if(memoryStart == IntPtr.Zero) throw new Win32Exception(Marshal.GetLastWin32Error());
				Marshal.Copy(localCopy, 0, memoryStart, length);
				localCopy = null;
				if(!NativeMethods.GlobalUnlock(new HandleRef(this, memory))) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}

				// true hands the memory block to the lock bytes, which free it once the storage
				// opened on them is released in Dispose.
				NativeMethods.ILockBytes lockBytes = NativeMethods.CreateILockBytesOnHGlobal(memory, true);
				memory = IntPtr.Zero;
				try {
					_storage = NativeMethods.StgOpenStorageOnILockBytes(lockBytes, null, NativeMethods.STGM.STGM_SHARE_EXCLUSIVE, IntPtr.Zero, 0);
					_releaseStorage = true;
					_InitializeFromStorage();
				} finally {
					NativeMethods.ReleaseComObject(lockBytes);
				}
			} finally {
				// Only a memory block not yet handed to the lock bytes is freed here.
				Marshal.FreeHGlobal(memory);
			}
		}

		/// <summary>
		/// Initializes a new <see cref="MAPIMessage"/> instance.
		/// </summary>
		/// <param name="storage"></param>
		public MAPIMessage(NativeMethods.IStorage storage) {
			// A storage passed in belongs to the caller and is not released by Dispose.
			_storage = storage;
			_InitializeFromStorage();
		}

		void _InitializeFromStorage() {
			try {
				// int.MinValue sets the top bit of the flags, requesting the Unicode mode first.
				int hr = NativeMethods.OpenIMsgOnIStg(Session, NativeMethods.MAPIAllocateBufferPtr, NativeMethods.MAPIAllocateMorePtr, NativeMethods.MAPIFreeBufferPtr, Malloc, IntPtr.Zero, _storage, IntPtr.Zero, 0, int.MinValue, out _message);
				// Retries without Unicode flags when the store refuses Unicode; string readers
				// still decode as UTF-16.
				if(hr == unchecked((int) 0x80040305)) {
					// This error is returned if no unicode methods are supported
					// Try to open the file with non-unicode support.
					hr = NativeMethods.OpenIMsgOnIStg(Session, NativeMethods.MAPIAllocateBufferPtr, NativeMethods.MAPIAllocateMorePtr, NativeMethods.MAPIFreeBufferPtr, Malloc, IntPtr.Zero, _storage, IntPtr.Zero, 0, 0, out _message);
				}
				if(hr < 0) Marshal.ThrowExceptionForHR(hr);
			} catch {
				// Disposing here undoes the base constructor's session and initialization count,
				// since the caller never receives the object.
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Releases the resources held by the instnace.
		/// </summary>
		/// <param name="disposing">True if <see cref="IDisposable.Dispose"/> was called, false if finalizer is being called.</param>
		protected override void Dispose(bool disposing) {
			if(_message != IntPtr.Zero) {
				Marshal.Release(_message);
				_message = IntPtr.Zero;
			}
			if(_storage != null) {
				// Only storage opened by this instance is released.
				if(_releaseStorage) {
					NativeMethods.ReleaseComObject(_storage);
				}
				_storage = null;
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Instance Properties

		/// <summary>
		/// Gets the message subject.
		/// </summary>
		public string Subject {
			get {
				// Values are read once and cached; a failed read caches the placeholder text,
				// which is never retried.
				if(_subject == null) {
					try {
						_subject = _GetStringProperty(NativeMethods.MAPI_PROP.PR_SUBJECT);
					} catch {
						_subject = "(subject cannot be read)";
					}
				}
				return _subject;
			}
		}

		/// <summary>
		/// Gets the message body as plain text.
		/// </summary>
		public string BodyPlainText {
			get {
				if(_bodyPlainText == null) {
					try {
						_bodyPlainText = _GetStreamedStringProperty(NativeMethods.MAPI_PROP.PR_BODY);
					} catch {
						_bodyPlainText = "(plain text body cannot be read)";
					}
				}
				return _bodyPlainText;
			}
		}

		/// <summary>
		/// Gets the message body in formatted Rich-Text Format.
		/// </summary>
		public string BodyFormatted {
			get {
				if(_bodyFormatted == null) {
					try {
						_bodyFormatted = _GetStreamedStringProperty(NativeMethods.MAPI_PROP.PR_RTF_COMPRESSED);
					} catch {
						_bodyFormatted = "(formatted body cannot be read)";
					}
				}
				return _bodyFormatted;
			}
		}

		/// <summary>
		/// Gets the encoding that was used to encode the body. This may
		/// or may not be the same type as used to encode the rest
		/// of the message. If null, the original type of the <see cref="BodyPlainText"/>
		/// could not be determined and it's guaranteed to be decoded as unicode.
		/// </summary>
		public Encoding BodyEncoding {
			get { return _bodyEncoding; }
		}

		/// <summary>
		/// Gets the type of the message body.
		/// </summary>
		public NativeMethods.MAPI_NATIVE_BODY_TYPE BodyType {
			get { return _bodyType; }
		}

		/// <summary>
		/// Gets the date/time the message was sent.
		/// </summary>
		public DateTime DateTimeSent {
			get {
				if(_dateTimeSent == null) {
					// Unlike the other properties, a read failure is not caught here and
					// propagates to the caller.
					_dateTimeSent = _GetDateTimeProperty(NativeMethods.MAPI_PROP.PR_MESSAGE_DELIVERY_TIME);
				}
				return _dateTimeSent.Value;
			}
		}

		#endregion

		#region Instance Methods

		string _GetStringProperty(NativeMethods.MAPI_PROP propertyTag) {
			return _GetProperty(propertyTag, prop => Marshal.PtrToStringUni(new IntPtr(prop.Value)));
		}

		unsafe string _GetStreamedStringProperty(NativeMethods.MAPI_PROP propertyTag) {
			return _GetStreamedProperty(propertyTag, (value, cbSize) => {
				// The buffer holds UTF-16, so the byte count is halved, e.g. 10 bytes give 5
				// chars.
				int size = cbSize / 2;
				char* pszBuffer = (char*) (void*)value;
				// Trim the end of the string if empty chars are returned
				while(size > 0 && pszBuffer[size - 1] == '\0') --size;
				// A body made only of null chars is reported as null, not an empty string.
				if(size == 0) return null;
				return new string(pszBuffer, 0, size);
			});
		}


		int _GetIntProperty(NativeMethods.MAPI_PROP propertyTag) {
			return _GetProperty(propertyTag, prop => (int) prop.Value);
		}

		DateTime _GetDateTimeProperty(NativeMethods.MAPI_PROP propertyTag) {
			// The value of the resource is the number of 100-nanosecond intervals that have elapsed since January 1, 1601.
			return _GetProperty(propertyTag, prop => {
				// Adding ticks to 1601-01-01 converts the file time; e.g. 864000000000 ticks give
				// 1601-01-02 before the local-time shift.
				DateTime result = new DateTime(1601, 1, 1);
				result = result.AddTicks(prop.Value);
				return result.ToLocalTime();
			});
		}

		TResult _GetProperty<TResult>(NativeMethods.MAPI_PROP propertyTag, ExtractValueDelegate<TResult> extractHandler) {
			NativeMethods.SPropValue prop = new NativeMethods.SPropValue();
			IntPtr ptag = IntPtr.Zero;
			int hr = NativeMethods.HrGetOneProp(_message, propertyTag, out ptag);
			if(hr < 0) Marshal.ThrowExceptionForHR(hr);
			// The buffer from HrGetOneProp must be freed with MAPIFreeBuffer even when extraction
			// throws.
			try {
				Marshal.PtrToStructure(ptag, prop);
				return extractHandler(prop);
			} finally {
				NativeMethods.MAPIFreeBuffer(ptag);
			}
		}


		delegate TResult ExtractStreamedValueDelegate<TResult>(IntPtr value, int cbSize);
		delegate TResult ExtractValueDelegate<TResult>(NativeMethods.SPropValue value);
		#endregion
	}
}
