using System;

namespace draderex.DataContainerContract
{
  /// <summary>
  /// Client created by DataContainerClientFactory: the service contract of one record form, disposed when
  /// the form is done with it.
  /// </summary>
  public interface IDataContainerClientAsync : IDataContainerServiceAsync, IDisposable
  {
  }
}
