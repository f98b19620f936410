// Stand-in for DAVID's DvApi32 COM type library, which cannot be had here: the types DalreRel.Tools.David.Connector
// uses, taken from the part's embedded interop copy (src/DvApi32), plus DavidAPI, MailItem and Attachment. It holds
// only the members the project calls; DavidAPIClass.cs does the work.
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using DvApi32;

namespace DvApi32
{
    #region DvOTypes constants

    public enum DvArchiveTypes
    {
        DvArchiveRoot = 0,
        DvArchiveUserRoot = 1,
        DvArchiveCommon = 2,
        DvArchiveFaxBox = 3,
        DvArchiveAddress = 4,
        DvArchiveTextModules = 5,
        DvArchiveWeb = 6,
        DvArchiveGroups = 7,
        DvArchiveForms = 8,
        DvArchiveNews = 9,
        DvArchiveTemplate = 10,
        DvArchiveFormsInclude = 11,
        DvArchiveTVIndex = 12,
        DvArchiveStyles = 13,
        DvArchiveAutomationState = 14,
        DvArchiveErrorLog = 15,
        DvArchiveMedia = 16,
        DvArchiveCommonSpam = 17,
        DvArchivePersonal = 100,
        DvArchivePersonalIn = 101,
        DvArchivePersonalOut = 102,
        DvArchivePersonalTextModules = 103,
        DvArchivePersonalContacts = 104,
        DvArchivePersonalDrafts = 105,
        DvArchivePersonalAddress = 106,
        DvArchivePersonalCalendar = 107,
        DvArchivePersonalReminder = 108,
        DvArchivePersonalToDo = 109,
        DvArchivePersonalLinks = 110,
        DvArchivePersonalTemplate = 111,
        DvArchivePersonalTrash = 112,
        DvArchivePersonalPortal = 113,
        DvArchivePersonalTV = 114,
        DvArchivePersonalAccessLog = 115,
        DvArchivePersonalSpam = 116,
        DvArchiveJobs = 1000,
    }
    public enum DvItemTypes
    {
        DvUnknownItem = 0,
        DvAddressItem = 1,
        DvEMailItem = 2,
        DvFaxItem = 3,
        DvSMSItem = 4,
        DvVoiceItem = 5,
        DvTMailItem = 6,
        DvCalendarItem = 7,
        DvLinkItem = 8,
        DvVideoItem = 9,
        DvAudioItem = 10,
        DvTVProgramItem = 11,
        DvTaskItem = 12,
    }

    #endregion

    #region Interfaces

