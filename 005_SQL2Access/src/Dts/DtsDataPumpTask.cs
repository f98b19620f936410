/*
 * Builds a DTS data pump task that copies rows from a source query into a destination table, with
 * one copy transformation per column. The source is either the plain source query on connection 1
 * or a temp query on connection 3. With createTempTable, the task fills the temporary table and
 * writes a SELECT over it into parameter.SourceTempQuery, so a second task built afterwards from
 * the same parameter reads that table. The column list comes from Scripting, and the task is added
 * to the package only once it is fully configured.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using DTS;

namespace SQL2Access.Dts
{
    public class DtsDataPumpTask : DtsTask, IDisposable
    {
        /// <summary>
        /// Typed view of task.CustomTask. It is released separately from the base task in Dispose.
        /// </summary>
        private DTS.DataPumpTask2 customTask;
        private List<DtsTransformation> transformations = new List<DtsTransformation>();

        public DtsDataPumpTask(DTS.Package2Class package, string name, string description, TransferParameter parameter, bool createTempTable)
        {
            Initialize(package, name, description, parameter, createTempTable);
        }

        private void Initialize(Package2Class package, string name, string description, TransferParameter parameter, bool createTempTable)
        {
            task = (DTS.Task)package.Tasks.New("DTSDataPumpTask");
            task.Name = name;
            task.Description = description;
            customTask = (DataPumpTask2)task.CustomTask;

            customTask.Name = name;
            customTask.Description = description;

            // An empty SourceTempQuery means no temp table has been filled yet, so rows come
            // straight from the source database.
            if (string.IsNullOrEmpty(parameter.SourceTempQuery))
            {
                customTask.SourceConnectionID = DtsConnection.CONNECTION_ID_SOURCE;
                customTask.SourceSQLStatement = parameter.SourceQuery;
            }
            else
            {
                // DtsPackage opens connection 3 on the destination database, which is where the
                // temp table lives.
                customTask.SourceConnectionID = DtsConnection.CONNECTION_ID_SOURCE_TEMP;
                customTask.SourceSQLStatement = parameter.SourceTempQuery;
            }
            if (!createTempTable)
            {
                customTask.DestinationObjectName = parameter.DestinationTableName;
            }
            else
            {
                // Example: with DestinationTemporaryTableName TMP_ORDERS, this task loads
                // TMP_ORDERS and leaves SourceTempQuery as SELECT * FROM TMP_ORDERS for the next
                // task.
                customTask.DestinationObjectName = parameter.DestinationTemporaryTableName;
                parameter.SourceTempQuery = string.Format("SELECT * FROM {0}", parameter.DestinationTemporaryTableName);
            }
            customTask.DestinationConnectionID = DtsConnection.CONNECTION_ID_DESTINATION;
            // Progress is reported every 1000 rows and reaches DtsPackageEvents.OnProgress.
            customTask.ProgressRowCount = 1000;
            customTask.MaximumErrorCount = 0;
            customTask.FetchBufferSize = 1;
            customTask.UseFastLoad = true;
            customTask.InsertCommitSize = 0;
            customTask.ExceptionFileColumnDelimiter = "|";
            customTask.ExceptionFileRowDelimiter = "\n";
            customTask.AllowIdentityInserts = false;
            customTask.FirstRow = "0";
            customTask.LastRow = "0";
            customTask.FastLoadOptions = DTSFastLoadOptions.DTSFastLoad_CheckConstraints;
            customTask.ExceptionFileOptions = DTSExceptionFileOptions.DTSExcepFile_SingleFile70;
            customTask.DataPumpOptions = 0;

            List<DataRow> columns = null;
            // The temp table receives every source column. A direct load gets only the columns
            // returned by GetCommonColumns, whose last argument is true for Overwrite and
            // Truncate.
            if (createTempTable)
                columns = Scripting.GetColumns(parameter.SourceConnection, parameter.SourceTableName);
            else
                columns = Scripting.GetCommonColumns(parameter.SourceConnection, parameter.SourceTableName, parameter.DestinationConnection, parameter.DestinationTableName, parameter.RequiredFields, parameter.OverwriteMethod == OverwriteMethod.Overwrite || parameter.OverwriteMethod == OverwriteMethod.Truncate);

            foreach (DataRow column in columns)
            {
                string columnName = System.Convert.ToString(column["COLUMN_NAME"]);
                int columnType = System.Convert.ToInt32(column["DATA_TYPE"]);
                // A DBNull length, precision or scale becomes 0, so DtsColumn always receives an
                // int.
                int charMaxLength = System.Convert.IsDBNull(column["CHARACTER_MAXIMUM_LENGTH"]) ? 0 : System.Convert.ToInt32(column["CHARACTER_MAXIMUM_LENGTH"]);
                int numericPrecision = System.Convert.IsDBNull(column["NUMERIC_PRECISION"]) ? 0 : System.Convert.ToInt32(column["NUMERIC_PRECISION"]);
                int numericScale = System.Convert.IsDBNull(column["NUMERIC_SCALE"]) ? 0 : System.Convert.ToInt32(column["NUMERIC_SCALE"]);
                bool nullable = System.Convert.ToBoolean(column["IS_NULLABLE"]);

                // Each column gets its own transformation, named from its ORDINAL_POSITION (for
                // example DTSTransformation3). That transformation holds one source column and one
                // destination column with identical metadata, both at ordinal 1.
                DtsTransformation transformation = new DtsTransformation(customTask, "DTSTransformation" + column["ORDINAL_POSITION"].ToString());
                transformation.AddColumn(DtsColumnType.SourceColumn, 1, columnName, columnType, charMaxLength, numericPrecision, numericScale, nullable);
                transformation.AddColumn(DtsColumnType.DestinationColumn, 1, columnName, columnType, charMaxLength, numericPrecision, numericScale, nullable);

                this.transformations.Add(transformation);
            }

            package.Tasks.Add(task);
        }

        public new void Dispose()
        {
            // The custom task wrapper is released first, then base.Dispose releases the generic
            // task wrapper.
            Unitialize();
            base.Dispose();
        }

        private void Unitialize()
        {
            Marshal.FinalReleaseComObject(customTask);
        }
    }
}
