namespace DRADEREX.Win32
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The engine's record-editing object behind one service form (DataContainer contract). Strings travel as
    /// BSTRs, values as VARIANT pointers, records as DC_Record blocks freed with FreeRecord.
    /// </summary>
    [ComVisible(true)]
    [Guid("F04C7A50-90E9-11D2-8A40-00A0C91D1F13")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAMSDataContainer
    {
        IntPtr Open(IntPtr verb, IntPtr recordId);
        void Close();
        void SetBindings(int count, IntPtr fieldDescriptors);
        IntPtr GetRecord();
        IntPtr GetRecordChanges();
        void FreeRecord(IntPtr record);
        void SetFieldValue(IntPtr tableAlias, IntPtr fieldName, IntPtr value);
        bool ValidateField(IntPtr tableAlias, IntPtr fieldName);
        bool Commit(out IntPtr message, out IntPtr recordId);
        bool ExecuteAction(IntPtr actionName, IntPtr fieldName, out IntPtr message);
        void FreeMessage(IntPtr message);
        IntPtr GetEnumValues(IntPtr tableAlias, IntPtr fieldName);
        void FreeEnumValues(IntPtr enumValues);
        IntPtr OpenLookup(IntPtr parentWindow, IntPtr document, IntPtr tableAlias, IntPtr fieldName, IntPtr searchString, Rect controlRectangle);
        IntPtr GetLookupDisplayRecord(IntPtr tableAlias, IntPtr fieldName, int count, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] DC_FieldDescriptor[] columns);
        IntPtr SearchLookupData(IntPtr tableAlias, IntPtr fieldName, IntPtr searchExpression, int count, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] DC_FieldDescriptor[] columns);
    }

    /// <summary>
    /// Contract version 8 and later: context window and text templates.
    /// </summary>
    [ComVisible(true)]
    [Guid("F04C7A51-90E9-11D2-8A40-00A0C91D1F13")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAMSDataContainer2 : IAMSDataContainer
    {
        IntPtr GetContextWindowHandle();
        IntPtr GetTextTemplates(IntPtr tableAlias, IntPtr fieldName);
        void FreeTextTemplates(IntPtr textTemplates);
        IntPtr GetTextTemplateText(IntPtr textTemplateId);
    }

    /// <summary>
    /// Native field types of the DataContainer.
    /// </summary>
    public enum FT
    {
        VarChar,
        Logic,
        Char,
        Int,
        Numeric,
        Real,
        Date,
        DateTime,
        Time,
        GUID,
    }

    /// <summary>
    /// State flags of a field in a DC_Record; Unavailable marks a field the record does not deliver.
    /// </summary>
    [Flags]
    public enum DCF
    {
        Unspecified = 0,
        Editable = 0x01,
        Visible = 0x02,
        Valid = 0x04,
        Required = 0x08,
        Unavailable = 0x80,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DC_FieldSpecifier
    {
        public IntPtr tableAlias;
        public IntPtr fieldName;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DC_FieldDescriptor
    {
        public DC_FieldSpecifier fieldSpecifier;
        public FT fieldType;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DC_Field
    {
        public IntPtr tableAlias;
        public IntPtr fieldName;
        public IntPtr value;
        public DCF flags;
    }

    /// <summary>
    /// Record id and field count, followed by the fields inline (fields is the first of them).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DC_Record
    {
        public IntPtr recordId;
        public int fieldCount;
        public DC_Field fields;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DC_RecordList
    {
        public int recCount;
        public IntPtr recordPtrs;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DC_EnumValue
    {
        public IntPtr caption;
        public IntPtr value;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DC_EnumValues
    {
        public int valueCount;
        public DC_EnumValue values;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DC_TextTemplateItem
    {
        public IntPtr textTemplateId;
        public IntPtr caption;
        public int level;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DC_TextTemplates
    {
        public int itemCount;
        public DC_TextTemplateItem items;
    }
}
