/*
 * Holds one process-wide delegate that builds async data container clients from a session config.
 * SetupFactory must run once before any CreateClient call, or CreateClient throws
 * InvalidOperationException.
 */
using System;

namespace draderex.DataContainerContract
{
  public static class DataContainerClientFactory
  {
    static Func<DataContainerSessionConfig, IDataContainerClientAsync> _clientFactory;

    public static IDataContainerClientAsync CreateClient(DataContainerSessionConfig config)
    {
      if (config == null)
        throw new ArgumentNullException(nameof(config));

      if (_clientFactory == null)
        throw new InvalidOperationException("DataContainer client factory has not been set up.");

      return _clientFactory(config);
    }

    public static void SetupFactory(Func<DataContainerSessionConfig, IDataContainerClientAsync> clientFactory)
    {
      // A second setup call is rejected, so the first registered delegate stays in place.
      if (_clientFactory != null)
        throw new InvalidOperationException("DataContainer client factory already set up.");

      _clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
    }
  }
}
