/*
 * Adds a precedence constraint to the step named next, so that step waits on another step's
 * execution status. The constraint is created with name, set to require status Completed, then
 * added to next's constraint list. Dispose releases its wrapper.
 */
using System;
using System.Runtime.InteropServices;
using DTS;

namespace SQL2Access.Dts
{
    public class DtsWorkflow : IDisposable
    {
        private DTS.PrecedenceConstraint precedenceConstraint;

        public DtsWorkflow(DTS.Package2Class package, string name, string next)
        {
            Initialize(package, name, next);
        }

        private void Initialize(Package2Class package, string name, string next)
        {
            // Item fails if no step has that name, so the step must already be in the package.
            Step2 nextStep = (Step2)package.Steps.Item(next);
            precedenceConstraint = nextStep.PrecedenceConstraints.New(name);
            precedenceConstraint.PrecedenceBasis = DTSStepPrecedenceBasis.DTSStepPrecedenceBasis_ExecStatus;
            // With an ExecStatus basis, the next step runs once the earlier step has completed,
            // whether it succeeded or failed.
            precedenceConstraint.Value = (int)DTSStepExecStatus.DTSStepExecStat_Completed;
            nextStep.PrecedenceConstraints.Add(precedenceConstraint);
        }

        public void Dispose()
        {
            Uninitialize();
        }

        private void Uninitialize()
        {
            Marshal.FinalReleaseComObject(precedenceConstraint);
        }
    }
}
