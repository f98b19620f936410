/*
 * Bundles what a navigation request points at (a target type, link, full path, windowless flag,
 * menu entry and caption) into one value that methods can return. The shorter constructors chain
 * down to the six-argument one. Along the way they fill the caption with null, the menu entry with
 * MenuEntry.Empty, the flag with false and any missing link or path with String.Empty. Equality
 * compares all six fields, and the hash combines the same six, so equal targets hash alike.
 */
using System;

using DRADEREX.Win32;

namespace draderex.Menu.Core.Foundation
{
    /// <summary>
    /// Combines Link, FullPath, TargetType toguether into
    /// a small struct that can be returned by methods
    /// </summary>
    public struct NavigationTarget
    {
        // Private members
        static NavigationTarget  _empty = new NavigationTarget( NavigationTargetType.Empty, null, null );


        // Public members
        public NavigationTargetType  TargetType;
        public String                Link;
        public String                FullPath;
        public Boolean               WindowLess;
        public MenuEntry             MenuEntry;
        public String                Caption;

        /// <summary>
        /// Looks only at TargetType. So new NavigationTarget(NavigationTargetType.Empty) reports
        /// IsEmpty yet is != Empty, because its Link and FullPath are String.Empty while the shared
        /// Empty value holds null in both.
        /// </summary>
        public Boolean IsEmpty
        {
            get
            {
                return ( this.TargetType == NavigationTargetType.Empty );
            }
        }

        /// <summary>
        /// The shared value has Link, FullPath and Caption null, WindowLess false and
        /// MenuEntry.Empty. Because this is a struct, each caller gets its own copy, so setting
        /// fields on the result leaves _empty unchanged.
        /// </summary>
        public static NavigationTarget  Empty
        {
            get
            {
                return _empty;
            }
        }

        public NavigationTarget( NavigationTargetType targetType, String link, String fullPath, Boolean windowLess, MenuEntry menuEntry, String caption )
        {
            this.TargetType   = targetType;
            this.Link         = link;
            this.FullPath     = fullPath;
            this.WindowLess   = windowLess;
            this.MenuEntry    = menuEntry;
            this.Caption      = caption;
        }

        public NavigationTarget( NavigationTargetType targetType, String link, String fullPath, Boolean windowLess, MenuEntry menuEntry )
          : this( targetType, link, fullPath, windowLess, menuEntry, null)
        {
        }

        /// <summary>
        /// Defaults the menu entry to MenuEntry.Empty and, through the next constructor, the
        /// caption to null.
        /// </summary>
        public NavigationTarget( NavigationTargetType targetType, String link, String fullPath, Boolean windowLess )
          : this( targetType, link, fullPath, windowLess, MenuEntry.Empty )
        {
        }

        public NavigationTarget( NavigationTargetType targetType, String link, String fullPath )
          : this( targetType, link, fullPath, false )
        {
        }

        /// <summary>
        /// Takes the windowless flag but no full path, which becomes String.Empty.
        /// </summary>
        public NavigationTarget( NavigationTargetType targetType, String link, Boolean windowLess )
         : this( targetType, link, String.Empty, windowLess )
        {
        }

        public NavigationTarget( NavigationTargetType targetType, String link )
          : this( targetType, link, String.Empty )
        {
        }

        public NavigationTarget( NavigationTargetType targetType )
          : this ( targetType, String.Empty, String.Empty )
        {
        }

        /// <summary>
        /// True only for the SubTree type; every other type, Empty included, gives false.
        /// </summary>
        public Boolean  IsDirectory
        {
            get
            {
                return ( this.TargetType == NavigationTargetType.SubTree );
            }
        }

        public override Boolean  Equals(object obj)
        {
            return ( obj is NavigationTarget ? InternalEquals( this, (NavigationTarget)obj ) : false );
        }

        public Boolean  Equals( NavigationTarget other )
        {
            return InternalEquals( this, other );
        }

        public static Boolean  operator == ( NavigationTarget target1, NavigationTarget target2 )
        {
            return InternalEquals( target1, target2 );
        }

        public static Boolean  operator != ( NavigationTarget target1, NavigationTarget target2 )
        {
            return !InternalEquals( target1, target2 );
        }

        private static Boolean  InternalEquals(NavigationTarget target1, NavigationTarget target2)
        {
            if ( Object.ReferenceEquals( target1, target2 ) )
            {
                return true;
            }
            if ( Object.ReferenceEquals( target1, null ) || Object.ReferenceEquals( target2, null ) )
            {
                return false;
            }

            // Strings are compared by value with ==, so a null field and an empty string count as
            // different. MenuEntry is compared through its own == operator.
            return ( ( target1.TargetType == target2.TargetType ) &&
                     ( target1.Link == target2.Link ) &&
                     ( target1.FullPath == target2.FullPath ) && 
                     ( target1.WindowLess == target2.WindowLess ) &&
                     ( target1.MenuEntry == target2.MenuEntry ) &&
                     ( target1.Caption == target2.Caption ) );
        }

        public override int GetHashCode()
        {
            // XORs the six field hashes. Null strings are mapped to String.Empty so GetHashCode is
            // never called on null, which makes null and "" hash alike even though they compare
            // unequal.
            return ( this.TargetType.GetHashCode() ^ 
                    ( this.Link ?? String.Empty ).GetHashCode() ^
                    ( this.FullPath ?? String.Empty ).GetHashCode() ^ 
                    this.WindowLess.GetHashCode() ^
                    this.MenuEntry.GetHashCode() ^
                    ( this.Caption ?? String.Empty ).GetHashCode() );
        }
    }
}
