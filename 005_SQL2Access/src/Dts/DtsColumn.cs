/*
 * Adds one source or destination column to a DTS transformation and holds its COM object until
 * disposed. The constructor creates the column through the matching collection's New, copies the
 * caller's metadata onto it, then adds it to that same collection. Dispose releases the wrapper.
 */
using System;
using System.Runtime.InteropServices;
using DTS;

namespace SQL2Access.Dts
{
    public enum DtsColumnType
    {
        SourceColumn = 0,
        DestinationColumn = 1
    }

    public class DtsColumn : IDisposable
    {
        /// <summary>
        /// Set once in Initialize. After Dispose the wrapper is released and must not be used
        /// again.
        /// </summary>
        private DTS.Column column;

        public DtsColumn(DTS.Transformation2 transformation, DtsColumnType type, int ordinal, string name, int datatype, int maxlength, int precision, int scale, bool nullable)
        {
            Initialize(transformation, type, ordinal, name, datatype, maxlength, precision, scale, nullable);
        }

        private void Initialize(DTS.Transformation2 transformation, DtsColumnType type, int ordinal, string name, int datatype, int maxlength, int precision, int scale, bool nullable)
        {
            if (type == DtsColumnType.SourceColumn)
                column = transformation.SourceColumns.New(name, 1);
            else if (type == DtsColumnType.DestinationColumn)
                column = transformation.DestinationColumns.New(name, 1);

            // All metadata is set before the column is added to its collection below. A null
            // length, precision or scale in the schema arrives here as 0 from DtsDataPumpTask.
            column.Name = name;
            column.Ordinal = ordinal;
            column.Size = maxlength;
            column.DataType = datatype;
            column.Precision = precision;
            column.NumericScale = scale;
            column.Nullable = nullable;

            if (type == DtsColumnType.SourceColumn)
                transformation.SourceColumns.Add(column);
            else if (type == DtsColumnType.DestinationColumn)
                transformation.DestinationColumns.Add(column);
        }

        public void Dispose()
        {
            Uninitialize();
        }

        private void Uninitialize()
        {
            // FinalReleaseComObject drops the runtime wrapper's reference count to zero at once,
            // so any later call through column throws InvalidComObjectException.
            Marshal.FinalReleaseComObject(column);
        }
    }
}
