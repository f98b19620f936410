// Stand-in for the data containers of the native DRADEREX engine (pritatec.dll): the object behind
// PRITATEC_CreateDataContainer*, answering the IAMSDataContainer(2) calls of 044 from the records of the demo
// system (system.xml, kept in memory), with the native memory layouts 044 reads (DC_Record, DC_Field, ...).
// Holds only the calls 044 makes. The interface is 044's; the engine implements it by name, through a proxy.
namespace DRADEREX.Win32
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using System.Xml.Linq;

    internal sealed class DemoDataContainer : RealProxy
    {
        const int DCF_Editable = 1, DCF_Visible = 2, DCF_Valid = 4, DCF_Required = 8;

        readonly int _version;
        readonly IntPtr _hwndParent;
        readonly string _service;
        readonly string _table;
        readonly List<string> _bindings = new List<string>();
        readonly HashSet<string> _changed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        XElement _record;
        Dictionary<string, object> _values;
        string _verb;

        private DemoDataContainer(Type type, int version, IntPtr hwndParent, string service, string table)
            : base(type)
        {
            _version = version;
            _hwndParent = hwndParent;
            _service = service;
            _table = table;
        }

        /// <summary>
        /// Returns the IUnknown of a new data container, or zero when the demo system defines no record for
        /// the service and table (nor the given record).
        /// </summary>
        internal static IntPtr Create(int version, IntPtr hwndParent, IntPtr serviceName, IntPtr tableAlias, IntPtr recordId)
        {
            string service = _Bstr(serviceName), table = _Bstr(tableAlias), id = _Bstr(recordId);
            if (!_Records(service, table).Any(r => id == null || (string)r.Attribute("id") == id))
                return IntPtr.Zero;
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("DRADEREX.Win32.IAMSDataContainer2")).First(t => t != null);
            return Marshal.GetIUnknownForObject(new DemoDataContainer(type, version, hwndParent, service, table).GetTransparentProxy());
        }

        private static IEnumerable<XElement> _Records(string service, string table)
        {
            return DemoSystem.Current.Root.Elements("record").Where(r => string.Equals((string)r.Attribute("service"), service, StringComparison.OrdinalIgnoreCase)
                && string.Equals((string)r.Attribute("table"), table, StringComparison.OrdinalIgnoreCase));
        }

        private static string _Bstr(IntPtr p)
        {
            return p == IntPtr.Zero ? null : Marshal.PtrToStringBSTR(p);
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var args = call.Args;
            object result = null;
            switch (call.MethodName)
            {
                case "Open": result = _Open(_Bstr((IntPtr)args[0]), _Bstr((IntPtr)args[1])); break;
                case "Close": _verb = null; _record = null; break;
                case "SetBindings": _SetBindings((int)args[0], (IntPtr)args[1]); break;
                case "GetRecord": result = _NativeRecord(_bindings); break;
                case "GetRecordChanges": result = _NativeRecord(_bindings.Where(_changed.Contains).ToList()); _changed.Clear(); break;
                case "FreeRecord": _FreeRecord((IntPtr)args[0]); break;
                case "SetFieldValue": _values[_Bstr((IntPtr)args[1])] = Marshal.GetObjectForNativeVariant((IntPtr)args[2]); _changed.Add(_Bstr((IntPtr)args[1])); break;
                case "ValidateField": result = _IsValid(_Bstr((IntPtr)args[1])); break;
                case "Commit": result = _Commit(args); break;
                case "ExecuteAction": args[2] = Marshal.StringToBSTR("Action '" + _Bstr((IntPtr)args[0]) + "' is not defined."); result = false; break;
                case "FreeMessage": Marshal.FreeBSTR((IntPtr)args[0]); break;
                case "GetEnumValues": case "GetTextTemplates": result = Marshal.AllocCoTaskMem(4 * IntPtr.Size); Marshal.WriteInt32((IntPtr)result, 0); break;
                case "FreeEnumValues": case "FreeTextTemplates": Marshal.FreeCoTaskMem((IntPtr)args[0]); break;
                case "GetContextWindowHandle": result = _hwndParent; break;
                default: result = call.MethodBase is System.Reflection.MethodInfo && ((System.Reflection.MethodInfo)call.MethodBase).ReturnType == typeof(IntPtr) ? (object)IntPtr.Zero : null; break;
            }
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }

        /// <summary>
        /// Display and modify need an existing record, insert starts an empty one; a refused open is zero.
        /// </summary>
        private IntPtr _Open(string verb, string recordId)
        {
            _record = verb == "insert" ? new XElement("record", new XAttribute("service", _service), new XAttribute("table", _table))
                : _Records(_service, _table).FirstOrDefault(r => (string)r.Attribute("id") == recordId);
            if (_record == null)
                return IntPtr.Zero;
            _verb = verb;
            _values = _record.Elements("field").ToDictionary(f => (string)f.Attribute("name"), f => (object)(string)f.Attribute("value"), StringComparer.OrdinalIgnoreCase);
            _changed.Clear();
            return new IntPtr(1);
        }

        /// <summary>
        /// DC_FieldDescriptor (version 7 and later): table alias and field name BSTRs and the field type; before
        /// version 7 DC_FieldSpecifier without the type.
        /// </summary>
        private void _SetBindings(int count, IntPtr descriptors)
        {
            int size = (_version >= 7 ? 3 : 2) * IntPtr.Size;
            _bindings.Clear();
            for (int i = 0; i < count; i++)
                _bindings.Add(_Bstr(Marshal.ReadIntPtr(descriptors, i * size + IntPtr.Size)));
        }

        private bool _IsValid(string field)
        {
            var required = _record.Elements("field").Any(f => string.Equals((string)f.Attribute("name"), field, StringComparison.OrdinalIgnoreCase) && (bool?)f.Attribute("required") == true);
            object value;
            return !required || (_values.TryGetValue(field, out value) && !string.IsNullOrEmpty(Convert.ToString(value)));
        }

        /// <summary>
        /// Stores the values into the in-memory record (an inserted record gets the next id); a required
        /// field without value refuses the commit with a message.
        /// </summary>
        private bool _Commit(object[] args)
        {
            var invalid = _bindings.FirstOrDefault(f => !_IsValid(f));
            args[0] = Marshal.StringToBSTR(invalid == null ? "Saved." : "Field " + invalid + " is required.");
            args[1] = IntPtr.Zero;
            if (invalid != null)
                return false;
            foreach (var value in _values)
            {
                _record.Elements("field").Where(f => string.Equals((string)f.Attribute("name"), value.Key, StringComparison.OrdinalIgnoreCase)).Remove();
                _record.Add(new XElement("field", new XAttribute("name", value.Key), new XAttribute("value", Convert.ToString(value.Value))));
            }
            if (_record.Parent == null)
            {
                _record.SetAttributeValue("id", _Records(_service, _table).Select(r => (int?)r.Attribute("id") ?? 0).DefaultIfEmpty().Max() + 1);
                DemoSystem.Current.Root.Add(_record);
            }
            args[1] = Marshal.StringToBSTR((string)_record.Attribute("id"));
            return true;
        }

        /// <summary>
        /// DC_Record: record id BSTR, field count, then the DC_Field array inline (table alias and field name
        /// BSTRs, VARIANT pointer, flags), each IntPtr-aligned.
        /// </summary>
        private IntPtr _NativeRecord(List<string> fields)
        {
            int fieldSize = 4 * IntPtr.Size;
            var p = Marshal.AllocCoTaskMem(2 * IntPtr.Size + fields.Count * fieldSize);
            Marshal.WriteIntPtr(p, _record.Attribute("id") == null ? IntPtr.Zero : Marshal.StringToBSTR((string)_record.Attribute("id")));
            Marshal.WriteInt32(p, IntPtr.Size, fields.Count);
            for (int i = 0; i < fields.Count; i++)
            {
                var f = p + 2 * IntPtr.Size + i * fieldSize;
                object value;
                var variant = IntPtr.Zero;
                if (_values.TryGetValue(fields[i], out value) && value != null)
                {
                    variant = Marshal.AllocCoTaskMem(16);
                    Marshal.GetNativeVariantForObject(value, variant);
                }
                Marshal.WriteIntPtr(f, Marshal.StringToBSTR(_table));
                Marshal.WriteIntPtr(f, IntPtr.Size, Marshal.StringToBSTR(fields[i]));
                Marshal.WriteIntPtr(f, 2 * IntPtr.Size, variant);
                Marshal.WriteInt32(f, 3 * IntPtr.Size, DCF_Visible | (_verb == "display" ? 0 : DCF_Editable) | (_IsValid(fields[i]) ? DCF_Valid : 0)
                    | (_record.Elements("field").Any(e => (string)e.Attribute("name") == fields[i] && (bool?)e.Attribute("required") == true) ? DCF_Required : 0));
            }
            return p;
        }

        private static void _FreeRecord(IntPtr p)
        {
            if (Marshal.ReadIntPtr(p) != IntPtr.Zero)
                Marshal.FreeBSTR(Marshal.ReadIntPtr(p));
            int count = Marshal.ReadInt32(p, IntPtr.Size);
            for (int i = 0; i < count; i++)
            {
                var f = p + 2 * IntPtr.Size + i * 4 * IntPtr.Size;
                Marshal.FreeBSTR(Marshal.ReadIntPtr(f));
                Marshal.FreeBSTR(Marshal.ReadIntPtr(f, IntPtr.Size));
                var variant = Marshal.ReadIntPtr(f, 2 * IntPtr.Size);
                if (variant != IntPtr.Zero)
                {
                    // VT_BSTR values own their string.
                    if (Marshal.ReadInt16(variant) == 8)
                        Marshal.FreeBSTR(Marshal.ReadIntPtr(variant, 8));
                    Marshal.FreeCoTaskMem(variant);
                }
            }
            Marshal.FreeCoTaskMem(p);
        }
    }
}
