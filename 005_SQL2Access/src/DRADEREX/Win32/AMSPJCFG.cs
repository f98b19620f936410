/*
 * Declares native functions exported by AMSPJCFG.dll: one query that returns a number, one mask
 * check, and four calls that pass a connected flag. The DLL is loaded on the first call, and if it
 * cannot be found that call throws DllNotFoundException.
 */
using System.Runtime.InteropServices;


namespace DRADEREX.Win32 
{
    public class AMSPJCFG
    {
        /// <summary>
        /// ExactSpelling stops the runtime from trying names with an A or W suffix, so the export
        /// must match EntryPoint exactly.
        /// </summary>
        [DllImport("AMSPJCFG.dll", EntryPoint = "AMSPJCFG_Func4", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern uint ProductType();

        /// <summary>
        /// A bool without MarshalAs crosses as a four-byte Win32 BOOL, both as a return value and
        /// as a parameter.
        /// </summary>
        [DllImport("AMSPJCFG.dll", EntryPoint = "AMSPJCFG_FuncN", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern bool InSystemMask([In]uint dwCheckMask);

        [DllImport("AMSPJCFG.dll", EntryPoint = "AMSPJCFG_FuncO", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FibuDiamantConnected([In]bool lConnected);
    
        [DllImport("AMSPJCFG.dll", EntryPoint = "AMSPJCFG_FuncP", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void PDMConnected([In]bool lConnected);

        [DllImport("AMSPJCFG.dll", EntryPoint = "AMSPJCFG_FuncQ", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void ServicePortalConnected([In]bool lConnected);

        [DllImport("AMSPJCFG.dll", EntryPoint = "AMSPJCFG_FuncR", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void DraderexConnectConnected([In]bool lConnected);
    }
}
