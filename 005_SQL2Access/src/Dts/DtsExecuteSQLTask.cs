/*
 * Adds a DTS task that runs one SQL statement against the destination connection (ID 2) and
 * returns no rowset. The task is configured through its ExecuteSQLTask2 custom task before it is
 * added to the package.
 */
using System;
using System.Runtime.InteropServices;
using DTS;

namespace SQL2Access.Dts
{
    public class DtsExecuteSQLTask : DtsTask, IDisposable
    {
        private DTS.ExecuteSQLTask2 customTask;

        public DtsExecuteSQLTask(DTS.Package2Class package, string name, string description, string sql)
        {
            Initialize(package, name, description, sql);
        }

        private void Initialize(Package2Class package, string name, string description, string sql)
        {
            task = (DTS.Task)package.Tasks.New("DTSExecuteSQLTask");
            task.Name = name;
            task.Description = description;

            customTask = (ExecuteSQLTask2)task.CustomTask;
            customTask.Name = name;
            customTask.Description = description;
            customTask.SQLStatement = sql;
            customTask.ConnectionID = DtsConnection.CONNECTION_ID_DESTINATION;
            // A CommandTimeout of 0 lets the statement run without a time limit.
            customTask.CommandTimeout = 0;
            customTask.OutputAsRecordset = false;

            package.Tasks.Add(task);
        }

        private void Uninitialize()
        {
            Marshal.FinalReleaseComObject(customTask);
        }

        public new void Dispose()
        {
            // Releases the custom task wrapper before the base class releases the task wrapper.
            Uninitialize();
            base.Dispose();
        }
    }
}
