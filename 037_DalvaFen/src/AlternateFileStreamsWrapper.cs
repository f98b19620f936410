/*
 * Holds one named stream's name and text, cleaned by NormalizeAnsi, which drops NUL characters,
 * and turns them into a two-column list row.
 */
using System;
using System.Windows.Forms;
using DalvaFen.Properties;

namespace DalvaFen {
    public class AlternateFileStreamsWrapper {
        public string streamName;
        public string streamContents;

        public AlternateFileStreamsWrapper() { }
        public AlternateFileStreamsWrapper(string streamName, string streamContents) {
            this.streamName = streamName.NormalizeAnsi();
            this.streamContents = streamContents.NormalizeAnsi();
        }

        /// <summary>
        /// XORs the hashes of both strings; the leading 0 does not change the result, and both
        /// fields must be non-null.
        /// </summary>
        public override int GetHashCode() {
            return 0 ^
                this.streamName.GetHashCode() ^
                this.streamContents.GetHashCode();
        }

        public ListViewItem ToListViewItem() {
            ListViewItem retItem;
            // Text containing CR or LF is kept in Tag and the row shows a resource placeholder
            // instead. Single-line text is shown directly, and Tag is set to string.Empty rather
            // than left null.
            if(streamContents.IndexOf('\r') > 0 || streamContents.IndexOf('\n') > 0) {
                retItem = new ListViewItem(new[] { streamName, Strings.Multiline_contents });
                retItem.Tag = streamContents;
            }
            else {
                retItem = new ListViewItem(new[] { streamName, streamContents });
                retItem.Tag = string.Empty;
            }

            return retItem;
        }
    }
}
