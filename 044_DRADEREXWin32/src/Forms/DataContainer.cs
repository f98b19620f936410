using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using draderex.DataContainerContract;
using DRADEREX.Win32.Forms.Internal;

namespace DRADEREX.Win32.Forms
{
	/// <summary>
	/// Entry point of the DataContainer contract: registers the client factory of the contract, creates the
	/// engine's data container for a form and keeps track of the lookup windows the containers open.
	/// </summary>
	public static class DataContainer
	{
		private static readonly HashSet<IntPtr> _lookupWindows = new HashSet<IntPtr>();

		/// <summary>
		/// Called once from the static constructor of DRADEREXSession.
		/// </summary>
		internal static void SetupFactory()
		{
			DataContainerClientFactory.SetupFactory(CreateAsyncServiceProxy);
		}

		/// <summary>
		/// Creates the engine's data container for the service, table and record of the config, within the
		/// contract versions it asks for (Unspecified widens to the full range). ParentContextId is the parent
		/// window handle, decimal or "0x" hex.
		/// </summary>
		public static IDataContainerClientAsync CreateAsyncServiceProxy(DataContainerSessionConfig config)
		{
			if (config == null)
				throw new ArgumentNullException(nameof(config));

			IntPtr hwndParent = IntPtr.Zero;
			if (!string.IsNullOrEmpty(config.ParentContextId))
				hwndParent = new IntPtr(config.ParentContextId.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
					? long.Parse(config.ParentContextId.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
					: long.Parse(config.ParentContextId, CultureInfo.InvariantCulture));

			IntPtr pServiceName = config.ServiceName != null ? Marshal.StringToBSTR(config.ServiceName) : IntPtr.Zero;
			IntPtr pTableAlias = config.TableAlias != null ? Marshal.StringToBSTR(config.TableAlias) : IntPtr.Zero;
			IntPtr pRecordId = !string.IsNullOrEmpty(config.RecordId) ? Marshal.StringToBSTR(config.RecordId) : IntPtr.Zero;
			try
			{
				IntPtr handle = DRADEREXSession.Current.CreateDataContainer((DataContainerVersion)config.MinContractVersion, (DataContainerVersion)config.MaxContractVersion,
					hwndParent, IntPtr.Zero, pServiceName, pTableAlias, pRecordId);
				return new DataContainerServiceProxy(new DataContainerWrapper(handle, config.TableAlias));
			}
			finally
			{
				foreach (var p in new[] { pServiceName, pTableAlias, pRecordId })
					if (p != IntPtr.Zero)
						Marshal.FreeBSTR(p);
			}
		}

		internal static void RegisterLookupWindow(IntPtr hwnd)
		{
			lock (_lookupWindows)
				_lookupWindows.Add(hwnd);
		}

		internal static void UnregisterLookupWindow(IntPtr hwnd)
		{
			lock (_lookupWindows)
				_lookupWindows.Remove(hwnd);
		}
	}
}

namespace DRADEREX.Win32.Forms.Internal
{
	/// <summary>
	/// The contract's client over one DataContainerWrapper. The engine is bound to the session's thread, so
	/// every call runs at once on the caller's thread and returns a completed (or faulted) task.
	/// </summary>
	internal sealed class DataContainerServiceProxy : IDataContainerClientAsync
	{
		private readonly DataContainerWrapper _wrapper;

		public DataContainerServiceProxy(DataContainerWrapper wrapper)
		{
			_wrapper = wrapper;
		}

		public FormVerb CurrentVerb => _wrapper.CurrentVerb;

		public bool IsOpen => _wrapper.IsOpen;

		public string CurrentRecordId => _wrapper.CurrentRecordId;

		public event EventHandler<RecordChangedEventArgs> RecordChanged
		{
			add { _wrapper.RecordChanged += value; }
			remove { _wrapper.RecordChanged -= value; }
		}

		public Task OpenAsync(FormVerb verb, string recordId) => _Run(() => { _wrapper.Open(verb, recordId); return true; });

		public Task CloseAsync() => _Run(() => { _wrapper.Close(); return true; });

		public Task SetBindingsAsync(IEnumerable<DataFieldDescriptor> bindings) => _Run(() => { _wrapper.SetBindings(bindings); return true; });

		public Task<IEnumerable<Tuple<string, object>>> GetEnumValuesAsync(DataFieldIdentifier identifier) => _Run(() => _wrapper.GetEnumValues(identifier));

		public Task<IEnumerable<IDataFieldState>> GetRecordAsync() => _Run(() => _wrapper.GetRecord());

		public Task SetFieldValueAsync(DataFieldIdentifier identifier, object newValue) => _Run(() => { _wrapper.SetFieldValue(identifier, newValue); return true; });

		public Task<bool> ValidateFieldAsync(DataFieldIdentifier identifier) => _Run(() => _wrapper.ValidateField(identifier));

		public Task<CommitResult> CommitAsync() => _Run(() => _wrapper.Commit());

		public Task<ExecuteActionResult> ExecuteActionAsync(string actionName, string fieldName) => _Run(() => _wrapper.ExecuteAction(actionName, fieldName));

		public Task<LookupDisplayRecord> GetLookupDisplayRecordAsync(DataFieldIdentifier identifier, IEnumerable<DataFieldDescriptor> columnBindings) => _Run(() => _wrapper.GetLookupDisplayRecord(identifier, columnBindings));

		public Task<LookupSearchResult> SearchLookupDataAsync(DataFieldIdentifier identifier, string searchExpression, IEnumerable<DataFieldDescriptor> columnBindings) => _Run(() => _wrapper.SearchLookupData(identifier, searchExpression, columnBindings));

		public Task<IEnumerable<TextTemplateBase>> GetTextTemplateTreeAsync(DataFieldIdentifier identifier) => _Run(() => _wrapper.GetTextTemplateTree(identifier));

		public Task<string> GetTextTemplateTextAsync(string textTemplateId) => _Run(() => _wrapper.GetTextTemplateText(textTemplateId));

		public void Dispose()
		{
			_wrapper.Dispose();
		}

		private static Task<T> _Run<T>(Func<T> call)
		{
			var tcs = new TaskCompletionSource<T>();
			try
			{
				tcs.SetResult(call());
			}
			catch (Exception ex)
			{
				tcs.SetException(ex);
			}
			return tcs.Task;
		}
	}
}
