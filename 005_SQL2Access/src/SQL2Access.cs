/*
 * Builds a DTS package that copies one source table or query into one destination table, and runs
 * it. The constructor checks the DTS version, creates the package from the TransferParameter and
 * subscribes to its output. It then registers tasks and steps in three phases (preparation, main
 * transfer, clean-up) and hands the collected step-name pairs to the package in that order. Which
 * steps exist depends on whether the destination table exists and on the overwrite method. Package
 * output is routed through WriteOutput, and Dispose detaches that subscription again.
 */
using System;
using System.Collections.Generic;
using SQL2Access.Dts;

namespace SQL2Access
{
    [Serializable]
	public class SQL2Access: IDisposable
	{
		/// <summary>
		/// Created in Initialize during construction and used afterwards by Execute and
		/// UnInitialize; every task, step and workflow is added to it before the constructor
		/// returns.
		/// </summary>
		DtsPackage dtsPackage;

		public event SendText OutputOccurred;

		public SQL2Access(TransferParameter job)
		{
			// The version check runs before any package is built, so if it throws, no package or
			// event subscription exists.
			DtsVersionInfo.CheckVersion();
			Initialize(job);
		}

        /// <summary>
        /// Runs whatever Initialize registered and returns the package's own success result; there
        /// is no further setup to do before calling it.
        /// </summary>
        public bool Execute()
		{
			return this.dtsPackage.Execute();
		}

		private void WriteOutput(string text)
		{
			// Without a subscriber the text is written to the console, so package messages are
			// never silently dropped.
			if (OutputOccurred == null)
			{
				System.Console.WriteLine(text);
			}
			else
			{
				OutputOccurred(text);
			}
		}

		private void Initialize(TransferParameter job)
		{
			if (job == null)
			{
				throw new ArgumentNullException("job");
			}

			dtsPackage = new DtsPackage(job);
			// This subscription is the one removed again in UnInitialize; the handler only
			// forwards the text to WriteOutput.
			dtsPackage.OutputOccurred += new DtsPackage.SendText(dtsPackage_OutputOccurred);
			this.InitializeWorkflow(job);
		}

		private void InitializeWorkflow(TransferParameter job)
		{
			// The pairs are gathered in pre, main, post order and only passed to the package after
			// all three phases have registered their tasks and steps, so every named step already
			// exists when AddWorkflow runs.
			List<string[]> workflows = new List<string[]>();
			workflows.AddRange(this.InitializePreWorkflow(job));
			workflows.AddRange(this.InitializeTheWorkflow(job));
			workflows.AddRange(this.InitializePostWorkflow(job));

			// Each entry is a two-element array holding a step name and the name of the step
			// formatted to follow it; for Truncate on an existing table Orders the pair is
			// ("truncate table Orders", "transform data to Orders").
			workflows.ForEach(steps => { dtsPackage.AddWorkflow(steps[0], steps[1]); });
		}

		private List<string[]> InitializeTheWorkflow(TransferParameter job)
		{
			bool workflowFinished = false;
			string taskName = "";
			string taskDescription = "";
			string resultStepName = "";
			string resultStepDescription = "";
			string nextTaskName = "";
			List<string[]> workflows = new List<string[]>();

			// Load data into new Table
			taskName = String.Format("transform_task_{0}", job.DestinationTableName);
			// The step name "transform data to X" is the same text the preparation phase uses as
			// its next step, which is how the preparation steps chain into this main data pump.
			resultStepName = String.Format("transform data to {0}", job.DestinationTableName);

			// add DataPump task (Main task)
			this.dtsPackage.AddDataPumpTask(taskName, taskDescription, job, false);
			this.dtsPackage.AddStep(resultStepName, resultStepDescription, taskName, job);

			// With Drop on an existing table, the preparation phase already dropped and recreated
			// the table, so nothing follows the main transfer.
			if (job.OverwriteMethod == OverwriteMethod.Drop && job.DestinationTableExists)
			{
				workflowFinished = true;
			}

			if (job.DestinationTableExists && !workflowFinished)
			{
				switch (job.OverwriteMethod)
				{
					// After the main load, the temporary table is dropped; this name matches the
					// step that InitializePostWorkflow registers.
					case OverwriteMethod.Overwrite:
						nextTaskName = String.Format("drop table {0}", job.DestinationTemporaryTableName);
						workflows.Add(new string[] { resultStepName, nextTaskName });
						break;
					// Truncate emptied the table beforehand, so the main transfer is the last
					// step.
					case OverwriteMethod.Truncate:
						break;
				}
			}
			return workflows;
		}

		/// <summary>
		/// Registers the task and step that drop the temporary table, only for Overwrite on an
		/// existing table. It returns no pairs itself; the link into its step comes from
		/// InitializeTheWorkflow.
		/// </summary>
		private List<string[]> InitializePostWorkflow(TransferParameter job)
		{
			bool workflowFinished = false;
			string taskName = "";
			string taskDescription = "";
			string resultStepName = "";
			string resultStepDescription = "";
			List<string[]> workflows = new List<string[]>();

			if (job.OverwriteMethod == OverwriteMethod.Drop && job.DestinationTableExists)
			{
				workflowFinished = true;
			}

			if (job.DestinationTableExists && !workflowFinished)
			{
				switch (job.OverwriteMethod)
				{
					case OverwriteMethod.Overwrite:
						taskName = String.Format("drop_table_task_{0}", job.DestinationTemporaryTableName);
						resultStepName = String.Format("drop table {0}", job.DestinationTemporaryTableName);
						this.dtsPackage.AddExecuteSQLTask(taskName, taskDescription, job.Scripting_DropTempTableScript);
						this.dtsPackage.AddStep(resultStepName, resultStepDescription, taskName, job);
						break;
				}
			}
			return workflows;
		}

