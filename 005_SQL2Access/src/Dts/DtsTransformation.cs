/*
 * Wraps one DTS copy transformation inside a data pump task and creates its source and destination
 * columns through AddColumn. The transformation is configured and added to the pump before any
 * column is attached. DtsDataPumpTask gives each one exactly one source column and one destination
 * column.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DTS;

namespace SQL2Access.Dts
{
    public class DtsTransformation : IDisposable
    {
        private List<DtsColumn> columns = new List<DtsColumn>();
        private DTS.Transformation2 transformation;

        public DtsTransformation(DataPumpTask2 pump, string name)
        {
            Initialize(pump, name);
        }

        private void Initialize(DataPumpTask2 pump, string name)
        {
            transformation = (Transformation2)pump.Transformations.New("DTS.DataPumpTransformCopy");
            transformation.Name = name;
            transformation.TransformFlags = 63;
            transformation.ForceSourceBlobsBuffered = DTSForceMode.DTSForceMode_Default;
            transformation.ForceBlobsInMemory = false;
            // 1048576 bytes is 1 MiB.
            transformation.InMemoryBlobSize = 1048576;
            transformation.TransformPhases = 4;

            pump.Transformations.Add(transformation);
        }

        public void AddColumn(DtsColumnType type, int ordinal, string name, int datatype, int maxlength, int precision, int scale, bool nullable)
        {
            // Each DtsColumn is kept in columns and is bound to this transformation's source or
            // destination list according to type.
            columns.Add(new DtsColumn(transformation, type, ordinal, name, datatype, maxlength, precision, scale, nullable));
        }

        public void Dispose()
        {
            Unitialize();
        }

        private void Unitialize()
        {
            // Releases only the transformation wrapper.
            Marshal.FinalReleaseComObject(transformation);
       }
    }
}
