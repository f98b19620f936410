// Stand-in for the SQL Server 2000 DTS runtime (Interop.DTS, a plain stand-in per PLAN). It holds only the
// members SQL2Access calls and runs the package it builds for real: steps one at a time in precedence order,
// Execute SQL tasks and data pumps on the OLE DB stand-in (Provider.cs), events through the package's connection
// point, each step's result and error info, and the version SQL2Access checks for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DTS
{
	/// <summary>
	/// Runs a package in process. Execute repeatedly picks a waiting, enabled step whose precedence
	/// constraints hold and finds its task by name. It runs that task as an SQL statement or a row
	/// copy over connections opened through Provider. Start, progress, error and finish events go
	/// to every sink registered through the connection point. Many package, step and task settings
	/// are only stored and never read here.
	/// </summary>
	public enum DTSPackagePriorityClass { DTSPriorityClass_Low = 1, DTSPriorityClass_Normal = 2, DTSPriorityClass_High = 3 }
	public enum DTSLineageOptions { DTSLineage_None = 0 }
	public enum DTSIsolationLevel { DTSIsoLevel_ReadCommitted = 4096 }
	public enum DTSRepositoryMetadataOptions { DTSReposMetadata_Default = 0 }
	public enum DTSSQLServerStorageFlags { DTSSQLStgFlag_Default = 0 }
	public enum DTSPackageType { DTSPkgType_Default = 0 }
	public enum DTSStepExecResult { DTSStepExecResult_Success = 0, DTSStepExecResult_Failure = 1 }
	public enum DTSStepPrecedenceBasis { DTSStepPrecedenceBasis_ExecStatus = 0, DTSStepPrecedenceBasis_ExecResult = 1 }
	public enum DTSStepExecStatus { DTSStepExecStat_Waiting = 1, DTSStepExecStat_InProgress = 2, DTSStepExecStat_Inactive = 3, DTSStepExecStat_Completed = 4 }
	public enum DTSFastLoadOptions { DTSFastLoad_NoOptions = 0, DTSFastLoad_KeepNulls = 1, DTSFastLoad_CheckConstraints = 2 }
	public enum DTSExceptionFileOptions { DTSExcepFile_SingleFile70 = 1 }
	public enum DTSForceMode { DTSForceMode_Default = 0 }
	public enum DTSStepRelativePriority { DTSStepRelativePriority_Normal = 3 }

	public interface IDTSStdObject
	{
	}

	public interface PackageEvents
	{
		void OnStart(string EventSource);
		void OnProgress(string EventSource, string ProgressDescription, int PercentComplete, int ProgressCountLow, int ProgressCountHigh);
		void OnFinish(string EventSource);
		void OnError(string EventSource, int ErrorCode, string Source, string Description, string HelpFile, int HelpContext, string IDofInterfaceWithError, ref bool pbCancel);
		void OnQueryCancel(string EventSource, ref bool pbCancel);
	}

	public class DtsCollection<T> : IEnumerable
	{
		internal readonly List<T> items = new List<T>();

		public void Add(T item)
		{
			items.Add(item);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	public class Package2Class : IConnectionPointContainer, IConnectionPoint
	{
		private readonly Dictionary<int, PackageEvents> sinks = new Dictionary<int, PackageEvents>();
		private int nextCookie = 1;

		public Package2Class()
		{
			Connections = new Connections();
			Tasks = new Tasks();
			Steps = new Steps();
		}

		public string Name { get; set; }
		public string Description { get; set; }
		public bool FailOnError { get; set; }
		public bool FailPackageOnLogFailure { get; set; }
		public bool WriteCompletionStatusToNTEventLog { get; set; }
		public DTSPackagePriorityClass PackagePriorityClass { get; set; }
		/// <summary>
		/// Execute never reads this value, whereas the DTS runtime runs up to this many steps at
		/// once.
		/// </summary>
		public int MaxConcurrentSteps { get; set; }
		public DTSLineageOptions LineageOptions { get; set; }
		public bool UseTransaction { get; set; }
		public DTSIsolationLevel TransactionIsolationLevel { get; set; }
		public bool AutoCommitTransaction { get; set; }
		public DTSRepositoryMetadataOptions RepositoryMetadataOptions { get; set; }
		public bool UseOLEDBServiceComponents { get; set; }
		public bool LogToSQLServer { get; set; }
		public DTSSQLServerStorageFlags LogServerFlags { get; set; }
		public bool ExplicitGlobalVariables { get; set; }
		public DTSPackageType PackageType { get; set; }
		public Connections Connections { get; private set; }
		public Tasks Tasks { get; private set; }
		public Steps Steps { get; private set; }

		// SQL Server 2000 Service Pack 4 client tools.
		public void GetDTSVersionInfo(out int pVersionMajor, out int pVersionMinor, out int pVersionBuild, out string pbstrVersionComments)
		{
			// These numbers are fixed in this stub, whereas the real runtime reports the version
			// actually installed.
			pVersionMajor = 8;
			pVersionMinor = 0;
			pVersionBuild = 2039;
			pbstrVersionComments = "DTS runtime stand-in";
		}

		// Runs the waiting steps one at a time, the first in step order whose precedence constraints hold.
		public void Execute()
		{
			foreach (Step2 step in Steps.items)
			{
				step.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Waiting;
				step.ExecutionResult = DTSStepExecResult.DTSStepExecResult_Success;
			}
			Step2 next;
			while ((next = Steps.items.Find(step => step.ExecutionStatus == DTSStepExecStatus.DTSStepExecStat_Waiting && !step.DisableStep
				&& step.PrecedenceConstraints.items.TrueForAll(constraint => constraint.IsMet(Steps)))) != null)
			{
				Run(next);
				if (next.ExecutionResult == DTSStepExecResult.DTSStepExecResult_Failure && (FailOnError || next.FailPackageOnError))
				{
					throw new COMException(string.Format("Package failed because Step '{0}' failed.", next.Name), unchecked((int)0x80040428));
				}
			}
		}

		private void Run(Step2 step)
		{
			Task task = Tasks.items.Find(t => t.Name == step.TaskName);
			step.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_InProgress;
			Raise(sink => sink.OnStart(step.Name));
			try
			{
				if (task == null)
				{
					throw new InvalidOperationException(string.Format("Task '{0}' not found.", step.TaskName));
				}
				((CustomTask)task.CustomTask).Execute(this, step.Name);
			}
			catch (Exception ex)
			{
				step.Fail(ex);
				Raise(sink =>
				{
					// Whatever the sink sets in cancel is dropped, so it cannot stop the package
					// as it can in DTS, and OnQueryCancel is never raised here.
					bool cancel = false;
					sink.OnError(step.Name, step.errorCode, step.errorSource, step.errorDescription, "", 0, "", ref cancel);
				});
			}
			step.ExecutionStatus = DTSStepExecStatus.DTSStepExecStat_Completed;
			Raise(sink => sink.OnFinish(step.Name));
		}

		internal void Raise(Action<PackageEvents> raise)
		{
			foreach (PackageEvents sink in new List<PackageEvents>(sinks.Values))
			{
				raise(sink);
			}
		}

		internal DbConnection Open(int connectionId)
		{
			Connection connection = Connections.items.Find(c => c.ID == connectionId);
			if (connection == null)
			{
				throw new InvalidOperationException(string.Format("Connection {0} not found.", connectionId));
			}
			return Provider.Open(connection.ProviderID, connection.DataSource, connection.Catalog, connection.UserID, connection.Password, connection.UseTrustedConnection, connection.ConnectionTimeout);
		}

		public void _Package_UnInitialize()
		{
		}

		public void UnInitialize()
		{
			sinks.Clear();
		}

		#region connection point of PackageEvents

		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			if (riid != Marshal.GenerateGuidForType(typeof(PackageEvents)))
			{
				throw new COMException("No such connection point.", unchecked((int)0x80040200));
			}
			ppCP = this;
		}

		public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
		{
			// Real COM connection point containers return an enumerator here, while this stub
			// always throws.
			throw new NotImplementedException();
		}

		public void GetConnectionInterface(out Guid pIID)
		{
			pIID = Marshal.GenerateGuidForType(typeof(PackageEvents));
		}

		public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
		{
			ppCPC = this;
		}

		public void Advise(object pUnkSink, out int pdwCookie)
		{
			pdwCookie = nextCookie++;
			sinks.Add(pdwCookie, (PackageEvents)pUnkSink);
		}

		public void Unadvise(int dwCookie)
		{
			sinks.Remove(dwCookie);
		}

		public void EnumConnections(out IEnumConnections ppEnum)
		{
			throw new NotImplementedException();
		}

		#endregion
	}

	public class Connections : DtsCollection<Connection>
	{
		public Connection New(string ProviderID)
		{
			return new Connection { ProviderID = ProviderID };
		}
	}

	public class OleDBProperty
	{
		public object Value { get; set; }
	}

	public class OleDBProperties
	{
		private readonly Dictionary<string, OleDBProperty> properties = new Dictionary<string, OleDBProperty>(StringComparer.OrdinalIgnoreCase);

		public OleDBProperty Item(object Index)
		{
			string name = Convert.ToString(Index);
			if (!properties.ContainsKey(name))
			{
				properties.Add(name, new OleDBProperty());
			}
			return properties[name];
		}
	}

	public class Connection
	{
		public Connection()
		{
			ConnectionProperties = new OleDBProperties();
		}

		public string ProviderID { get; set; }
		/// <summary>
		/// Open reads only the named properties of Connection, so values set in this bag never
		/// reach the opened connection, unlike DTS, which hands them to the provider.
		/// </summary>
		public OleDBProperties ConnectionProperties { get; private set; }
		public string Name { get; set; }
		public int ID { get; set; }
		public bool Reusable { get; set; }
		public bool ConnectImmediate { get; set; }
		public string DataSource { get; set; }
		public string UserID { get; set; }
		public string Password { get; set; }
		public string Catalog { get; set; }
		public int ConnectionTimeout { get; set; }
		public bool UseTrustedConnection { get; set; }
		public bool UseDSL { get; set; }

		// Each step opens and closes its own connections, so there is nothing held to release.
		public void ReleaseConnection()
		{
		}
	}

	public class Tasks : DtsCollection<Task>
	{
		public Task New(string TaskType)
		{
			switch (TaskType)
			{
				case "DTSDataPumpTask":
					return new Task { CustomTask = new DataPumpTask2() };
				case "DTSExecuteSQLTask":
					return new Task { CustomTask = new ExecuteSQLTask2() };
				default:
					// Only the two task types above exist in this stub, while DTS registers many
					// more, so any other name fails here.
					throw new COMException(string.Format("Task type '{0}' is not registered.", TaskType), unchecked((int)0x80040154));
			}
		}
	}

	public class Task
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public object CustomTask { get; internal set; }
	}

	public abstract class CustomTask
	{
		public string Name { get; set; }
		public string Description { get; set; }

		internal abstract void Execute(Package2Class package, string stepName);
	}

	public class ExecuteSQLTask2 : CustomTask
	{
		public string SQLStatement { get; set; }
		public int ConnectionID { get; set; }
		public int CommandTimeout { get; set; }
		public bool OutputAsRecordset { get; set; }

		internal override void Execute(Package2Class package, string stepName)
		{
			using (DbConnection connection = package.Open(ConnectionID))
			{
				Provider.Execute(connection, SQLStatement, CommandTimeout);
			}
		}
	}

	public class DataPumpTask2 : CustomTask
	{
		public DataPumpTask2()
		{
			Transformations = new Transformations();
		}

		public int SourceConnectionID { get; set; }
		public string SourceSQLStatement { get; set; }
		public string DestinationObjectName { get; set; }
		public int DestinationConnectionID { get; set; }
		public int ProgressRowCount { get; set; }
		/// <summary>
		/// Never read, so the first failing insert rolls back all copied rows and fails the step,
		/// unlike DTS, which tolerates up to this many row errors.
		/// </summary>
		public int MaximumErrorCount { get; set; }
		public int FetchBufferSize { get; set; }
		public bool UseFastLoad { get; set; }
		public int InsertCommitSize { get; set; }
		public string ExceptionFileColumnDelimiter { get; set; }
		public string ExceptionFileRowDelimiter { get; set; }
		public bool AllowIdentityInserts { get; set; }
		public string FirstRow { get; set; }
		public string LastRow { get; set; }
		public DTSFastLoadOptions FastLoadOptions { get; set; }
		public DTSExceptionFileOptions ExceptionFileOptions { get; set; }
		public int DataPumpOptions { get; set; }
		public Transformations Transformations { get; private set; }

		// Copies every source row through the copy transformations into the destination table, all rows in one
		// transaction that is committed after the source is read to its end.
		internal override void Execute(Package2Class package, string stepName)
		{
			using (DbConnection source = package.Open(SourceConnectionID))
			using (DbConnection destination = package.Open(DestinationConnectionID))
			using (DbCommand select = source.CreateCommand())
			using (DbCommand insert = destination.CreateCommand())
			{
				select.CommandText = SourceSQLStatement;
				List<string> columns = new List<string>();
				List<string> values = new List<string>();
				foreach (Transformation2 transformation in Transformations.items)
				{
					for (int i = 0; i < transformation.DestinationColumns.items.Count; i++)
					{
						columns.Add("[" + transformation.DestinationColumns.items[i].Name + "]");
						values.Add("@p" + values.Count);
						DbParameter parameter = insert.CreateParameter();
						parameter.ParameterName = values[values.Count - 1];
						insert.Parameters.Add(parameter);
					}
				}
				insert.CommandText = string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", DestinationObjectName, string.Join(", ", columns), string.Join(", ", values));
				int rows = 0;
				Provider.Execute(destination, "BEGIN TRANSACTION", 0);
				try
				{
					using (DbDataReader reader = select.ExecuteReader())
					{
						List<int> ordinals = new List<int>();
						foreach (Transformation2 transformation in Transformations.items)
						{
							transformation.SourceColumns.items.ForEach(column => ordinals.Add(reader.GetOrdinal(column.Name)));
						}
						while (reader.Read())
						{
							for (int i = 0; i < ordinals.Count; i++)
							{
								insert.Parameters[i].Value = reader.GetValue(ordinals[i]);
							}
							insert.ExecuteNonQuery();
							rows++;
							if (ProgressRowCount > 0 && rows % ProgressRowCount == 0)
							{
								package.Raise(sink => sink.OnProgress(stepName, string.Format("{0} Rows copied.", rows), 0, rows, 0));
							}
						}
					}
					Provider.Execute(destination, "COMMIT TRANSACTION", 0);
				}
				catch
				{
					Provider.Execute(destination, "ROLLBACK TRANSACTION", 0);
					throw;
				}
				package.Raise(sink => sink.OnProgress(stepName, string.Format("{0} Rows copied.", rows), 100, rows, 0));
			}
		}
	}

	public class Transformations : DtsCollection<Transformation2>
	{
		public Transformation2 New(string Name)
		{
			return new Transformation2 { TransformServerID = Name };
		}
	}

	public class Transformation2
	{
		public Transformation2()
		{
			SourceColumns = new Columns();
			DestinationColumns = new Columns();
		}

		public string TransformServerID { get; set; }
		public string Name { get; set; }
		public int TransformFlags { get; set; }
		public DTSForceMode ForceSourceBlobsBuffered { get; set; }
		public bool ForceBlobsInMemory { get; set; }
		public int InMemoryBlobSize { get; set; }
		public int TransformPhases { get; set; }
		public Columns SourceColumns { get; private set; }
		public Columns DestinationColumns { get; private set; }
	}

	public class Columns : DtsCollection<Column>
	{
		public Column New(string Name, int Ordinal)
		{
			return new Column { Name = Name, Ordinal = Ordinal };
		}
	}

	public class Column
	{
		public string Name { get; set; }
		public int Ordinal { get; set; }
		public int Size { get; set; }
		public int DataType { get; set; }
		public int Precision { get; set; }
		public int NumericScale { get; set; }
		public bool Nullable { get; set; }
	}

	public class Steps : DtsCollection<Step2>
	{
		public Step2 New()
		{
			return new Step2();
		}

		public Step2 Item(object Index)
		{
			// Only step names are matched, so a numeric index, which DTS collections also accept,
			// is looked up as if it were a name.
			Step2 step = items.Find(s => s.Name == Convert.ToString(Index));
			if (step == null)
			{
				throw new COMException(string.Format("Step '{0}' was not found.", Index), unchecked((int)0x80040413));
			}
			return step;
		}
	}

	public class Step2
	{
		internal int errorCode;
		internal string errorSource;
		internal string errorDescription;

		public Step2()
		{
			PrecedenceConstraints = new PrecedenceConstraints();
		}

		public string Name { get; set; }
		public string Description { get; set; }
		public string TaskName { get; set; }
		public bool FailPackageOnError { get; set; }
		public DTSStepExecStatus ExecutionStatus { get; set; }
		public DTSStepExecResult ExecutionResult { get; internal set; }
		public bool CommitSuccess { get; set; }
		public bool RollbackFailure { get; set; }
		public string ScriptLanguage { get; set; }
		public bool AddGlobalVariables { get; set; }
		public DTSStepRelativePriority RelativePriority { get; set; }
		public bool CloseConnection { get; set; }
		public bool ExecuteInMainThread { get; set; }
		public bool IsPackageDSORowset { get; set; }
		public bool JoinTransactionIfPresent { get; set; }
		public bool DisableStep { get; set; }
		public PrecedenceConstraints PrecedenceConstraints { get; private set; }

		internal void Fail(Exception ex)
		{
			ExecutionResult = DTSStepExecResult.DTSStepExecResult_Failure;
			errorCode = ex.HResult;
			errorSource = ex.Source;
			errorDescription = ex.Message;
		}

		public void GetExecutionErrorInfo(out int pErrorCode, out string pbstrSource, out string pbstrDescription, out string pbstrHelpFile, out int pHelpContext, out string pbstrIDofInterfaceWithError)
		{
			pErrorCode = errorCode;
			pbstrSource = errorSource;
			pbstrDescription = errorDescription;
			pbstrHelpFile = "";
			pHelpContext = 0;
			pbstrIDofInterfaceWithError = "";
		}
	}

	public class PrecedenceConstraints : DtsCollection<PrecedenceConstraint>
	{
		public PrecedenceConstraint New(string StepName)
		{
			return new PrecedenceConstraint { StepName = StepName };
		}
	}

	public class PrecedenceConstraint
	{
		public string StepName { get; set; }
		public DTSStepPrecedenceBasis PrecedenceBasis { get; set; }
		public int Value { get; set; }

		internal bool IsMet(Steps steps)
		{
			Step2 step = steps.Item(StepName);
			return step.ExecutionStatus == DTSStepExecStatus.DTSStepExecStat_Completed
				&& (PrecedenceBasis == DTSStepPrecedenceBasis.DTSStepPrecedenceBasis_ExecStatus ? (int)step.ExecutionStatus == Value : (int)step.ExecutionResult == Value);
		}
	}
}
