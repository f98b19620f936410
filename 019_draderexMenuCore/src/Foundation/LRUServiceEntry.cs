/*
 * Holds one recently used service as caption, URL and last access time, visible to COM under a
 * fixed GUID; two entries count as equal by URL alone, ignoring case and caption.
 */
using System;
using System.Runtime.InteropServices;

namespace draderex.Menu.Core.Foundation
{
    [Guid("F60320C2-97BE-4dd0-9E1A-31080E442243")]
    [ComVisible(true)]
    public class LRUServiceEntry
    {
        private DateTime _lastAccess;
        private string _caption;
        private string _url;

        public LRUServiceEntry()
        {
        }

        public LRUServiceEntry(string caption, string url)
        {
            // Only this constructor stamps the access time; the parameterless one leaves
            // LastAccess at DateTime.MinValue until it is set.
            _lastAccess = DateTime.Now;
            _caption = caption;
            _url = url;
        }

        public DateTime LastAccess
        {
            get { return _lastAccess; }
            set { _lastAccess = value; }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public override bool Equals(object obj)
        {
            var e = obj as LRUServiceEntry;
            if (e == null)
            {
                return false;
            }

            // The comparison ignores case, so "DRADEREX:Foo" and "draderex:foo" count as the same
            // entry.
            return string.Compare(_url, e.Url, true) == 0;
        }

        public override string ToString()
        {
            // Falls back to the URL when no caption was given.
            return _caption ?? _url;
        }

        public override int GetHashCode()
        {
            return _url.GetHashCode();
        }
    }
}
