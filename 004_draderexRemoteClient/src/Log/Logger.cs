/*
 * Writes timestamped diagnostic lines through System.Diagnostics.Trace, so output goes wherever
 * the configured trace listeners send it. Error, Warning and Info differ only in the level label
 * they hand to CreateTraceEntry. Callers pass the method name themselves, for example from
 * GetMethodName.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace draderex.RemoteClient.Log
{
    public static class Logger
    {
        /// <summary>
        /// Each label is seven characters long, so the level column lines up across entries.
        /// </summary>
        private const string INFO = "Info   ";
        private const string ERROR = "Error  ";
        private const string WARNING = "Warning";
        
        public static void Error(string message, string method)
        {
            CreateTraceEntry(message, ERROR, method);
        }

        public static void Error(Exception ex, string method)
        {
            // A null exception writes nothing.
            if (ex!= null)
                CreateTraceEntry(ex.Message, ERROR, method);
        }

        public static void Warning(string message, string method)
        {
            CreateTraceEntry(message, WARNING, method);
        }

        public static void Info(string message, string method)
        {
            CreateTraceEntry(message, INFO, method);
        }

        private static void CreateTraceEntry(string message, string type, string method)
        {
            Trace.WriteLine(string.Format("{0} : {1} : {2} : {3}", DateTime.Now.ToString(), type, method, message));
        }

        /// <summary>
        /// Frame 0 is this method and frame 1 is its caller. NoInlining keeps this method as its
        /// own frame, so index 1 names the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMethodName()
        {
            var st = new System.Diagnostics.StackTrace();
            var sf = st.GetFrame(1);

            return sf.GetMethod().Name;
        }
    }
}
