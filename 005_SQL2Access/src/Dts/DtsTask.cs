/*
 * Base class for DTS task wrappers. Subclasses assign task in their constructors, and Dispose
 * releases that COM wrapper.
 */
using System;
using System.Runtime.InteropServices;
using DTS;

namespace SQL2Access.Dts
{
    public class DtsTask : IDisposable
    {
        protected DTS.Task task;

        public void Dispose()
        {
            Unitialize();
        }

        private void Unitialize()
        {
            Marshal.FinalReleaseComObject(task);
        }
    }
}
