/*
 * Holds one file-type or protocol association and turns it into a tree node whose rows list its
 * type, ProgID, content type and open command. It also hashes these same fields.
 */
using System.Resources;
using System.Windows.Forms;
using DalvaFen.Detectors;
using DalvaFen.Properties;

namespace DalvaFen {
    /// <summary>
    /// One file extension or protocol with its ProgID, content type and open command.
    /// </summary>
    public class FileHandlerAssocWrapper {
        public string name;
        public AssocType assocType;
        public string progId;
        public string contentType;
        public string command;

        public FileHandlerAssocWrapper() { }
        public FileHandlerAssocWrapper(string name, AssocType assocType, string progId, string contentType, string command) {
            this.name = name;
            this.assocType = assocType;
            this.progId = progId;
            this.contentType = contentType;
            this.command = command;
        }

        public override int GetHashCode() {
            // Null fields hash as empty strings, so null and empty give the same result.
            return 0 ^
                (name ?? "").GetHashCode() ^
                assocType.GetHashCode() ^
                (progId ?? "").GetHashCode() ^
                (contentType ?? "").GetHashCode() ^
                (command ?? "").GetHashCode();
        }

        /// <summary>
        /// An entry without an open command is shown as not available.
        /// </summary>
        public TreeNodeEx ToTreeNode() {
            // The type label is looked up from resources named "AssocType_" plus the enum member
            // name.
            ResourceManager rm = new ResourceManager(DetectionInfo.StringResourcesPath, GetType().Assembly);

            // The open-with row carries the command in its Tag as well as in its text.
            return new TreeNodeEx(name, string.IsNullOrEmpty(command) ? 1 : 0, new ListViewItem[] {
                new ListViewItem(new[] { Strings.Type, rm.GetString("AssocType_" + assocType.ToString()) }),
                new ListViewItem(new[] { Strings.Registry_Association, progId }),
                new ListViewItem(new[] { "Content Type", contentType }),
                new ListViewItem(new[] { Strings.Open_with, command }) { Tag = command }
            });
        }
    }
}
