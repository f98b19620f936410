/*
 * Client for the hub named "RemoteHub" that turns five server-to-client messages into .NET events
 * and offers two calls to the server. Its constructor binds each message name to a typed handler
 * on the proxy that the base constructor has already created. The bindings are in place before
 * Connect is called. Subscribe sends this machine's name without waiting for the server.
 * CommitLink awaits a bool returned by the server.
 */
using Microsoft.AspNet.SignalR.Client;
using System;
using System.Threading.Tasks;
using draderex.Remote.Contracts;

namespace draderex.RemoteClient.SignalR
{
    public class RemoteHubClient : HubClientBase
    {
        #region Contructor

        /// <summary>
        /// Each string must match the method name the server invokes, and its payload is
        /// deserialized into the generic type given; messages under any other name are not routed
        /// to these handlers.
        /// </summary>
        public RemoteHubClient(string address) : base("RemoteHub", address)
        {
            Proxy.On<string>("OnSubscribed", OnSubscribed);
            Proxy.On<Guid>("OnShowDocument", OnShowDocument);
            Proxy.On<DraderexInformation>("OnProvideDocuments", OnProvideDocuments);
            Proxy.On<DraderexDocLinkInformation>("OnLinkCommitted", OnLinkCommitted);
            Proxy.On<DraderexDocLinkInformation>("OnErrorCommitLink", OnErrorCommitLink);
        }

        #endregion Contructor

        // Subscribe the Remote Client
        public void Subscribe()
        {
            string clientName = System.Environment.MachineName;
            // The returned Task is not awaited, so this method returns before the server has
            // handled the call.
            Proxy.Invoke("Subscribe", clientName);
        }

        # region Event Handlers

        // Notifies that Client has subscribed to SignalR Hub
        public event System.EventHandler<string> Subscribed;
        /// <summary>
        /// Called by the proxy when an "OnSubscribed" message arrives, and passes the received name
        /// on to any Subscribed handlers.
        /// </summary>
        protected virtual void OnSubscribed(string clientName)
        {
            Subscribed?.Invoke(this, clientName);
        }
        public event EventHandler<Guid> ShowDocument;
        protected virtual void OnShowDocument(Guid documentId)
        {
            ShowDocument?.Invoke(this, documentId);
        }
        public event EventHandler<DraderexInformation> ProvideDocuments;
        protected virtual void OnProvideDocuments(DraderexInformation info)
        {
            ProvideDocuments?.Invoke(this, info);
        }

        public async Task<bool> CommitLink(DraderexDocLinkInformation link)
        {
            // Awaits the server's return value and deserializes it as bool.
            return await Proxy.Invoke<bool>("CommitLink", link);
        }
        public event EventHandler<DraderexDocLinkInformation> LinkCommitted;
        protected virtual void OnLinkCommitted(DraderexDocLinkInformation link)
        {
            LinkCommitted?.Invoke(this, link);
        }
        public event System.EventHandler<DraderexDocLinkInformation> ErrorCommitLink;
        protected virtual void OnErrorCommitLink(DraderexDocLinkInformation link)
        {
            ErrorCommitLink?.Invoke(this, link);
        }

        #endregion Event Handlers
    }
}
