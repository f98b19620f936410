/*
 * Wraps a SignalR client connection to the given address together with a proxy for one named hub,
 * both built in the constructor so that derived classes can register hub callbacks on Proxy in
 * their own constructors. Each connection event is routed to a protected virtual hook. All hooks
 * are empty except the state-change hook, which re-raises the connection's current state through
 * the public ConnectionStateChanged event. Connect starts the connection asynchronously and
 * Disconnect stops it.
 */
using Microsoft.AspNet.SignalR.Client;
using System.Threading.Tasks;

namespace draderex.RemoteClient.SignalR
{
    /// <summary>
    /// Base Class for SignalR Client
    /// </summary>
    public abstract class HubClientBase
    {
        #region Contructor

        protected HubClientBase(string hubName, string hubAddress)
        {
            HubName = hubName;
            Address = hubAddress;
            // Runs after HubName and Address are assigned because it reads both, so Connection and
            // Proxy already exist when a derived constructor body executes.
            _Initialize();
        }

        #endregion Contructor
        private void _Initialize()
        {
            Connection = new HubConnection(Address);
            Connection.Received += Connection_Received;
            Connection.Reconnected += Connection_Reconnected;
            Connection.Reconnecting += Connection_Reconnecting;
            Connection.StateChanged += Connection_StateChanged;
            Connection.Error += Connection_Error;
            Connection.ConnectionSlow += Connection_ConnectionSlow;
            Connection.Closed += Connection_Closed;

            // The proxy is created here, before Connect calls Start, because this client library
            // does not allow hub proxies to be added once the connection has started.
            Proxy = Connection.CreateHubProxy(HubName);
        }

        public async Task Connect()
        {
            await Connection.Start();
        }

        public void Disconnect()
        {
            // Stop is synchronous, so there is nothing to await here, unlike Connect.
            Connection.Stop();
        }

        #region Events

        protected virtual void Connection_Closed()
        {
        }
        protected virtual void Connection_ConnectionSlow()
        {
        }
        protected virtual void Connection_Error(System.Exception error)
        {
        }
        protected virtual void Connection_StateChanged(StateChange change)
        {
            // Reports Connection.State as read at this moment rather than passing on the
            // StateChange object, so subscribers receive only the new state.
            OnConnectionStateChanged(Connection.State);
        }
        protected virtual void Connection_Reconnecting()
        {
        }
        protected virtual void Connection_Reconnected()
        {
        }
        protected virtual void Connection_Received(string data)
        {
        }
        #endregion Events

        #region Event Handlers
        public event System.EventHandler<ConnectionState> ConnectionStateChanged;
        protected virtual void OnConnectionStateChanged(ConnectionState state)
        {
            // With no subscribers attached, the null-conditional call does nothing.
            ConnectionStateChanged?.Invoke(this, state);
        } 
        #endregion Event Handlers

        #region Properties
        protected string HubName { get; private set; }
        public string Address { get; private set; }
        protected HubConnection Connection { get; private set; }
        protected IHubProxy Proxy { get; private set; }
        #endregion Properties
    } // end of class HubClientBase
}
