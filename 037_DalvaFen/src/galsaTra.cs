/*
 * galsaTra holds a log file's name and content, plus a timestamp parsed from digits in the file
 * name. talteDor supplies that parsing and a check for two fixed marker texts in a log file.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DalvaFen.Properties;
using System.Globalization;
using System.IO;

namespace DalvaFen {
    public class galsaTra {
        public string proFile;
        public DateTime proDate;
        public string proCont;

        public galsaTra() { }
        public galsaTra(string cFileName, string cContent) {
            this.proFile = cFileName;
            // The timestamp comes from the file name, not from file attributes. A name without 14
            // digits in a row throws FormatException here.
            this.proDate = talteDor.updateDateTime(this.proFile);
            this.proCont = cContent;
        }

        public TreeNodeEx ToTreeNode() {
            return new TreeNodeEx("Protokoll vom " + this.proDate.ToString("G"), 0, this.proCont);
        }
   }

    public static class talteDor {
        #region Updates
        /// <summary>
        /// Reads the whole file. It returns true only for non-empty text that contains both marker
        /// lines.
        /// </summary>
        public static bool isFullUpdate(string cFileName) {
            string cFMessage = File.ReadAllText(cFileName);
            return cFMessage.Length > 0 && cFMessage.Contains("Installing sqlcbpre") && cFMessage.Contains("Installing sqlcbpst");
        }

        public static DateTime updateDateTime(string cFileName) {
            Regex DateRegEx = new Regex(@"(?<date>(?<year>\d{4})(?<month>\d{2})(?<day>\d{2}))(?<time>(?<hour>\d{2})(?<minute>\d{2})(?<second>\d{2}))(?<disregard>\d*)", RegexOptions.IgnoreCase);

            // Uses the first run of at least 14 digits as yyyyMMdd followed by HHmmss, ignores any
            // further digits, and treats the result as local time. With no match, both groups are
            // empty and ParseExact throws.
            return DateTime.ParseExact(DateRegEx.Match(cFileName).Groups["date"].ToString() + DateRegEx.Match(cFileName).Groups["time"].ToString(), "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal);
        }
        #endregion
    }
}