		/// <summary>
		/// PreWorkflow contains only statements about preparing and creating table structures.
		/// </summary>
		private List<string[]> InitializePreWorkflow(TransferParameter job)
		{
			// Chains for the four cases: Drop on an existing table runs drop, create, transform; a
			// missing table runs create, transform; Overwrite on an existing table runs create
			// temp, load temp, delete from destination, transform; Truncate runs truncate,
			// transform.
			bool workflowFinished = false;
			string taskName = "";
			string taskDescription = "";
			string resultStepName = "";
			string resultStepDescription = "";
			string nextTaskName = "";
			List<string[]> workflows = new List<string[]>();

			if (job.OverwriteMethod == OverwriteMethod.Drop && job.DestinationTableExists)
			{
				// kill table
				taskName = String.Format("drop_table_task_{0}", job.DestinationTableName);
				resultStepName = String.Format("drop table {0}", job.DestinationTableName);
				nextTaskName = String.Format("create table {0}", job.DestinationTableName);
				this.dtsPackage.AddExecuteSQLTask(taskName, taskDescription, job.Scripting_DropTableScript);
				this.dtsPackage.AddStep(resultStepName, resultStepDescription, taskName, job);
				workflows.Add(new string[] { resultStepName, nextTaskName });
				// Setting this makes the create branch below also run after the drop, so the
				// dropped table is rebuilt before the transfer.
				workflowFinished = true;
			}

			// A missing destination table is created from the generated CREATE TABLE script
			// whatever the overwrite method is.
			if (!job.DestinationTableExists || workflowFinished)
			{
				// create destination table
				taskName = String.Format("create_table_task_{0}", job.DestinationTableName);
				resultStepName = String.Format("create table {0}", job.DestinationTableName);
				nextTaskName = String.Format("transform data to {0}", job.DestinationTableName);
				this.dtsPackage.AddExecuteSQLTask(taskName, taskDescription, job.Scripting_CreateTableScript);
				this.dtsPackage.AddStep(resultStepName, resultStepDescription, taskName, job);
				workflows.Add(new string[] { resultStepName, nextTaskName });
			}
			else
			{
				switch (job.OverwriteMethod)
				{
					case OverwriteMethod.Overwrite:
						// create temporary table
						taskName = String.Format("create_table_task_{0}", job.DestinationTemporaryTableName);
						resultStepName = String.Format("create table {0}", job.DestinationTemporaryTableName);
						nextTaskName = String.Format("transform data to {0}", job.DestinationTemporaryTableName);
						this.dtsPackage.AddExecuteSQLTask(taskName, taskDescription, job.Scripting_CreateTempTableScript);
						this.dtsPackage.AddStep(resultStepName, resultStepDescription, taskName, job);
						workflows.Add(new string[] { resultStepName, nextTaskName });

						// load data into temporary table
						taskName = String.Format("transform_data_task_{0}", job.DestinationTemporaryTableName);
						resultStepName = String.Format("transform data to {0}", job.DestinationTemporaryTableName);
						nextTaskName = String.Format("delete data from {0}", job.DestinationTableName);
						this.dtsPackage.AddDataPumpTask(taskName, taskDescription, job, true);
						this.dtsPackage.AddStep(resultStepName, resultStepDescription, taskName, job);
						workflows.Add(new string[] { resultStepName, nextTaskName });

						// delete all data in destination table
						taskName = String.Format("delete_data_from_task_{0}", job.DestinationTableName);
						resultStepName = String.Format("delete data from {0}", job.DestinationTableName);
						nextTaskName = String.Format("transform data to {0}", job.DestinationTableName);
						// For Overwrite this script deletes destination rows whose RECORDID also
						// appears in the temporary table, so the following transform re-inserts
						// them.
						this.dtsPackage.AddExecuteSQLTask(taskName, taskDescription, job.Scripting_OverwriteScript);
						this.dtsPackage.AddStep(resultStepName, resultStepDescription, taskName, job);
						workflows.Add(new string[] { resultStepName, nextTaskName });

						break;
					case OverwriteMethod.Truncate:
						// truncate destination table
						taskName = String.Format("truncate_table_task_{0}", job.DestinationTableName);
						resultStepName = String.Format("truncate table {0}", job.DestinationTableName);
						nextTaskName = String.Format("transform data to {0}", job.DestinationTableName);
						this.dtsPackage.AddExecuteSQLTask(taskName, taskDescription, job.Scripting_OverwriteScript);
						this.dtsPackage.AddStep(resultStepName, resultStepDescription, taskName, job);
						workflows.Add(new string[] { resultStepName, nextTaskName });
						break;
				}
			}

			return workflows;
		}

		private void dtsPackage_OutputOccurred(string Text)
		{
			this.WriteOutput(Text);
		}

		private void UnInitialize()
		{
			// Dispose only detaches this handler; the package itself is left as it is.
			dtsPackage.OutputOccurred -= new DtsPackage.SendText(dtsPackage_OutputOccurred);
		}

		public void Dispose()
		{
			this.UnInitialize();
		}

		public delegate void SendText(string text);
		public delegate void SetTextOnMessageObject(string text);
	}

}