    [ComImport]
    [Guid("2E97D879-ACC5-49EC-A223-F2DDD2BEB47C")]
    public interface Account
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10000102)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Archive GetSpecialArchive([In] DvArchiveTypes typeArchive);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x1000010e)]
        void Logoff();
    }

    [ComImport]
    [Guid("26FCB2F2-C20C-4297-8C93-79E4A6F3072D")]
    public interface Archive
    {
        [DispId(0x10000107)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object NewItem(DvItemTypes Type);
    }

    [ComImport]
    [DefaultMember("Item")]
    [Guid("27D2AB4A-A4D3-4C66-9277-F06C9175387B")]
    public interface Attachments : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(0)]
        Attachment Item([In][MarshalAs(UnmanagedType.Struct)] object vIndex);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10000100)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Attachment Add([In][MarshalAs(UnmanagedType.Struct)] object vFile, [MarshalAs(UnmanagedType.BStr), Optional, In] string bstrDescription);
    }

    /// <summary>
    /// Declared with no members here, so nothing can be read or set through a MailItem reference
    /// itself. CalendarItem and TaskItem redeclare the members the project uses, while DAVID's own
    /// mail item exposes its properties directly.
    /// </summary>
    [ComImport]
    [Guid("3C1D6A4E-8F2B-4D7A-9E15-6B0C2F4A8D31")]
    public interface MailItem
    {
    }

    /// <summary>
    /// Empty in this stub, so an Attachment returned by Attachments.Add or Item offers nothing to
    /// read. DAVID's attachment object carries its own properties.
    /// </summary>
    [ComImport]
    [Guid("4A7E2C90-1B3D-4F65-8C27-D95E0A6B1F42")]
    public interface Attachment
    {
    }

    [ComImport]
    [Guid("2B3299CE-0215-424A-B1A1-F468D0B09B1B")]
    public interface CalendarItem : MailItem
    {
        [DispId(0x10000014)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([MarshalAs(UnmanagedType.Struct), In, Optional] object vTarget, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vType);

        // Properties

        [DispId(0x10000016)]
        Attachments Attachments { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10000016)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x1000001a)]
        string Subject { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x1000001a)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x1000001a)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x10000100)]
        FormattedText BodyText { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10000100)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10001000)]
        object StartTime { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001000)][return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001000)][param: In][param: MarshalAs(UnmanagedType.Struct)] set; }

        [DispId(0x10001001)]
        object StopTime { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001001)][return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001001)][param: In][param: MarshalAs(UnmanagedType.Struct)] set; }

        [DispId(0x10001004)]
        int Reminder { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001004)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001004)][param: In] set; }
    }

    [ComImport]
    [Guid("2F7DC2CD-552E-4FE1-BF35-E75F4593F455")]
    public interface FormattedText
    {
        // Properties

        [DispId(0x10000100)]
        string PlainText { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10000100)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10000100)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }
    }

    [ComImport]
    [Guid("2922CA18-433C-4283-8DEC-0F837F116FF2")]
    [CoClass(typeof(DavidAPIClass))]
    public interface DavidAPI : IApplication
    {
    }

    [ComImport]
    [Guid("2922CA18-433C-4283-8DEC-0F837F116FF2")]
    public interface IApplication
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x10000103)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Account Logon([In, MarshalAs(UnmanagedType.Struct), Optional] object server
            , [MarshalAs(UnmanagedType.Struct), In, Optional] object User
            , [In][MarshalAs(UnmanagedType.Struct), Optional] object password
            , [In][Optional][MarshalAs(UnmanagedType.Struct)] object profile
            , [Optional][MarshalAs(UnmanagedType.Struct), In] object Dctl
            , [Optional][MarshalAs(UnmanagedType.Struct), In] object cmd);
    }

    [ComImport]
    [Guid("28FA4F3C-7521-4190-8A96-E03A17746317")]
    public interface MessageOptions
    {
        [DispId(0x10000117)]
        object ReminderTime { [DispId(0x10000117)][MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)] get; [DispId(0x10000117)][MethodImpl(MethodImplOptions.InternalCall)][param: In][param: MarshalAs(UnmanagedType.Struct)] set; }
    }

    [ComImport]
    [Guid("F0297491-CA20-41FC-B396-297700243263")]
    public interface TaskItem : MailItem
    {
        [DispId(0x10000014)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([MarshalAs(UnmanagedType.Struct), In, Optional] object vTarget, [In, Optional, MarshalAs(UnmanagedType.Struct)] object vType);

        // Properties

        [DispId(0x10000016)]
        Attachments Attachments { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10000016)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x1000001a)]
        string Subject { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x1000001a)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x1000001a)][param: In][param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(0x10000100)]
        FormattedText BodyText { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10000100)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10000106)]
        MessageOptions Options { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10000106)][return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x10001000)]
        object StartTime { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001000)][return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001000)][param: In][param: MarshalAs(UnmanagedType.Struct)] set; }

        [DispId(0x10001001)]
        object DueTime { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001001)][return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001001)][param: In][param: MarshalAs(UnmanagedType.Struct)] set; }

        [DispId(0x10001004)]
        int Reminder { [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001004)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(0x10001004)][param: In] set; }
    }
    #endregion
}
