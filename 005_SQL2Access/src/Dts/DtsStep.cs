/*
 * Adds a DTS step that runs one task, named by task, and holds the step's COM wrapper until
 * disposed. Whether a failing step fails the whole package comes from parameter.FailOnError.
 */
using System;
using System.Runtime.InteropServices;
using DTS;

namespace SQL2Access.Dts
{
    public class DtsStep : IDisposable
    {
        private DTS.Step2 step;

        public DtsStep(DTS.Package2Class package, string name, string description, string task, TransferParameter parameter)
        {
            Initialize(package, name, description, task, parameter);
        }

        private void Initialize(Package2Class package, string name, string description, string task, TransferParameter parameter)
        {
            step = (Step2)package.Steps.New();
            step.Name = name;
            step.Description = description;
            // Must match the Name of a task already added to the package.
            step.TaskName = task;
            step.FailPackageOnError = parameter.FailOnError;
            step.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Completed;
            step.CommitSuccess = false;
            step.RollbackFailure = false;
            step.ScriptLanguage = "VBScript";
            step.AddGlobalVariables = true;
            step.RelativePriority = DTSStepRelativePriority.DTSStepRelativePriority_Normal;
            // CloseConnection closes the step's connections when it finishes.
            step.CloseConnection = true;
            step.ExecuteInMainThread = false;
            step.IsPackageDSORowset = false;
            step.JoinTransactionIfPresent = false;
            step.DisableStep = false;

            package.Steps.Add(step);
        }

        public void Dispose()
        {
            Uninitialize();
        }

        private void Uninitialize()
        {
            // Releases the runtime wrapper for the step.
            Marshal.FinalReleaseComObject(step);
        }
    }
}
