/*
 * Wraps a COM data container behind a managed API for one form session: open it with a verb, bind
 * fields, read and write field values, validate, run actions, commit and close. Each native call
 * gets its strings as BSTRs that are allocated here and freed in finally blocks. Each native
 * structure that comes back (record, enum list, template list, search result) is copied into
 * managed lists before the container's matching Free method releases it. State shared across calls
 * includes the open verb, the current record id, the cached context window, the tracked lookup
 * window and the binding dictionary that every record decoder needs to type its values. Methods
 * that change data raise RecordChanged with the container's change set, and the nested Conversions
 * class maps field types and values in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using draderex.DataContainerContract;
using syneNor.Win32.Interop;

namespace DRADEREX.Win32.Forms.Internal
{
	/// <summary>
	/// Holds at most one open session at a time; IsOpen is derived from CurrentVerb, so setting
	/// CurrentVerb to Unknown is what marks the session closed.
	/// </summary>
	internal sealed class DataContainerWrapper : IDisposable
	{
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public DataContainerWrapper(IAMSDataContainer dataContainer, string tableAlias)
		{
			// The caller keeps ownership of this object: _releaseDataContainerRCW is false, so
			// disposal closes the session but does not release the COM wrapper.
			_dataContainer = dataContainer ?? throw new ArgumentNullException(nameof(dataContainer));

			_releaseDataContainerRCW = false;
			_tableAlias = tableAlias;
		}

		public DataContainerWrapper(IntPtr dataContainerHandle, string tableAlias)
		{
			if (dataContainerHandle == IntPtr.Zero)
				throw new ArgumentNullException(nameof(dataContainerHandle));

			// The as cast yields null when the object does not implement IAMSDataContainer;
			// _dataContainer then stays null, and every member that calls _CheckAccess throws
			// ObjectDisposedException.
			_dataContainer = Marshal.GetObjectForIUnknown(dataContainerHandle) as IAMSDataContainer;
			// The runtime wrapper was created here from the handle, so disposal performs the final
			// release of it.
			_releaseDataContainerRCW = true;
			_tableAlias = tableAlias;
		}

		/// <summary>
		/// Runs only when Dispose was not called; it still closes an open session and releases an
		/// owned wrapper, but leaves the fields as they are.
		/// </summary>
		~DataContainerWrapper()
		{
			_Dispose(false);
		}

		public void Dispose()
		{
			_Dispose(true);
			// After explicit disposal the finalizer must not repeat the close and the release.
			GC.SuppressFinalize(this);
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void _Dispose(bool disposing)
		{
			// After a disposing call _dataContainer is null, so a second Dispose does nothing in
			// this block.
			if (_dataContainer != null)
			{
				if (IsOpen)
				{
					try
					{
						_dataContainer.Close();
					}
					catch
					{
						// The DRADEREX DataContainer does internally silently ignore any messages that would
						// normally be shown to the user when closing a session.
					}

					// Reset even when Close threw, so IsOpen reports false afterwards.
					CurrentVerb = FormVerb.Unknown;
					_currentRecordId = null;
				}

				if (_releaseDataContainerRCW && Marshal.IsComObject(_dataContainer))
				{
					// FinalReleaseComObject returns the remaining count; a nonzero value means
					// other references to the same runtime wrapper still exist, and Debugger.Break
					// is then called.
					var refCount = Marshal.FinalReleaseComObject(_dataContainer);
					if (refCount != 0)
						Debugger.Break();
				}
			}

			// Fields are cleared only on explicit disposal; nulling _dataContainer makes every
			// later checked call fail in _CheckAccess.
			if (disposing)
			{
				_dataContainer = null;
				_bindings = null;
			}
		}

		public bool IsOpen => CurrentVerb != FormVerb.Unknown;

		public IntPtr ContextWindow
		{
			get
			{
				_CheckAccess();

				// The handle is cached and is fetched again only when it is zero or the window no
				// longer exists. From Version8 the container is asked directly. Below that the
				// handle can only come from the value Open returned, so an open session with a
				// zero cache (for example after Open returned 1) gets zero back, and a closed one
				// gets an exception.
				if (_hwndContext == IntPtr.Zero || !UnsafeNativeMethods.IsWindow(_hwndContext))
				{
					if (DRADEREXSession.Current.DataContainerVersion >= DataContainerVersion.Version8)
						_hwndContext = ((IAMSDataContainer2)_dataContainer).GetContextWindowHandle();
					else if (!IsOpen)
						throw new InvalidOperationException(
							"Up to version 7 of DataContainer method Open has to be called first to make context window handle available.");
				}

				return _hwndContext;
			}
		}

		public FormVerb CurrentVerb { get; private set; }

		/// <summary>
		/// Holds the id last reported by GetRecord, a RecordChanged change set or Commit; it is
		/// null right after Open until one of these sets it.
		/// </summary>
		public string CurrentRecordId
		{
			get
			{
				_CheckAccess();

				if (!IsOpen)
					throw new InvalidOperationException("DataContainer is not open.");

				return _currentRecordId;
			}
		}

		/// <summary>
		/// Raised after SetFieldValue, ExecuteAction, a failed Commit and a lookup selection; its
		/// arguments carry the container's change set, which is read only when a handler is
		/// attached.
		/// </summary>
		public event EventHandler<RecordChangedEventArgs> RecordChanged;
		public event EventHandler LookupClosed;

		public void Open(FormVerb verb, string recordId = null)
		{
			_CheckAccess();

			if (IsOpen)
				throw new InvalidOperationException("Open has already been called.");

			// An unsupported verb such as Unknown throws in the conversion before any BSTR is
			// allocated, so nothing is left to free.
			IntPtr pVerb = Marshal.StringToBSTR(Conversions.FormVerbToNativeString(verb));
			IntPtr pRecordId = IntPtr.Zero;
			// A null or empty record id is passed as a zero pointer rather than as an empty BSTR.
			if (!string.IsNullOrEmpty(recordId))
				pRecordId = Marshal.StringToBSTR(recordId);

			bool isOpen;
			IntPtr retVal;
			try
			{
				retVal = _dataContainer.Open(pVerb, pRecordId);
				// A zero return means the container refused to open; any other value counts as
				// success.
				isOpen = (retVal != IntPtr.Zero);
				// Below Version8 the return value doubles as the context window handle that
				// ContextWindow later reads, but -1 and 1 are not taken as a handle.
				if (DRADEREXSession.Current.DataContainerVersion < DataContainerVersion.Version8)
				{
					// Only mark window handle as saved if OPEN was successful.
					// When OPEN failed these values are meaningless.
					if (isOpen && retVal != new IntPtr(-1) && retVal != new IntPtr(1))
						_hwndContext = retVal;
					else
						_hwndContext = IntPtr.Zero;
				}
			}
			catch (Exception ex)
			{
				// The exception is logged and rethrown unchanged; the finally block still frees
				// both BSTRs and CurrentVerb stays Unknown.
				Trace.TraceInformation(string.Format("Exception occured in IAMSDataContainer.Open: {0}", ex.Message));
				throw;
			}
			finally
			{
				if (pRecordId != IntPtr.Zero)
					Marshal.FreeBSTR(pRecordId);

				Marshal.FreeBSTR(pVerb);
			}

			// CurrentVerb is set only after the native call and its cleanup, so a throwing or
			// refused Open leaves the wrapper closed.
			if (isOpen)
				CurrentVerb = verb;
			else
			{
				// A refused open is reported as OpenDeniedException, wrapping the exception that
				// Marshal builds for this fixed HRESULT.
				var ex = Marshal.GetExceptionForHR(unchecked((int)0x80070005));
				throw new OpenDeniedException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Replaces the whole binding cache, so a second call drops earlier bindings. It does not
		/// require an open session, and it must run before GetRecord, SetFieldValue, GetEnumValues
		/// or any RecordChanged event, because those read _bindings.
		/// </summary>
		public void SetBindings(IEnumerable<DataFieldDescriptor> bindings)
		{
			if (bindings == null)
				throw new ArgumentNullException(nameof(bindings));

			_CheckAccess();

			// The dictionary is presized only when the sequence is an ICollection; otherwise it
			// grows as needed.
			_bindings = new Dictionary<DataFieldIdentifier, DataFieldDescriptor>(
				bindings is ICollection ? ((ICollection)bindings).Count : 0);
			{
				// The first field we add is always _EDIT_STARTED_
				var descriptor = new DataFieldDescriptor(
					new DataFieldIdentifier(_tableAlias, "_EDIT_STARTED_"), DataFieldType.String);

				// The _EDIT_STARTED_ entry goes into the managed cache only and is not sent to the
				// container, so a record that reports this field can still be typed as a string.
				_bindings.Add(descriptor.Identifier, descriptor);
			}

			var nativeFieldDescriptors = new List<DC_FieldDescriptor>();

			var strings = new List<IntPtr>();
			GCHandle gch = default(GCHandle);
			foreach (DataFieldDescriptor descriptor in bindings)
			{
				// Dictionary.Add throws ArgumentException on a duplicate identifier, including one
				// equal to the _EDIT_STARTED_ entry.
				_bindings.Add(descriptor.Identifier, descriptor);

				var pTableAlias = Marshal.StringToBSTR(descriptor.Identifier.TableAlias);
				// Every BSTR is collected so the finally block can free it after the native call;
				// the descriptors hold only the pointers.
				strings.Add(pTableAlias);
				var pFieldName = Marshal.StringToBSTR(descriptor.Identifier.FieldName);
				strings.Add(pFieldName);

				nativeFieldDescriptors.Add(
					new DC_FieldDescriptor
					{
						fieldSpecifier = new DC_FieldSpecifier
						{
							tableAlias = pTableAlias,
							fieldName = pFieldName
						},
						fieldType = Conversions.ManagedToNativeFieldType(descriptor.FieldType)
					});
			}

			try
			{
				// From Version7 the container takes full descriptors with field types; older
				// versions take only the table and field specifiers, in the same order and count.
				if (DRADEREXSession.Current.DataContainerVersion >= DataContainerVersion.Version7)
				{
					// Pinning keeps the array at a fixed address for the native call; the pointer
					// is valid only until gch.Free in the finally block.
					gch = GCHandle.Alloc(nativeFieldDescriptors.ToArray(), GCHandleType.Pinned);
				}
				else
				{
					var nativeFieldSpecifiers = nativeFieldDescriptors.Select(d => d.fieldSpecifier).ToArray();
					gch = GCHandle.Alloc(nativeFieldSpecifiers, GCHandleType.Pinned);
				}

				_dataContainer.SetBindings(nativeFieldDescriptors.Count, gch.AddrOfPinnedObject());
			}
			finally
			{
				foreach (var str in strings)
					Marshal.FreeBSTR(str);

				// gch is still default when Alloc was not reached, so IsAllocated guards the free.
				if (gch.IsAllocated)
					gch.Free();
			}
		}

		public IEnumerable<Tuple<string, object>> GetEnumValues(DataFieldIdentifier identifier)
		{
			if (identifier == null)
				throw new ArgumentNullException(nameof(identifier));

			_CheckAccess();

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			IntPtr pTableAlias = Marshal.StringToBSTR(identifier.TableAlias);
			IntPtr pFieldName = Marshal.StringToBSTR(identifier.FieldName);
			var enumValuesPtr = IntPtr.Zero;
			try
			{
				enumValuesPtr = _dataContainer.GetEnumValues(pTableAlias, pFieldName);
				// The identifier must have been bound through SetBindings or the indexer throws
				// KeyNotFoundException; the finally block still frees the native list.
				DataFieldDescriptor descriptor = _bindings[identifier];

				// The decoder builds a complete List before returning, so freeing the native list
				// in finally does not affect the result.
				return _ExtractEnumValuesFromStructure(enumValuesPtr, descriptor.FieldType);
			}
			finally
			{
				if (enumValuesPtr != IntPtr.Zero)
					_dataContainer.FreeEnumValues(enumValuesPtr);

				Marshal.FreeBSTR(pFieldName);
				Marshal.FreeBSTR(pTableAlias);
			}
		}

		public IEnumerable<TextTemplateBase> GetTextTemplateTree(DataFieldIdentifier identifier)
		{
			if (identifier == null)
				throw new ArgumentNullException(nameof(identifier));

			_CheckAccess();

			// The version check comes before the open check, so an older container reports
			// NotSupportedException even when no session is open.
			if (DRADEREXSession.Current.DataContainerVersion < DataContainerVersion.Version10)
				throw new NotSupportedException(
					string.Format(
						CultureInfo.InvariantCulture,
						"DataContainer version {0} does not support operation GetTextTemplateTree. Minimal required version is {1}.",
						DRADEREXSession.Current.DataContainerVersion,
						DataContainerVersion.Version10));

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			IntPtr pTableAlias = Marshal.StringToBSTR(identifier.TableAlias);
			IntPtr pFieldName = Marshal.StringToBSTR(identifier.FieldName);
			var structPtr = IntPtr.Zero;
			try
			{
				// The text template methods exist on IAMSDataContainer2 only; the Version10 check
				// above gates this cast.
				structPtr = ((IAMSDataContainer2)_dataContainer).GetTextTemplates(pTableAlias, pFieldName);

				return _ExtractTextTemplatesFromStructure(structPtr);
			}
			finally
			{
				if (structPtr != IntPtr.Zero)
					((IAMSDataContainer2)_dataContainer).FreeTextTemplates(structPtr);

				Marshal.FreeBSTR(pFieldName);
				Marshal.FreeBSTR(pTableAlias);
			}
		}

		public string GetTextTemplateText(string textTemplateId)
		{
			// An empty id is rejected like null, both with ArgumentNullException.
			if (string.IsNullOrEmpty(textTemplateId))
				throw new ArgumentNullException(nameof(textTemplateId));

			_CheckAccess();

			if (DRADEREXSession.Current.DataContainerVersion < DataContainerVersion.Version10)
				throw new NotSupportedException(
					string.Format(
						CultureInfo.InvariantCulture,
						"DataContainer version {0} does not support operation GetTextTemplateText. Minimal required version is {1}.",
						DRADEREXSession.Current.DataContainerVersion,
						DataContainerVersion.Version10));

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			IntPtr pTextTemplateId = Marshal.StringToBSTR(textTemplateId);
			var pTemplateText = IntPtr.Zero;
			try
			{
				pTemplateText = ((IAMSDataContainer2)_dataContainer).GetTextTemplateText(pTextTemplateId);
				// A zero pointer from the container yields an empty string; a returned BSTR is
				// copied and then freed in finally, so this method takes ownership of the returned
				// text.
				return pTemplateText != IntPtr.Zero ? Marshal.PtrToStringBSTR(pTemplateText) : string.Empty;
			}
			finally
			{
				if (pTemplateText != IntPtr.Zero)
					Marshal.FreeBSTR(pTemplateText);

				Marshal.FreeBSTR(pTextTemplateId);
			}
		}

		public IEnumerable<IDataFieldState> GetRecord()
		{
			_CheckAccess();

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			// GetRecord is called outside the try, so if it throws there is nothing to free.
			IntPtr pRecord = _dataContainer.GetRecord();
			try
			{
				string recordId;
				// Decoding also yields the record id, which replaces the cached CurrentRecordId.
				var retVal = _ExtractFieldStatesFromRecord(_bindings, pRecord, out recordId);
				_currentRecordId = recordId;
				return retVal;
			}
			finally
			{
				if (pRecord != IntPtr.Zero)
					_dataContainer.FreeRecord(pRecord);
			}
		}

		public void SetFieldValue(DataFieldIdentifier identifier, object newValue)
		{
			if (identifier == null)
				throw new ArgumentNullException(nameof(identifier));

			_CheckAccess();

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			DataFieldDescriptor descriptor = _bindings[identifier];
			// The value is normalised for the field type first; a null Int32 becomes 0, and a
			// decimal Numeric becomes a double.
			object value = Conversions.ManagedToNativeValue(descriptor.FieldType, newValue);
			IntPtr pTableAlias = Marshal.StringToBSTR(identifier.TableAlias);
			IntPtr pFieldName = Marshal.StringToBSTR(identifier.FieldName);

			const int variantSize = 16;
			// The VARIANT buffer comes from the COM task allocator and is filled from the
			// converted value.
			var v = Marshal.AllocCoTaskMem(variantSize);

			Marshal.GetNativeVariantForObject(value, v);

			try
			{
				_dataContainer.SetFieldValue(pTableAlias, pFieldName, v);
				// A successful set raises RecordChanged, which asks the container for its change
				// set; if the native call throws, no event is raised.
				_RaiseRecordChanged();
			}
			finally
			{
				// Clear the memory we allocated inside the unmanaged code.
				UnsafeNativeMethods.VariantClear(v);

				// VariantClear has already released what the VARIANT points to, such as a BSTR, so
				// the buffer itself can be freed now.
				Marshal.FreeCoTaskMem(v);
				Marshal.FreeBSTR(pFieldName);
				Marshal.FreeBSTR(pTableAlias);
			}
		}

		public bool ValidateField(DataFieldIdentifier identifier)
		{
			if (identifier == null)
				throw new ArgumentNullException(nameof(identifier));

			_CheckAccess();

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			IntPtr pTableAlias = Marshal.StringToBSTR(identifier.TableAlias);
			IntPtr pFieldName = Marshal.StringToBSTR(identifier.FieldName);

			try
			{
				// The container's answer is returned directly; no event is raised and no field
				// states are refreshed.
				return _dataContainer.ValidateField(pTableAlias, pFieldName);
			}
			finally
			{
				Marshal.FreeBSTR(pFieldName);
				Marshal.FreeBSTR(pTableAlias);
			}
		}

		public IntPtr OpenLookup(IntPtr parentWindowHandle, IntPtr documentHandle, DataFieldIdentifier fieldIdentifier, string searchString, Rect controlRectangle)
		{
			if (parentWindowHandle == IntPtr.Zero)
				throw new ArgumentNullException(nameof(parentWindowHandle));

			if (documentHandle == IntPtr.Zero)
				throw new ArgumentNullException(nameof(documentHandle));

			if (fieldIdentifier == null)
				throw new ArgumentNullException(nameof(fieldIdentifier));

			// Only one lookup window is tracked; it must be closed through CloseLookup or reported
			// through NotifyOnLookupClosed or NotifyOnLookupSelected before another can open.
			if (_openLookupWindow != IntPtr.Zero)
				throw new InvalidOperationException("There is currently another lookup window opened.");

			IntPtr pTableAlias = Marshal.StringToBSTR(fieldIdentifier.TableAlias);
			IntPtr pFieldName = Marshal.StringToBSTR(fieldIdentifier.FieldName);
			// A null search string becomes a zero BSTR pointer.
			IntPtr pSearchString = Marshal.StringToBSTR(searchString);

			try
			{
				if (_openLookupWindow != IntPtr.Zero)
					DataContainer.UnregisterLookupWindow(_openLookupWindow);

				_openLookupWindow = _dataContainer.OpenLookup(parentWindowHandle, documentHandle, pTableAlias, pFieldName, pSearchString, controlRectangle);

				// A zero handle means no window was opened and nothing is registered; the tracked
				// field then stays zero, so a later OpenLookup can proceed.
				if (_openLookupWindow != IntPtr.Zero)
					DataContainer.RegisterLookupWindow(_openLookupWindow);

				return _openLookupWindow;
			}
			finally
			{
				Marshal.FreeBSTR(pSearchString);
				Marshal.FreeBSTR(pFieldName);
				Marshal.FreeBSTR(pTableAlias);
			}
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "syneNor.Win32.Interop.User32+UnsafeNativeMethods.SendMessage(System.IntPtr,System.Int32,System.IntPtr,System.IntPtr)")]
		public void CloseLookup()
		{
			// SendMessage waits for the window to handle the close message. The handle is
			// unregistered either way but cleared only when the window is then gone, so a window
			// that survives keeps blocking OpenLookup.
			if (_openLookupWindow != IntPtr.Zero)
			{
				DataContainer.UnregisterLookupWindow(_openLookupWindow);
				User32.UnsafeNativeMethods.SendMessage(_openLookupWindow, _wmClose, IntPtr.Zero, IntPtr.Zero);
				if (!UnsafeNativeMethods.IsWindow(_openLookupWindow))
					_openLookupWindow = IntPtr.Zero;
			}
		}

		public void UpdateLookupWindowPlacement()
		{
			// PostMessage queues the message and returns at once; nothing happens when no lookup
			// window is tracked.
			if (_openLookupWindow != IntPtr.Zero)
				User32.UnsafeNativeMethods.PostMessage(_openLookupWindow, _wmUserRenderInformationChanged, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Clears the tracked lookup window, then raises LookupClosed followed by RecordChanged
		/// with the container's change set.
		/// </summary>
		public void NotifyOnLookupSelected()
		{
			_openLookupWindow = IntPtr.Zero;
			_RaiseLookupClosed();
			_RaiseRecordChanged();
		}

		/// <summary>
		/// Clears the tracked lookup window and raises only LookupClosed, so no field states are
		/// fetched.
		/// </summary>
		public void NotifyOnLookupClosed()
		{
			_openLookupWindow = IntPtr.Zero;
			_RaiseLookupClosed();
		}

		public CommitResult Commit()
		{
			_CheckAccess();

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			string message = null;
			bool success;
			IntPtr pMessage;
			IntPtr pRecordId;
			// Commit returns a message and a record id as BSTRs, each optional; FreeMessage
			// releases both kinds.
			success = _dataContainer.Commit(out pMessage, out pRecordId);
			if (pMessage != IntPtr.Zero)
			{
				message = Marshal.PtrToStringBSTR(pMessage);
				_dataContainer.FreeMessage(pMessage);
			}

			// A returned record id replaces CurrentRecordId; when none is returned, the cached id
			// stays.
			if (pRecordId != IntPtr.Zero)
			{
				_currentRecordId = Marshal.PtrToStringBSTR(pRecordId);
				_dataContainer.FreeMessage(pRecordId);
			}

			// Only a failed commit raises RecordChanged; a successful one raises no event.
			if (!success)
				_RaiseRecordChanged();

			return new CommitResult(success, message);
		}

		public ExecuteActionResult ExecuteAction(string actionName, string fieldName)
		{
			_CheckAccess();

			// The open check comes before argument validation, so a closed wrapper throws
			// InvalidOperationException even for an empty action name.
			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			if (string.IsNullOrEmpty(actionName))
				throw new ArgumentNullException(nameof(actionName));

			string message = null;
			IntPtr pActionName = Marshal.StringToBSTR(actionName);
			// A null field name is passed as a zero pointer.
			IntPtr pFieldName = Marshal.StringToBSTR(fieldName);
			try
			{
				bool success;
				IntPtr pMessage;
				success = _dataContainer.ExecuteAction(pActionName, pFieldName, out pMessage);
				if (pMessage != IntPtr.Zero)
				{
					message = Marshal.PtrToStringBSTR(pMessage);
					_dataContainer.FreeMessage(pMessage);
				}

				// RecordChanged is raised whether or not the action succeeded.
				_RaiseRecordChanged();

				return new ExecuteActionResult(success, message);
			}
			finally
			{
				Marshal.FreeBSTR(pFieldName);
				Marshal.FreeBSTR(pActionName);
			}
		}

		public void Close()
		{
			_CheckAccess();

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			// Unlike disposal, a throwing native Close propagates here and leaves CurrentVerb
			// unchanged, so the session still counts as open.
			_dataContainer.Close();
			CurrentVerb = FormVerb.Unknown;
			_currentRecordId = null;
		}

		public LookupDisplayRecord GetLookupDisplayRecord(DataFieldIdentifier identifier, IEnumerable<DataFieldDescriptor> columnBindings)
		{
			if (identifier == null)
				throw new ArgumentNullException(nameof(identifier));

			_CheckAccess();

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			var pTableAlias = Marshal.StringToBSTR(identifier.TableAlias);
			var pFieldName = Marshal.StringToBSTR(identifier.FieldName);

			var nativeFieldDescriptors = new List<DC_FieldDescriptor>();

			var strings = new List<IntPtr>();
			// columnBindings may be null; the container then receives zero descriptors and
			// decoding uses empty bindings, so any available field in the result must be listed in
			// columnBindings or the decoder's lookup throws.
			var bindings = new Dictionary<DataFieldIdentifier, DataFieldDescriptor>(
				columnBindings is ICollection ? ((ICollection)columnBindings).Count : 0);
			if (columnBindings != null)
			{
				foreach (DataFieldDescriptor descriptor in columnBindings)
				{
					bindings.Add(descriptor.Identifier, descriptor);

					var pTableAlias2 = Marshal.StringToBSTR(descriptor.Identifier.TableAlias);
					strings.Add(pTableAlias2);
					var pFieldName2 = Marshal.StringToBSTR(descriptor.Identifier.FieldName);
					strings.Add(pFieldName2);

					nativeFieldDescriptors.Add(
						new DC_FieldDescriptor
						{
							fieldSpecifier = new DC_FieldSpecifier
							{
								tableAlias = pTableAlias2,
								fieldName = pFieldName2
							},
							fieldType = Conversions.ManagedToNativeFieldType(descriptor.FieldType)
						});
				}
			}

			var pRecord = IntPtr.Zero;
			try
			{
				// The descriptor array is marshalled for the duration of the call; the BSTRs it
				// points to stay valid until the finally block.
				pRecord = _dataContainer.GetLookupDisplayRecord(
					pTableAlias, pFieldName, nativeFieldDescriptors.Count, nativeFieldDescriptors.ToArray());
				// A zero pointer means there is no record; null is returned and finally frees only
				// the strings.
				if (pRecord == IntPtr.Zero)
					return null;

				string recordId;
				var retVal = _ExtractFieldStatesFromRecord(bindings, pRecord, out recordId);
				// Only the field values are kept, in record order, together with the record id.
				return new LookupDisplayRecord(recordId, retVal.Select(f => f.Value).ToList());
			}
			finally
			{
				if (pRecord != IntPtr.Zero)
					_dataContainer.FreeRecord(pRecord);

				foreach (var p in strings)
					Marshal.FreeBSTR(p);

				Marshal.FreeBSTR(pFieldName);
				Marshal.FreeBSTR(pTableAlias);
			}
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "columnBindings")]
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public LookupSearchResult SearchLookupData(DataFieldIdentifier identifier, string searchExpression, IEnumerable<DataFieldDescriptor> columnBindings)
		{
			if (identifier == null)
				throw new ArgumentNullException(nameof(identifier));

			_CheckAccess();

			// Requires Version11, and this is checked before the open state.
			if (DRADEREXSession.Current.DataContainerVersion < DataContainerVersion.Version11)
				throw new NotSupportedException(
					string.Format(
						CultureInfo.InvariantCulture,
						"DataContainer version {0} does not support operation SearchLookupData. Minimal required version is {1}.",
						DRADEREXSession.Current.DataContainerVersion,
						DataContainerVersion.Version11));

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			var pTableAlias = Marshal.StringToBSTR(identifier.TableAlias);
			var pFieldName = Marshal.StringToBSTR(identifier.FieldName);
			var pSearchExpression = Marshal.StringToBSTR(searchExpression);

			var nativeFieldDescriptors = new List<DC_FieldDescriptor>();

			var strings = new List<IntPtr>();
			var bindings = new Dictionary<DataFieldIdentifier, DataFieldDescriptor>(
				columnBindings is ICollection ? ((ICollection)columnBindings).Count : 0);
			if (columnBindings != null)
			{
				foreach (DataFieldDescriptor descriptor in columnBindings)
				{
					bindings.Add(descriptor.Identifier, descriptor);

					var pTableAlias2 = Marshal.StringToBSTR(descriptor.Identifier.TableAlias);
					strings.Add(pTableAlias2);
					var pFieldName2 = Marshal.StringToBSTR(descriptor.Identifier.FieldName);
					strings.Add(pFieldName2);

					nativeFieldDescriptors.Add(
						new DC_FieldDescriptor
						{
							fieldSpecifier = new DC_FieldSpecifier
							{
								tableAlias = pTableAlias2,
								fieldName = pFieldName2
							},
							fieldType = Conversions.ManagedToNativeFieldType(descriptor.FieldType)
						});
				}
			}

			var pRecordList = IntPtr.Zero;
			var recordList = default(DC_RecordList);
			try
			{
				pRecordList = _dataContainer.SearchLookupData(
					pTableAlias, pFieldName, pSearchExpression, nativeFieldDescriptors.Count, nativeFieldDescriptors.ToArray());
				if (pRecordList == IntPtr.Zero)
					return LookupSearchResult.Empty;

				// If copying the header throws, recordList keeps its default recCount of zero, and
				// the finally block frees only the list block itself.
				recordList = (DC_RecordList)Marshal.PtrToStructure(pRecordList, typeof(DC_RecordList));
				if (recordList.recCount == 0)
					return LookupSearchResult.Empty;

				// At most _lookupSearchResultRowLimit rows are decoded: with recCount 35, rows
				// holds the first 20 and the state below is InComplete; with 20 or fewer records
				// it is Complete.
				int recordCount = Math.Min(recordList.recCount, _lookupSearchResultRowLimit);
				var rows = new LookupSearchResultRow[recordCount];

				// recordPtrs is an inline array of record pointers that starts at this field's
				// offset; each step advances by one pointer size.
				var pRecord = pRecordList + (int)Marshal.OffsetOf(typeof(DC_RecordList), "recordPtrs");
				for (int i = 0; i < recordCount; ++i)
				{
					var pThisRecord = (IntPtr)Marshal.PtrToStructure(pRecord, typeof(IntPtr));
					string recordId;
					var retVal = _ExtractFieldStatesFromRecord(bindings, pThisRecord, out recordId);
					// The first available field's value becomes the row value, and all values form
					// the display record; a record with no available fields gives a null row
					// value.
					var value = retVal.FirstOrDefault();

					rows[i] = new LookupSearchResultRow(
						value != null ? value.Value : null,
						new LookupDisplayRecord(recordId, retVal.Select(f => f.Value).ToList()));

					pRecord += IntPtr.Size;
				}

				return new LookupSearchResult(
					recordList.recCount <= _lookupSearchResultRowLimit ? LookupSearchResultState.Complete : LookupSearchResultState.InComplete,
					rows);
			}
			finally
			{
				// Every record the container returned is freed, including those beyond the row
				// limit, before FreeCoTaskMem releases the list block.
				if (pRecordList != IntPtr.Zero)
				{
					var pRecord = pRecordList + (int)Marshal.OffsetOf(typeof(DC_RecordList), "recordPtrs");
					for (int i = 0; i < recordList.recCount; ++i)
					{
						var pThisRecord = (IntPtr)Marshal.PtrToStructure(pRecord, typeof(IntPtr));
						_dataContainer.FreeRecord(pThisRecord);
						pRecord += IntPtr.Size;
					}

					Marshal.FreeCoTaskMem(pRecordList);
				}

				foreach (var p in strings)
					Marshal.FreeBSTR(p);

				Marshal.FreeBSTR(pSearchExpression);
				Marshal.FreeBSTR(pFieldName);
				Marshal.FreeBSTR(pTableAlias);
			}
		}

		/// <summary>
		/// Disposal is detected through the null container reference, which also covers a handle
		/// that did not yield an IAMSDataContainer.
		/// </summary>
		private void _CheckAccess()
		{
			if (_dataContainer == null)
				throw new ObjectDisposedException("Underlying DataContainer is already disposed.");
		}

		/// <summary>
		/// Decodes the container's change set the same way GetRecord decodes the full record, and
		/// also updates CurrentRecordId; it is called only from _RaiseRecordChanged.
		/// </summary>
		private IEnumerable<IDataFieldState> _GetRecordChanges()
		{
			_CheckAccess();

			if (!IsOpen)
				throw new InvalidOperationException("DataContainer is not open.");

			IntPtr pRecord = _dataContainer.GetRecordChanges();
			try
			{
				string recordId;
				var retVal = _ExtractFieldStatesFromRecord(_bindings, pRecord, out recordId);
				_currentRecordId = recordId;
				return retVal;
			}
			finally
			{
				if (pRecord != IntPtr.Zero)
					_dataContainer.FreeRecord(pRecord);
			}
		}

		/// <summary>
		/// The change set is fetched only when a handler is attached; without subscribers no native
		/// call happens and CurrentRecordId is not refreshed.
		/// </summary>
		private void _RaiseRecordChanged()
		{
			var handler = RecordChanged;
			handler?.Invoke(this, new RecordChangedEventArgs(_GetRecordChanges()));
		}

		private void _RaiseLookupClosed()
		{
			var handler = LookupClosed;
			handler?.Invoke(this, EventArgs.Empty);
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private static IEnumerable<IDataFieldState> _ExtractFieldStatesFromRecord(IDictionary<DataFieldIdentifier, DataFieldDescriptor> bindingCache, IntPtr recordPtr, out string recordId)
		{
			// The record is a header holding the id and field count, followed by an inline array
			// of DC_Field entries that is walked with a stride of SizeOf(DC_Field).
			var record = (DC_Record)Marshal.PtrToStructure(recordPtr, typeof(DC_Record));
			recordId = record.recordId == IntPtr.Zero ? null : Marshal.PtrToStringBSTR(record.recordId);
			var fieldPtr2 = (IntPtr)((long)recordPtr + (int)Marshal.OffsetOf(typeof(DC_Record), "fields")); // Workaround for x64

			var retVal = new List<DataFieldState>(record.fieldCount);
			for (int i = 0; i < record.fieldCount; ++i)
			{
				var field = (DC_Field)Marshal.PtrToStructure(fieldPtr2, typeof(DC_Field));
				// Unavailable fields are skipped but still advance the pointer, so the result can
				// have fewer entries than fieldCount.
				if (field.flags != DCF.Unavailable)
				{
					var identifier = new DataFieldIdentifier(Marshal.PtrToStringBSTR(field.tableAlias), Marshal.PtrToStringBSTR(field.fieldName));
					// Every available field must be in bindingCache; an unbound one throws
					// KeyNotFoundException.
					DataFieldDescriptor descriptor = bindingCache[identifier];

					object fieldValue = field.value == IntPtr.Zero ? null : Marshal.GetObjectForNativeVariant(field.value);
					var managedValue = Conversions.NativeToManagedValue(descriptor.FieldType, fieldValue);
					string managedDisplayText = null;

					// A string that contains a NUL carries a value and a display text: "12", NUL,
					// "Red" yields value "12" and display text "Red", and any text after a second
					// NUL is dropped. The split runs after type conversion, so a StringTrimmed
					// value is already trimmed.
					var s = managedValue as string;
					if (s != null && s.Contains('\0'))
					{
						var arry = s.Split('\0');
						managedValue = arry[0];
						managedDisplayText = arry[1];
					}

					// ValidationMessage is always null here, and the four flags below are applied
					// only when flags are set; otherwise DataFieldState keeps its own defaults.
					var state = new DataFieldState(identifier)
					{
						Value = managedValue,
						ValueDisplayText = managedDisplayText,
						ValidationMessage = null
					};

					if (field.flags != DCF.Unspecified) // workaround for a potential bug in DataContainer that sometimes leaves valid flag unset.
					{
						state.IsReadOnly = !field.flags.HasFlag(DCF.Editable);
						state.IsVisible = field.flags.HasFlag(DCF.Visible);
						state.IsValid = field.flags.HasFlag(DCF.Valid);
						state.IsRequired = field.flags.HasFlag(DCF.Required);
					}

					retVal.Add(state);
				}

				fieldPtr2 = (IntPtr)((long)fieldPtr2 + (int)Marshal.SizeOf(typeof(DC_Field)));
			}

			return retVal;
		}

		private static IEnumerable<Tuple<string, object>> _ExtractEnumValuesFromStructure(IntPtr enumValuesPtr, DataFieldType valueType)
		{
			// Uses the same layout pattern as records: a header with valueCount, followed by an
			// inline DC_EnumValue array.
			var enumValues = (DC_EnumValues)Marshal.PtrToStructure(enumValuesPtr, typeof(DC_EnumValues));
			var ptr2 = (IntPtr)((long)enumValuesPtr + (int)Marshal.OffsetOf(typeof(DC_EnumValues), "values")); // Workaround for x64

			var retVal = new List<Tuple<string, object>>(enumValues.valueCount);
			for (int i = 0; i < enumValues.valueCount; ++i)
			{
				var enumValue = (DC_EnumValue)Marshal.PtrToStructure(ptr2, typeof(DC_EnumValue));
				// A missing caption becomes an empty string and a missing value a null native
				// value, which NativeToManagedValue then converts, for example to 0 for Int32.
				var caption = enumValue.caption != IntPtr.Zero ? Marshal.PtrToStringBSTR(enumValue.caption) : string.Empty;
				var value = enumValue.value == IntPtr.Zero ? null : Marshal.GetObjectForNativeVariant(enumValue.value);

				retVal.Add(new Tuple<string, object>(caption, Conversions.NativeToManagedValue(valueType, value)));
				ptr2 = ptr2 + (int)Marshal.SizeOf(typeof(DC_EnumValue));
			}

			return retVal;
		}

		private static IEnumerable<TextTemplateBase> _ExtractTextTemplatesFromStructure(IntPtr textTemplatesPtr)
		{
			var textTemplates = (DC_TextTemplates)Marshal.PtrToStructure(textTemplatesPtr, typeof(DC_TextTemplates));
			var ptr2 = (IntPtr)((long)textTemplatesPtr + (int)Marshal.OffsetOf(typeof(DC_TextTemplates), "items")); // Workaround for x64

			var retVal = new List<TextTemplateBase>();
			var currentContainerItems = retVal;
			var stack = new Stack<List<TextTemplateBase>>();
			// currentLevel stays -1 until the first item sets it; the first item's level becomes
			// the base of the tree.
			int currentLevel = -1;
			for (int i = 0; i < textTemplates.itemCount; ++i)
			{
				var item = (DC_TextTemplateItem)Marshal.PtrToStructure(ptr2, typeof(DC_TextTemplateItem));
				var textTemplateId = item.textTemplateId != IntPtr.Zero ? Marshal.PtrToStringBSTR(item.textTemplateId) : null;
				var caption = item.caption != IntPtr.Zero ? Marshal.PtrToStringBSTR(item.caption) : string.Empty;

				if (currentLevel < 0) // first item
				{
					currentLevel = item.level;
					if (currentLevel < 0)
						throw new ArgumentException("Text template structure error. Template item level must not be negative.");
				}
				else if (item.level > currentLevel)
				{
					// Nesting may deepen by only one level at a time, and only under a container,
					// which must be the last item added at the current level.
					if (item.level > currentLevel + 1)
						throw new ArgumentException("Text template structure error. Level increment is greater than one which is not supported.");

					var subContainer = currentContainerItems.Last() as TextTemplateContainer;
					if (subContainer == null)
						throw new ArgumentException("Text template structure error. Template item must not contain sub elements.");

					stack.Push(currentContainerItems);
					// Containers built below hold a List, so this cast succeeds for them.
					currentContainerItems = (List<TextTemplateBase>)subContainer.Items;
				}
				else if (item.level < currentLevel)
				{
					try
					{
						// Levels 0, 1, 1, 0 build a container at the root, two children inside it,
						// then one pop back to the root for the fourth item. A level below the
						// first item's level needs more pops than the stack holds.
						int popCount = currentLevel - item.level;
						while (popCount-- > 0)
							currentContainerItems = stack.Pop();
					}
					catch (InvalidOperationException)
					{
						// More pops indicated by the passed in level value can not be executed because of our pre-checking of item levels.
						throw new ArgumentException("Text template structure error. Template item level not consistent.");
					}
				}

				// An item without an id becomes a container that deeper items later fill; an item
				// with an id is a leaf.
				if (textTemplateId == null)
					currentContainerItems.Add(new TextTemplateContainer(caption, new List<TextTemplateBase>()));
				else
					currentContainerItems.Add(new TextTemplateItem(textTemplateId, caption));

				ptr2 = ptr2 + (int)Marshal.SizeOf(typeof(DC_TextTemplateItem));
				currentLevel = item.level;
				if (currentLevel < 0)
					throw new ArgumentException("Text template structure error. Template item level must not be negative.");
			}

			return retVal;
		}

		/// <summary>
		/// Null after explicit disposal; _CheckAccess uses that as the disposed marker.
		/// </summary>
		private IAMSDataContainer _dataContainer;
		/// <summary>
		/// True only for the handle constructor, which created the runtime wrapper itself.
		/// </summary>
		private readonly bool _releaseDataContainerRCW;
		/// <summary>
		/// Used only for the _EDIT_STARTED_ binding that SetBindings adds.
		/// </summary>
		private readonly string _tableAlias;
		private string _currentRecordId;
		/// <summary>
		/// Cached by Open below Version8 and by ContextWindow from Version8 on.
		/// </summary>
		private IntPtr _hwndContext;
		/// <summary>
		/// Field descriptors by identifier for the session's bindings; null until SetBindings runs
		/// and again after disposal.
		/// </summary>
		private Dictionary<DataFieldIdentifier, DataFieldDescriptor> _bindings;

		/// <summary>
		/// Zero when no lookup window is tracked; set by OpenLookup and cleared by CloseLookup or
		/// the Notify methods.
		/// </summary>
		private IntPtr _openLookupWindow;
		/// <summary>
		/// Maximum number of rows decoded into one SearchLookupData result.
		/// </summary>
		private const int _lookupSearchResultRowLimit = 20;
		private const int _wmClose = 0x0010;
		private const int _wmUserRenderInformationChanged = 5205;

		/// <summary>
		/// Holds three mappings per DataFieldType: the native field type for bindings, the native
		/// value for writes and the managed value for reads; each one throws NotSupportedException
		/// for Unknown and for unlisted types.
		/// </summary>
		internal static class Conversions
		{
			/// <summary>
			/// Maps a verb to the lowercase string that Open sends; Unknown falls to the default
			/// and throws.
			/// </summary>
			public static string FormVerbToNativeString(FormVerb verb)
			{
				switch (verb)
				{
					case FormVerb.Insert:
						return "insert";

					case FormVerb.Display:
						return "display";

					case FormVerb.Modify:
						return "modify";

					case FormVerb.Run:
						return "run";

					default:
						throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "FormVerb '{0}' is not supported.", verb));
				}
			}

			[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
			[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
			public static object NativeToManagedValue(DataFieldType fieldType, object nativeVal)
			{
				// On reads a null native value is handled per type: Convert gives false, 0 or an
				// empty string, while the GUID and description types give null.
				switch (fieldType)
				{
					case DataFieldType.String:
						return Convert.ToString(nativeVal); // handles (null => string.Empty)

					case DataFieldType.Boolean:
						return Convert.ToBoolean(nativeVal);

					case DataFieldType.StringTrimmed:
						var str = nativeVal as string;
						var s = str ?? Convert.ToString(nativeVal);
						// A value that is only whitespace becomes an empty string. Any other value
						// is returned without its trailing padding.
						return !string.IsNullOrWhiteSpace(s) ? s.TrimEnd() : string.Empty;

					case DataFieldType.Int32:
						return Convert.ToInt32(nativeVal);

					case DataFieldType.Numeric:
						return Convert.ToDecimal(nativeVal);

					case DataFieldType.DoubleNumeric:
						return Convert.ToDouble(nativeVal);

					case DataFieldType.SingleNumeric:
						return Convert.ToSingle(nativeVal);

					case DataFieldType.DateTimeMillis:
						// The pattern passed depends on the type: date with time and milliseconds
						// for DateTimeMillis, date only for DateTime, and time with milliseconds
						// for Time.
						return ConvertEx.ToNullableDateTime(nativeVal, "yyyyMMddHHmmssFFF");

					case DataFieldType.DateTime:
						return ConvertEx.ToNullableDateTime(nativeVal, "yyyyMMdd");

					case DataFieldType.Time:
						return ConvertEx.ToNullableDateTime(nativeVal, "HHmmssFFF");

					case DataFieldType.GuidString:
						var guidStr = (string)nativeVal;
						// Null or whitespace gives null; other text must parse as a GUID, or
						// Guid.Parse throws FormatException.
						return !string.IsNullOrWhiteSpace(guidStr) ? (Guid?)Guid.Parse(guidStr) : null;

					case DataFieldType.RgbColor:
						// The native int is split in BitConverter's byte order, low byte first on
						// little-endian Windows, and the lowest byte becomes red: native
						// 0x00332211 gives r 0x11, g 0x22, b 0x33 and the result 0xFF112233, an
						// opaque ARGB value that is negative as an int.
						var bytes = BitConverter.GetBytes(Convert.ToInt32(nativeVal));
						byte r = bytes[0];
						byte g = bytes[1];
						byte b = bytes[2];
						const byte a = 0xFF;

						return a << 24 | r << 16 | g << 8 | b;

					case DataFieldType.DescriptionVariableLength:
						return (string)nativeVal; // It's crucial that empty descriptions are returned as null and not as empty string.

					case DataFieldType.DescriptionFixedLength:
						return (string)nativeVal; // It's crucial that empty descriptions are returned as null and not as empty string.

					case DataFieldType.Unknown:
						throw new NotSupportedException("Data field type must be specified.");

					default:
						throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Data field type '{0}' is not supported.", fieldType));
				}
			}

			[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
			public static object ManagedToNativeValue(DataFieldType fieldType, object managedVal)
			{
				switch (fieldType)
				{
					case DataFieldType.String:
						// On writes null becomes a neutral native value for most types (an empty
						// string, false, 0 or 0.0), while the date and time types pass null
						// through unchanged.
						return managedVal ?? string.Empty;

					case DataFieldType.Boolean:
						// A non-null value must be a boxed bool; any other type throws
						// InvalidCastException at the unboxing cast, and the same holds for the
						// other typed casts below.
						return managedVal != null && ((bool)managedVal);

					case DataFieldType.StringTrimmed:
						return managedVal ?? string.Empty;

					case DataFieldType.Int32:
						return managedVal != null ? (int)managedVal : 0;

					case DataFieldType.Numeric:
						// Numeric is a decimal on the managed side but is sent as a double, so
						// digits beyond double precision are lost.
						return managedVal != null ? Convert.ToDouble((decimal)managedVal) : 0.0;

					case DataFieldType.DoubleNumeric:
						return managedVal != null ? (double)managedVal : 0.0;

					case DataFieldType.SingleNumeric:
						// The float is widened to double, so both numeric kinds reach the
						// container as doubles.
						return managedVal != null ? (double)(float)managedVal : 0.0;

					case DataFieldType.DateTimeMillis:
						return managedVal;

					case DataFieldType.DateTime:
						return managedVal;

					case DataFieldType.Time:
						return managedVal;

					case DataFieldType.GuidString:
						// Format N gives 32 hex digits without hyphens; null becomes an empty
						// string.
						return managedVal != null ? ((Guid)managedVal).ToString("N") : string.Empty;

					case DataFieldType.RgbColor:
						if (managedVal != null)
						{
							var v = BitConverter.GetBytes((int)managedVal);
							// Reverses the read mapping and drops alpha: 0xFF112233 has the bytes
							// 33, 22, 11, FF, so the result is 0x11 | 0x2200 | 0x330000 =
							// 0x00332211.
							return (int)(v[2]) | (int)(v[1] << 8) | (int)(v[0] << 16);
						}

						return 0;

					case DataFieldType.DescriptionVariableLength:
						return managedVal ?? string.Empty;

					case DataFieldType.DescriptionFixedLength:
						return managedVal ?? string.Empty;

					case DataFieldType.Unknown:
						throw new NotSupportedException("Data field type must be specified.");

					default:
						throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Data field type '{0}' is not supported.", fieldType));
				}
			}

			public static FT ManagedToNativeFieldType(DataFieldType fieldType)
			{
				// Several managed types share one native type: Numeric and DoubleNumeric both map
				// to FT.Numeric, RgbColor maps to FT.Int, and the description types map like the
				// string types.
				switch (fieldType)
				{
					case DataFieldType.String:
						return FT.VarChar;

					case DataFieldType.Boolean:
						return FT.Logic;

					case DataFieldType.StringTrimmed:
						return FT.Char;

					case DataFieldType.Int32:
						return FT.Int;

					case DataFieldType.Numeric:
						return FT.Numeric;

					case DataFieldType.DoubleNumeric:
						return FT.Numeric;

					case DataFieldType.SingleNumeric:
						return FT.Real;

					case DataFieldType.DateTime:
						return FT.Date;

					case DataFieldType.DateTimeMillis:
						return FT.DateTime;

					case DataFieldType.Time:
						return FT.Time;

					case DataFieldType.GuidString:
						return FT.GUID;

					case DataFieldType.RgbColor:
						return FT.Int;

					case DataFieldType.DescriptionVariableLength:
						return FT.VarChar;

					case DataFieldType.DescriptionFixedLength:
						return FT.Char;

					case DataFieldType.Unknown:
						throw new NotSupportedException("Data field type must be specified.");

					default:
						throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Data field type '{0}' is not supported.", fieldType));
				}
			}
		}
	}
}
