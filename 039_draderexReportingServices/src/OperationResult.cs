/*
 * Holds the outcome of a reporting operation: a Success flag, the messages collected along the way
 * and, in the generic subclasses, either one item or an array of items. Implicit conversions let a
 * caller use a result directly as its item or item array.
 */
using System.Collections.Generic;

// ReSharper disable UseStringInterpolation
// ReSharper disable CheckNamespace

namespace draderex.ReportingServices
{
    public abstract class OperationResult
    {
        public bool Success { get; internal set; }

        public OperationMessage[] Messages
        {
            // Returns a new array on each call, so callers cannot change the stored list through
            // it.
            get { return _messages.ToArray(); }
        }

        internal void AddMessage(params OperationMessage[] messages)
        {
            // Appends in the given order, keeping earlier messages first.
            _messages.AddRange(messages);
        }

        private List<OperationMessage> _messages = new List<OperationMessage>();
    }

    public abstract class OperationResult<TItem> : OperationResult
    {
        public TItem Item { get; internal set; }

        public static implicit operator TItem(OperationResult<TItem> result)
        {
            // A null result converts to default(TItem), which is null for RenderResult's string,
            // instead of throwing.
            if (result != null) return result.Item;
            return default(TItem);
        }
    }

    public class RenderResult : OperationResult<string>
    {
    }

    public abstract class OperationListResult<TItem> : OperationResult
    {
        public TItem[] Items { get; internal set; }

        public static implicit operator TItem[](OperationListResult<TItem> result)
        {
            // A null result converts to a null array rather than an empty one.
            if (result != null) return result.Items;
            return null;
        }
    }

    public class ParameterResult : OperationListResult<ReportParameter>
    {
    }

    public class ReportResult : OperationListResult<Report>
    {
    }

    public class OutputFormatResult : OperationListResult<OutputFormat>
    {
    }
}
