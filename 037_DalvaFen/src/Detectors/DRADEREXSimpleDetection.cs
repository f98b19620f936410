/*
 * Provides the shared detection logic for one MSI product feature; the detector classes only fill
 * its fields in their constructors. Detect first gets the product code from KeyComponentCode and
 * reads the product details, plus the feature state when a feature is named. Unless the product is
 * not installed, it then passes the product code to each component and configuration file and
 * queries it. Detect stores the resulting hash in HashCode. ToListViewItems later builds
 * name/value rows and recomputes the hash to flag values that changed after detection.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using DalvaFen.Properties;
using static syneNor.Win32.Interop.Msi;

namespace DalvaFen.Detectors
{
    public class DRADEREXSimpleDetection : DetectInformationBase
    {
        public string ProductCode;

        public string ProductName;
        public string KeyComponentCode;
        public string Feature;
        public string[] ProductCodes;
        public string SetupVersion;
        public AssignmentType AssignmentType;
        private ResourceManager rm;

        /// <summary>
        /// Combines the base hash with each non-null identifying field by XOR, and always mixes in
        /// AssignmentType. Name and the file arrays are not mixed in here.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = base.GetHashCode();

            if (KeyComponentCode != null) hashCode ^= KeyComponentCode.GetHashCode();
            if (ProductCode != null) hashCode ^= ProductCode.GetHashCode();
            if (ProductName != null) hashCode ^= ProductName.GetHashCode();
            if (Feature != null) hashCode ^= Feature.GetHashCode();
            if (SetupVersion != null) hashCode ^= SetupVersion.GetHashCode();

            hashCode ^= AssignmentType.GetHashCode();

            return hashCode;
        }

        public override void Detect()
        {

            try
            {
                Application.DoEvents();
                // Windows sets PROCESSOR_ARCHITEW6432 only for 32-bit processes running on 64-bit
                // Windows. When it is absent, the value falls back to "x86".
                ProcessorArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") ?? "x86";
                OSVersion = Environment.OSVersion.Version.ToString();
                DetectProductState();
                Application.DoEvents();
                // Returning here still runs the finally block, so HashCode is stored even for a
                // product that is not installed.
                if (DetectionState == DetectionState.NotInstalled)
                {
                    return;
                }
                if (Components != null)
                {
                    foreach (DetectionFileInfo component in Components)
                    {
                        Application.DoEvents();
                        // The product code must be copied in before GetComponentInformation, which
                        // takes no arguments.
                        component.ProductCode = ProductCode;
                        component.GetComponentInformation();
                        Application.DoEvents();

                    }
                }
                if (ConfigFiles != null)
                {
                    foreach (DetectionFileInfo configFile in ConfigFiles)
                    {
                        Application.DoEvents();
                        configFile.ProductCode = ProductCode;
                        configFile.GetComponentInformation();
                        Application.DoEvents();
                    }
                }
                // This line is reached only when no call threw. Any state other than NotInstalled
                // that DetectProductState set is replaced by Installed.
                DetectionState = DetectionState.Installed;
            }
            catch (Exception ex)
            {
                // Any exception marks the detection as Error and keeps only the exception message;
                // the file loops stop at the failing entry.
                DetectionState = DetectionState.Error;
                ErrorMessage = ex.Message;
            }
            finally
            {
                HashCode = GetHashCode();
                Application.DoEvents();
            }
        }

        public virtual void DetectProductState()
        {
            Application.DoEvents();
            // MSI product codes are 38-character GUIDs in braces, so a capacity of 39 leaves room
            // for the terminating null.
            StringBuilder productCode = new StringBuilder(39);
            // If the key component maps to no product, nothing else is read and ProductCode keeps
            // its previous value.
            if (UnsafeNativeMethods.MsiGetProductCode(KeyComponentCode, productCode) != UnsafeNativeMethods.ErrorCode.ERROR_SUCCESS)
            {
                DetectionState = DetectionState.NotInstalled;
                return;
            }
            ProductCode = productCode.ToString();
            GetProductInformation(ProductCode, out DetectionState, out SetupVersion, out ProductName, out AssignmentType);
            // The feature is checked only when one is named and GetProductInformation did not
            // already report NotInstalled. Only INSTALLSTATE_LOCAL counts as installed; any other
            // feature state sets NotInstalled and AssignmentType.NotDetected.
            if (this.Feature != null && (DetectionState != DetectionState.NotInstalled))
            {
                if (UnsafeNativeMethods.MsiQueryFeatureState(this.ProductCode, this.Feature) == UnsafeNativeMethods.INSTALLSTATE.INSTALLSTATE_LOCAL)
                {
                    DetectionState = DetectionState.Installed;
                }
                else
                {
                    DetectionState = DetectionState.NotInstalled;
                    AssignmentType = AssignmentType.NotDetected;
                }
            }
            // The per-user warning is added on a new line after any earlier message rather than
            // replacing it.
            if (AssignmentType == AssignmentType.PerUser)
            {
                if (string.IsNullOrEmpty(ErrorMessage))
                {
                    ErrorMessage = Strings.Installation_per_user_may_cause_problems_if_a_second_user_tries_to_run_the_application_;
                }
                else
                {
                    ErrorMessage = ErrorMessage + "\r\n" + Strings.Installation_per_user_may_cause_problems_if_a_second_user_tries_to_run_the_application_;
                }
            }
            Application.DoEvents();
        }

        public override ListViewItem[] ToListViewItems()
        {
            Application.DoEvents();
            var itemList = new List<ListViewItem>();
            rm = new ResourceManager(DetectionInfo.StringResourcesPath, GetType().Assembly);
            itemList.Add(new ListViewItem(new string[] { Strings.Name, Name }));
            // The localized text is looked up by enum name; for example, Installed becomes the key
            // "DetectionState_Installed".
            itemList.Add(new ListViewItem(new string[] { Strings.Detection_state, rm.GetString("DetectionState_" + DetectionState.ToString()) }));
            itemList.Add(new ListViewItem(new string[] { Strings.Product_code, ProductCode }));
            itemList.Add(new ListViewItem(new string[] { Strings.Product_name, ProductName }));
            if (!string.IsNullOrEmpty(Feature))
            {
                itemList.Add(new ListViewItem(new string[] { Strings.Feature, Feature }));
            }
            itemList.Add(new ListViewItem(new string[] { Strings.Assignment_Type, AssignmentTypeConverter.ToString(AssignmentType) }));
            if (!string.IsNullOrEmpty(SetupVersion))
            {
                itemList.Add(new ListViewItem(new string[] { Strings.Setup_version, SetupVersion }));
            }
            itemList.Add(new ListViewItem(new string[] { Strings.Hash_code, HashCode.ToString() }));
            // Recomputes the hash; a difference means a hashed field changed after Detect stored
            // HashCode.
            if (HashCode != GetHashCode())
            {
                itemList.Add(new ListViewItem(new string[] { Strings.Error, string.Format(Strings.Calculated_hash_code___0___does_not_match_stored_hash_code_, GetHashCode()) }));
            }
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                itemList.Add(new ListViewItem(new string[] { Strings.Error, ErrorMessage }));
            }
            Application.DoEvents();
            return itemList.ToArray();
        }
    }
}
