/*
 * Builds, runs and tears down one DTS package for a transfer job. The constructor configures the
 * package, subscribes to its COM events and registers three connections. Callers then add tasks,
 * steps that name those tasks and workflows that name those steps, and finally call Execute.
 * Messages from the TransferParameter, from package events and from failed steps all go to
 * WriteOutput, which raises OutputOccurred or prints to the console. Dispose disconnects the
 * events and releases the package.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using SQL2Access;
using DTS;

namespace SQL2Access.Dts
{
    public class DtsPackage : IDisposable
    {
        public delegate void SendText(string Text);

        /// <summary>
        /// When no handler is attached, output goes to the console instead.
        /// </summary>
        public event SendText OutputOccurred;

        private DTS.Package2Class package;
        private DtsPackageEvents dtsPackageEvents;
        /// <summary>
        /// The connection point and the cookie returned by Advise are kept so that Unadvise can
        /// detach the same sink in UninitializePackageEvents.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint dtsPackageEventsConnectionPoint;
        private int dtsPackageEventsConnectionPointCookie;
        private TransferParameter dtsJobParameter;

        private List<DtsConnection> connections = new List<DtsConnection>();
        private List<DtsTask> tasks = new List<DtsTask>();
        private List<DtsStep> steps = new List<DtsStep>();
        private List<DtsWorkflow> workflows = new List<DtsWorkflow>();

        public DtsPackage(TransferParameter parameter)
        {
            Initialize(parameter);
        }

        public void AddExecuteSQLTask(string name, string description, string sql)
        {
            tasks.Add(new DtsExecuteSQLTask(package, name, description, sql));
        }

        public void AddDataPumpTask(string name, string description, TransferParameter parameter, bool createTempTable)
        {
            tasks.Add(new DtsDataPumpTask(package, name, description, parameter, createTempTable));
        }

        /// <summary>
        /// task must match the name given to an added task; the step runs that task.
        /// </summary>
        public void AddStep(string name, string description, string task, TransferParameter parameter)
        {
            steps.Add(new DtsStep(package, name, description, task, parameter));
        }

        /// <summary>
        /// The step named next must already exist, so steps are added before the workflows that
        /// order them.
        /// </summary>
        public void AddWorkflow(string name, string next)
        {
            workflows.Add(new DtsWorkflow(package, name, next));
        }

        /// <summary>
        /// Returns false if package.Execute throws, after writing the exception message, or if any
        /// step ended in failure. Otherwise it returns true.
        /// </summary>
        public bool Execute()
        {
            try
            {
                package.Execute();
            }
            catch (Exception ex)
            {
                WriteOutput(ex.Message);
                return false;
            }

            return ExecutionErrors();
        }

        private void Initialize(TransferParameter parameter)
        {
            dtsJobParameter = parameter;

            // Messages raised by the parameter object are forwarded to this package's output. The
            // handler is removed again in Uninitialize.
            dtsJobParameter.OutputOccurred += new global::SQL2Access.TransferParameter.SendText(dtsPackageEvents_OutputOccurred);

            package = new DTS.Package2Class();
            package.Name = parameter.Name;
            package.Description = parameter.Description;
            package.FailOnError = parameter.FailOnError;
            package.FailPackageOnLogFailure = true;
            package.WriteCompletionStatusToNTEventLog = true;
            package.PackagePriorityClass = DTSPackagePriorityClass.DTSPriorityClass_Normal;
            package.MaxConcurrentSteps = 1;
            package.LineageOptions = DTSLineageOptions.DTSLineage_None;
            package.UseTransaction = true;
            package.TransactionIsolationLevel = DTSIsolationLevel.DTSIsoLevel_ReadCommitted;
            package.AutoCommitTransaction = true;
            package.RepositoryMetadataOptions = DTSRepositoryMetadataOptions.DTSReposMetadata_Default;
            package.UseOLEDBServiceComponents = true;
            package.LogToSQLServer = false;
            package.LogServerFlags = DTSSQLServerStorageFlags.DTSSQLStgFlag_Default;
            package.ExplicitGlobalVariables = false;
            package.PackageType = DTSPackageType.DTSPkgType_Default;

            // Needs package to be set already, because the event connection point is looked up on
            // it.
            InitializePackageEvents(parameter);

            // The connection ID decides which database each task touches. The source database gets
            // ID 1. The destination database is registered twice: as ID 3 for reading back a temp
            // table and as ID 2 for loading and running SQL.
            connections.Add(new DtsConnection(package, parameter.SourceConnection, DtsConnection.CONNECTION_ID_SOURCE));
            connections.Add(new DtsConnection(package, parameter.DestinationConnection, DtsConnection.CONNECTION_ID_SOURCE_TEMP));
            connections.Add(new DtsConnection(package, parameter.DestinationConnection, DtsConnection.CONNECTION_ID_DESTINATION));
        }

        private void InitializePackageEvents(TransferParameter parameter)
        {
            dtsPackageEvents = new DtsPackageEvents(parameter.VerboseOutput);
            dtsPackageEvents.OutputOccurred += new global::SQL2Access.Dts.DtsPackageEvents.SendText(dtsPackageEvents_OutputOccurred);

            IConnectionPointContainer connectionPointContainer = (IConnectionPointContainer)package;
            int cookie = 0;
            // GenerateGuidForType returns the interface ID of the interop PackageEvents type, and
            // that ID selects the package's event connection point.
            Guid riid = System.Runtime.InteropServices.Marshal.GenerateGuidForType(typeof(DTS.PackageEvents));
            IConnectionPoint connectionPoint = null;
            connectionPointContainer.FindConnectionPoint(ref riid, out connectionPoint);
            // Advise registers dtsPackageEvents as the COM event sink. During Execute the package
            // calls its OnStart, OnProgress, OnError and the other handlers.
            connectionPoint.Advise(dtsPackageEvents, out cookie);
            dtsPackageEventsConnectionPoint = connectionPoint;
            dtsPackageEventsConnectionPointCookie = cookie;
        }

        private void dtsPackageEvents_OutputOccurred(string text)
        {
            WriteOutput(text);
        }

        private void WriteOutput(string text)
        {
            if (OutputOccurred != null)
                OutputOccurred(text);
            else
                Console.WriteLine(text);
        }

        public void Dispose()
        {
            Uninitialize();
        }

        private void Uninitialize()
        {
            // The event sink is detached while the package is still alive, and only then is the
            // package uninitialized and its wrapper released.
            UninitializePackageEvents();
            package._Package_UnInitialize();
            package.UnInitialize();
            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(package);
            // Removing a newly created delegate works because delegates compare equal when their
            // target and method match.
            dtsJobParameter.OutputOccurred -= new global::SQL2Access.TransferParameter.SendText(dtsPackageEvents_OutputOccurred);
        }

        private void UninitializePackageEvents()
        {
            dtsPackageEventsConnectionPoint.Unadvise(dtsPackageEventsConnectionPointCookie);
            dtsPackageEvents.OutputOccurred -= new global::SQL2Access.Dts.DtsPackageEvents.SendText(dtsPackageEvents_OutputOccurred);
        }

        private bool ExecutionErrors()
        {
            bool ok = true;

            // Every step is checked, so each failed step is reported, not just the first.
            foreach (Step2 step in package.Steps)
            {
                if (step.ExecutionResult == DTSStepExecResult.DTSStepExecResult_Failure)
                {
                    ok = false;
                    int errorCode;
                    int low;
                    string source;
                    string description;
                    string helpFile;
                    step.GetExecutionErrorInfo(out errorCode, out source, out description, out helpFile, out low, out helpFile);
                    // Writes the step name, the error source and the description on separate
                    // lines.
                    WriteOutput(String.Format("'{0}' failed\r\n{1}\r\n{2}", step.Name, source, description));
                }
            }
            return ok;
        }
    }
}
