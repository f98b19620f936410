namespace DRADEREX.Win32
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Kind of a menu entry, which tells how the entry is run.
    /// </summary>
    public enum MenuClass
    {
        Menu = 0,
        Service,
        ModuleOutside,
        Command,
        Dynamic,
        ShellExecute,
        byApplication,
        MenuClassUrl,
        MenuClassMsg,
        MenuClassScript,
        MenuClassLegacy,
        MenuVersions,
    }

    /// <summary>
    /// One entry of a DRADEREX menu as GetMenus/GetMdiMenus deliver it: a flat list in tree order, where
    /// nLevel gives the depth. The default value is <see cref="Empty"/>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct MenuEntry
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string cItem;
        [MarshalAs(UnmanagedType.LPStr)]
        public string cCaption;
        public MenuClass nClass;
        public int nCargo;
        [MarshalAs(UnmanagedType.LPStr)]
        public string pCargo;
        public int nLevel;
        public IntPtr hID;
        [MarshalAs(UnmanagedType.Bool)]
        public bool lChecked;
        [MarshalAs(UnmanagedType.Bool)]
        public bool lEnabled;

        public static readonly MenuEntry Empty = new MenuEntry();

        public bool IsEmpty
        {
            get { return this == Empty; }
        }

        public static bool operator ==(MenuEntry entry1, MenuEntry entry2)
        {
            return entry1.cItem == entry2.cItem && entry1.cCaption == entry2.cCaption && entry1.nClass == entry2.nClass
                && entry1.nCargo == entry2.nCargo && entry1.pCargo == entry2.pCargo && entry1.nLevel == entry2.nLevel
                && entry1.hID == entry2.hID && entry1.lChecked == entry2.lChecked && entry1.lEnabled == entry2.lEnabled;
        }

        public static bool operator !=(MenuEntry entry1, MenuEntry entry2)
        {
            return !(entry1 == entry2);
        }

        public override bool Equals(object obj)
        {
            return obj is MenuEntry && this == (MenuEntry)obj;
        }

        public override int GetHashCode()
        {
            return (this.cItem ?? string.Empty).GetHashCode() ^ (int)this.nClass ^ this.nLevel;
        }
    }
}
