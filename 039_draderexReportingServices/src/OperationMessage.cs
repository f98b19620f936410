/*
 * Defines the message kinds an operation can report and the output format type used by the
 * reporting calls. Each message subclass fixes its Type text as Info, Warning or Error, while
 * Code, Message and MessageDetail can only be set from inside the assembly. Warnings returned by
 * the report execution service are mapped to OperationWarning objects, and exceptions are mapped
 * to OperationError. OutputFormat converts both ways with the service's Extension type and
 * compares by name alone.
 */
using System;
using System.Collections.Generic;
using draderex.ReportingServices.ReportExecution;

// ReSharper disable CheckNamespace
// ReSharper disable UseStringInterpolation

namespace draderex.ReportingServices
{
    public abstract class OperationMessage
    {
        /// <summary>
        /// Each subclass returns a fixed value, and ReportingServicesWrapper writes it as the first
        /// string of every message row.
        /// </summary>
        public abstract string Type { get; }

        public int Code { get; internal set; }

        public string Message { get; internal set; }

        public string MessageDetail { get; internal set; }
    }

    public class OperationInformation : OperationMessage
    {
        public override string Type
        {
            get { return "Info"; }
        }
    }

    public class OperationWarning : OperationMessage
    {
        public override string Type
        {
            get { return "Warning"; }
        }


        /// <summary>
        /// A null warnings array gives an empty array, not null.
        /// </summary>
        internal static OperationWarning[] ConvertTo(Warning[] warnings)
        {
            List<OperationWarning> result = new List<OperationWarning>();
            if (warnings != null)
                foreach (Warning warning in warnings)
                {
                    OperationWarning operationWarning = new OperationWarning();
                    int warningCode;
                    // A code that does not parse as an integer leaves Code at its default 0. For
                    // example, "12" gives 12 and "abc" gives 0.
                    if (int.TryParse(warning.Code, out warningCode))
                        operationWarning.Code = warningCode;
                    operationWarning.Message = warning.Message;
                    // Joins severity, object name and object type with " / ", so null fields just
                    // leave gaps between the separators.
                    operationWarning.MessageDetail = string.Format("{0} / {1} / {2}", warning.Severity,
                        warning.ObjectName, warning.ObjectType);
                    result.Add(operationWarning);
                }
            return result.ToArray();
        }
    }

    public class OperationError : OperationMessage
    {
        public OperationError(Exception ex)
        {
            // An error always carries code 0, with the exception's stack trace as its detail.
            this.Code = 0;
            this.Message = ex.Message;
            this.MessageDetail = ex.StackTrace;
        }

        public override string Type
        {
            get { return "Error"; }
        }
    }

    public class OutputFormat
    {
        public string Name { get; private set; }

        public string LocalizedName { get; private set; }


        /// <summary>
        /// A null extension converts to null instead of throwing; the reverse operator below does
        /// the same.
        /// </summary>
        public static explicit operator OutputFormat(ReportExecution.Extension extension)
        {
            if (extension != null) return new OutputFormat
            {
                Name = extension.Name,
                LocalizedName = extension.LocalizedName
            };
            return null;
        }

        public static explicit operator ReportExecution.Extension(OutputFormat outputFormat)
        {
            if (outputFormat != null) return new ReportExecution.Extension
            {
                Name = outputFormat.Name,
                LocalizedName = outputFormat.LocalizedName
            };
            return null;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // Only Name counts, ignoring case, so "PDF" and "pdf" are equal even when their
            // LocalizedName values differ.
            return (obj is OutputFormat) && string.Equals(Name, ((OutputFormat)obj).Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The hash uses Name only, ignoring case, so formats that are Equal hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // A null Name hashes to 0. This matches Equals, under which two null Names compare
            // equal.
            int result = 0;
            if (Name != null)
                result ^= StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
            return result;
        }
    }
}
