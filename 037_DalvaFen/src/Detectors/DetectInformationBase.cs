/*
 * Base for the detectors. It holds the shared result fields, a hash over them that detectors store
 * after detection and compare later, MSI product lookups, and default tree and display-state
 * building. Subclasses implement Detect and ToListViewItems and usually extend GetHashCode with
 * their own fields by XOR. ReturnAsTreeNode combines GetDisplayState, ToListViewItems and
 * ToTreeNodes into one node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static syneNor.Win32.Interop.Msi;
using DalvaFen.Properties;

namespace DalvaFen.Detectors
{
    #region DetectInformationBase

    public abstract class DetectInformationBase
    {
        /// <summary>
        /// Name of the component.
        /// </summary>
        public string Name;

        /// <summary>
        /// State of the detection
        /// </summary>
        public DetectionState DetectionState;

        /// <summary>
        /// Directory,File or Registry entries.
        /// </summary>
        public DetectionFileInfo[] Components;
        public DetectionFileInfo[] ConfigFiles;

        /// <summary>
        /// Error messages.
        /// </summary>
        public string ErrorMessage;

        public string ProcessorArchitecture;
        public string OSVersion;
        /// <summary>
        /// Hash stored after detection. It is not itself part of GetHashCode, so comparing it with
        /// a fresh GetHashCode shows whether any hashed field changed since.
        /// </summary>
        public int HashCode;

        public abstract void Detect();

        public abstract ListViewItem[] ToListViewItems();

        /// <summary>
        /// Starts at Unknown and only lowers the state to NotInstalled when VersionString or
        /// ProductName cannot be read; it never sets Installed. Failed reads leave setupVersion or
        /// productName null. An AssignmentType of "0" means per-user and "1" means per-machine,
        /// matching the MSI property; anything else, or a failed read, stays NotDetected.
        /// </summary>
        protected static void GetProductInformation(string productCode, out DetectionState detectionState, out string setupVersion, out string productName, out AssignmentType assignmentType)
        {
            detectionState = DetectionState.Unknown;
            setupVersion = string.Empty;
            assignmentType = AssignmentType.NotDetected;

            // VersionString
            if (GetProductInfo(productCode, "VersionString", out setupVersion) != 0)
            {
                detectionState = DetectionState.NotInstalled;
            }

            if (GetProductInfo(productCode, "ProductName", out productName) != 0)
            {
                detectionState = DetectionState.NotInstalled;
            }

            string rawAssignedType = string.Empty;
            if (GetProductInfo(productCode, "AssignmentType", out rawAssignedType) == 0)
            {
                if (rawAssignedType == "0")
                {
                    assignmentType = AssignmentType.PerUser;
                }
                else if (rawAssignedType == "1")
                {
                    assignmentType = AssignmentType.PerMachine;
                }
                else
                {
                    assignmentType = AssignmentType.NotDetected;
                }
            }
        }

        /// <summary>
        /// Returns the MSI error code, 0 on success, along with the property value. A capacity of
        /// 512 characters is passed. On any non-zero result, such as a value too long for that
        /// capacity, value is null.
        /// </summary>
        protected static int GetProductInfo(string productCode, string property, out string value)
        {
            int capacity;
            var signatureBuffer = new StringBuilder(1024);
            capacity = 512;
            int returnValue = UnsafeNativeMethods.MsiGetProductInfo(productCode, property, signatureBuffer, ref capacity);
            if (returnValue == 0)
            {
                value = signatureBuffer.ToString();
                return returnValue;
            }
            value = null;
            return returnValue;
        }

        /// <summary>
        /// XORs the hashes of the non-null fields, so field order does not matter. ConfigFiles and
        /// HashCode are not included.
        /// </summary>
        public override int GetHashCode()
        {
            int code = 0;

            if (Name != null)
                code ^= Name.GetHashCode();

            code ^= DetectionState.GetHashCode();

            if (Components != null)
                foreach (var thisComponent in Components)
                {
                    code ^= thisComponent.GetHashCode();
                }

            if (ErrorMessage != null)
                code ^= ErrorMessage.GetHashCode();

            if (ProcessorArchitecture != null)
                code ^= ProcessorArchitecture.GetHashCode();

            if (OSVersion != null)
                code ^= OSVersion.GetHashCode();

            return code;
        }

        /// <summary>
        /// Writes nothing when output is null. With null or no parts it still appends a bare
        /// newline.
        /// </summary>
        protected void AppendLine(StringBuilder output, params string[] parts)
        {
            if (output != null)
            {
                if (parts != null)
                {
                    foreach (var part in parts)
                    {
                        output.Append(part);
                    }
                }
                output.Append(Environment.NewLine);
            }
        }

        /// <summary>
        /// Makes an TreeViewItem array out of the DetectInformation
        /// </summary>
        public virtual TreeNode[] ToTreeNodes()
        {
            // Builds one node per component. A component whose conversion throws is left out
            // instead of failing the whole tree.
            var result = new List<TreeNode>();
            foreach (var node in Components)
            {
                try
                {
                    result.Add(node.ToTreeNode());
                }
                catch
                {
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins. NotInstalled gives
        /// NotAvailable. Error, any error message, a hash mismatch or Unknown give Warning.
        /// Components are checked next, and only an Installed state that passes all of these gives
        /// Ok. Example: an Installed detector whose stored HashCode differs from the recomputed one
        /// shows Warning even if all its components are fine.
        /// </summary>
        public virtual DisplayState GetDisplayState()
        {
            if (DetectionState == DetectionState.NotInstalled)
            {
                return DisplayState.NotAvailable;
            }
            if (DetectionState == DetectionState.Error)
            {
                return DisplayState.Warning;
            }

            if ((ErrorMessage != null) && (ErrorMessage != string.Empty))
                return DisplayState.Warning;

            if (HashCode != GetHashCode())
                return DisplayState.Warning;

            if (DetectionState == DetectionState.Unknown) return DisplayState.Warning;

            if (Components != null)
            {
                foreach (var thisComp in Components)
                {
                    var state = thisComp.GetDisplayState();
                    // Only components reported as NotAvailable can change the result here; all
                    // others are skipped.
                    if (state != DisplayState.NotAvailable) continue;

                    // A failing component flagged WidthCheck only warns on an AMD64 machine and is
                    // ignored on other architectures. Any other failing (NotAvailable) component
                    // gives a Warning.
                    if (((int)thisComp.FileInfoType & (int)FileInfoType.WidthCheck) > 0)
                    {
                        if (ProcessorArchitecture == "AMD64")
                        {
                            return DisplayState.Warning;
                        }
                        continue;
                    }
                    return DisplayState.Warning;
                }
            }
            if (DetectionState == DetectionState.Installed)
            {
                return DisplayState.Ok;
            }
            return DisplayState.Warning;
        }

        public virtual string GetName()
        {
            return Name;
        }

        /// <summary>
        /// Recomputes the display state, rows and children on each call.
        /// </summary>
        public virtual TreeNodeEx ReturnAsTreeNode()
        {
            return new TreeNodeEx(Name, (int)GetDisplayState(), ToListViewItems(), ToTreeNodes());
        }
    }

    #endregion

    #region AssignmentTypeConverter

    /// <summary>
    /// Maps an AssignmentType to its localized label. NotDetected and any unlisted value share the
    /// NotDetected text.
    /// </summary>
    public static class AssignmentTypeConverter
    {
        public static string ToString(AssignmentType assignmentType)
        {
            switch (assignmentType)
            {
                case AssignmentType.PerMachine:
                    return Strings.AssignmentType_PerMachine;
                case AssignmentType.PerUser:
                    return Strings.AssignmentType_PerUser;
                case AssignmentType.NotDetected:
                default:
                    return Strings.AssignmentType_NotDetected;
            }
        }
    }

    #endregion
}
