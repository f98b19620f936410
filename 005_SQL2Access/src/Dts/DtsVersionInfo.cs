/*
 * Reads the installed DTS runtime version and rejects versions this program cannot use.
 * GetVersionInfo creates a temporary package object only to query its version, and turns a
 * COMException into an ApplicationException with an installation hint. CheckVersion compares the
 * result against the required version 8.0, build 760.
 */
using System;
using System.Runtime.InteropServices;

namespace SQL2Access.Dts
{
    public class DtsVersionInfo
    {
        /// <summary>
        /// The service pack level appears only in the messages and is never compared.
        /// </summary>
        private const int RequiredMajorVersion = 8;
        private const int RequiredMinorVersion = 0;
        private const int RequiredBuildVersion = 760;
        private const int RequiredServicePackLevel = 3;

        private int majorVersion;
        private int minorVersion;
        private int buildVersion;

        private string versionComments = "";

        public int MajorVersion
        {
            get { return majorVersion; }
        }

        public int MinorVersion
        {
            get { return minorVersion; }
        }

        public int BuildVersion
        {
            get { return buildVersion; }
        }

        public string VersionComments
        {
            get { return versionComments; }
        }

        /// <summary>
        /// The constructor is private, so instances come only from GetVersionInfo.
        /// </summary>
        private DtsVersionInfo(int major, int minor, int build, string comments)
        {
            majorVersion = major;
            minorVersion = minor;
            buildVersion = build;
            versionComments = comments;
        }

        public static DtsVersionInfo GetVersionInfo()
        {
            try
            {
                int major;
                int minor;
                int build;
                string comments;

                DTS.Package2Class pkg = new DTS.Package2Class();
                pkg.GetDTSVersionInfo(out major, out minor, out build, out comments);
                DtsVersionInfo vInfo = new DtsVersionInfo(major, minor, build, comments);

                // The package object is released right after the query.
                if (Marshal.IsComObject(pkg))
                    Marshal.FinalReleaseComObject(pkg);
                return vInfo;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // The German message embeds the required version as 8.00.760, because {1:00} pads
                // the minor version to two digits.
                throw new ApplicationException(string.Format("\r\nFür die Ausführung diese Programms müssen die SQL Server Client Tools (Version {0}.{1:00}.{2}) bzw. die 'Microsoft SQL Server 2005 Backward Compatibility Components' von der SQL Server Installations-CD einschließlich Service Pack {3} installiert werden. {4}", RequiredMajorVersion, RequiredMinorVersion, RequiredBuildVersion, RequiredServicePackLevel, ex.ToString()), ex);
            }
        }

        public static void CheckVersion()
        {
            DtsVersionInfo info = DtsVersionInfo.GetVersionInfo();
            // Worked cases: 8.0.760 or later passes at once. 8.0.700 reaches the throw, because
            // minor 0 is not above 0 and major 8 is not above 8. 8.1.100 passes at the second
            // test. 9.0.100 passes at the third test, because 9 exceeds 8. Any 7.x version throws.
            if (info.MajorVersion != RequiredMajorVersion || info.MinorVersion != RequiredMinorVersion || info.BuildVersion < RequiredBuildVersion)
            {
                if (info.MajorVersion != RequiredMajorVersion || info.MinorVersion <= RequiredMinorVersion)
                {
                    if (info.MajorVersion <= RequiredMajorVersion)
                    {
                        // The message lists both the found version and the required version.
                        throw new Exception(string.Format("\r\nDie SQL Server Client-Tools {0}.{1:00}.{2} sind nicht korrekt installiert!\r\nFür die Ausführung diese Programms müssen die SQL Server Client Tools (Version {3}.{4:00}.{5}) bzw. die 'Microsoft SQL Server 2005 Backward Compatibility Components' von der SQL Server Installations-CD einschließlich Service Pack {6} installiert werden.", info.MajorVersion, info.MinorVersion, info.BuildVersion, RequiredMajorVersion, RequiredMinorVersion, RequiredBuildVersion, RequiredServicePackLevel));
                    }
                }
            }
        }
    }
}
