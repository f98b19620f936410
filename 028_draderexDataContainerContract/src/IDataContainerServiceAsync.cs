using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace draderex.DataContainerContract
{
  /// <summary>
  /// Asynchronous session for one record form; OpenAsync sets the verb and record, after which
  /// fields are read, changed and committed.
  /// </summary>
  public interface IDataContainerServiceAsync
  {
    //
    // Properties
    //

    /// <summary>
    /// Gets the verb given to OpenAsync.
    /// </summary>
    FormVerb CurrentVerb { get; }

    /// <summary>
    /// Tells if the service is currently open or not.
    /// </summary>
    bool IsOpen { get; }

    /// <summary>
    /// Record ID used to open the record.
    /// </summary>
    string CurrentRecordId { get; }

    //
    // Events
    //

    /// <summary>
    /// Fired every time record state has changed.
    /// </summary>
    event EventHandler<RecordChangedEventArgs> RecordChanged;

    //
    // Methods
    //

    /// <summary>
    /// Initializes the service data.
    /// </summary>
    /// <param name="verb">Operation to perform when the service is opened.</param>
    /// <param name="recordId">ID of the record to retrieve. Valid only for
    /// <see cref="FormVerb.Display"/> and <see cref="FormVerb.Modify"/>.</param>
    Task OpenAsync(FormVerb verb, string recordId);

    /// <summary>
    /// Closes the service.
    /// </summary>
    Task CloseAsync();

    /// <summary>
    /// Replaces data field bindings in the data container.
    /// </summary>
    /// <param name="bindings">List of data bindings.</param>
    Task SetBindingsAsync(IEnumerable<DataFieldDescriptor> bindings);

    /// <summary>
    /// Gets the values of an enum field.
    /// </summary>
    /// <param name="identifier">Identifier of an enum field.</param>
    /// <returns>A collection of tuples where <em>Item1</em> is the name of the enum
    /// value (which can be displayed to the user) and <em>Item2</em> is the
    /// actual value.</returns>
    Task<IEnumerable<Tuple<string, object>>> GetEnumValuesAsync(DataFieldIdentifier identifier);

    /// <summary>
    /// Gets the values and states of the fields of the record.
    /// </summary>
    /// <returns>Field values and states.</returns>
    Task<IEnumerable<IDataFieldState>> GetRecordAsync();

    /// <summary>
    /// Assigns a new value to a data field. If the new value is unacceptable,
    /// validation error may occur. If field validation is not invoked explicitly, it's
    /// performed at the end of data operation.
    /// </summary>
    /// <param name="identifier">The data field identifier.</param>
    /// <param name="newValue">The new value to assign.</param>
    Task SetFieldValueAsync(DataFieldIdentifier identifier, object newValue);

    /// <summary>
    /// Validates the specified field's value.
    /// </summary>
    /// <param name="identifier">The data field identifier.</param>
    /// <returns>
    /// <see langword="true"/> if field's value is valid; <see langword="false"/> if
    /// the value is invalid and caller should try to assign a different value.
    /// </returns>
    Task<bool> ValidateFieldAsync(DataFieldIdentifier identifier);

    /// <summary>
    /// Performs "commit" operation (store data, after it passes all the error checks).
    /// </summary>
    Task<CommitResult> CommitAsync();

    /// <summary>
    /// Runs the named action; fieldName gives the field the action is tied to.
    /// </summary>
    Task<ExecuteActionResult> ExecuteActionAsync(string actionName, string fieldName);

    /// <summary>
    /// Fetches the display row for the lookup field's current value, with values in the order of
    /// columnBindings.
    /// </summary>
    Task<LookupDisplayRecord> GetLookupDisplayRecordAsync(DataFieldIdentifier identifier, IEnumerable<DataFieldDescriptor> columnBindings);

    /// <summary>
    /// Searches the lookup source for the field; the State of the result tells whether the list is
    /// complete, empty, truncated or failed.
    /// </summary>
    Task<LookupSearchResult> SearchLookupDataAsync(DataFieldIdentifier identifier, string searchExpression, IEnumerable<DataFieldDescriptor> columnBindings);

    /// <summary>
    /// Returns the template tree for the field as nested containers and items.
    /// </summary>
    Task<IEnumerable<TextTemplateBase>> GetTextTemplateTreeAsync(DataFieldIdentifier identifier);

    /// <summary>
    /// The id comes from a TextTemplateItem in the tree.
    /// </summary>
    Task<string> GetTextTemplateTextAsync(string textTemplateId);
  }
}
