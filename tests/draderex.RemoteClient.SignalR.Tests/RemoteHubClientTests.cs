/*
 * Exercises RemoteHubClient against the hub process run by RemoteHubFixture, which all tests in
 * the class share. Connect subscribes whenever the state turns Connected and waits until the hub
 * confirms the subscription under this machine's name. The tests then drive the hub through its
 * command words provide, show, clients and links. These push records and document ids to the
 * client and show what the hub holds, while the client answers with CommitLink. Every blocking
 * wait uses the same bound, and each test that connects disconnects in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using draderex.Remote.Contracts;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using Xunit;

namespace draderex.RemoteClient.SignalR.Tests
{
    /// <summary>The client as the remote client's ShellViewModel drives it, against the RemoteHub stand-in.</summary>
    public class RemoteHubClientTests : IClassFixture<RemoteHubFixture>
    {
        /// <summary>
        /// One bound for every wait in this class, so a missing event fails the test instead of
        /// blocking it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
        private readonly RemoteHubFixture hub;

        public RemoteHubClientTests(RemoteHubFixture hub)
        {
            this.hub = hub;
        }

        /// <summary>Connects and subscribes on every Connected state, as ShellViewModel does; waits for Subscribed.</summary>
        private RemoteHubClient Connect(List<ConnectionState> states = null)
        {
            var client = new RemoteHubClient(hub.Address);
            // TaskCompletionSource turns the Subscribed event into a waitable task; TrySetResult
            // tolerates a repeated event.
            var subscribed = new TaskCompletionSource<string>();
            client.ConnectionStateChanged += (s, state) =>
            {
                states?.Add(state);
                if (state == ConnectionState.Connected)
                    client.Subscribe();
            };
            client.Subscribed += (s, name) => subscribed.TrySetResult(name);
            // The Connect task's outcome is not asserted. Success is judged by the subscription
            // confirming this machine's name, which is also the name the hub commands below use to
            // address the client.
            client.Connect().Wait(Wait);
            Assert.True(subscribed.Task.Wait(Wait));
            Assert.Equal(Environment.MachineName, subscribed.Task.Result);
            return client;
        }

        private DraderexInformation Provide(RemoteHubClient client)
        {
            var received = new TaskCompletionSource<DraderexInformation>();
            // The handler is attached before the command is sent, so the record cannot arrive
            // unseen.
            client.ProvideDocuments += (s, info) => received.TrySetResult(info);
            var record = new DraderexInformation
            {
                TenantNumber = 1, TableName = "KUNDEN", Struktur = "K", Ref_RecID = Guid.NewGuid(), Text = "Kunde 4711",
                DraderexDictionary = new Dictionary<string, string> { { "KDNR", "4711" } },
                ProfileData = "<data><rule><documentTypeName>Drawing</documentTypeName></rule></data>"
            };
            // The hub reads the command word, the machine name and the record as JSON; Command
            // then waits for the hub's line starting with provided.
            hub.Command("provide " + Environment.MachineName + " " + JsonConvert.SerializeObject(record), "provided");
            Assert.True(received.Task.Wait(Wait));
            return received.Task.Result;
        }

        [Fact]
        public void Connect_SubscribesTheMachine_AndDisconnectCloses()
        {
            var states = new List<ConnectionState>();
            var client = Connect(states);

            // The handler was attached before Connect, so the first two states seen are Connecting
            // and Connected.
            Assert.Equal(new[] { ConnectionState.Connecting, ConnectionState.Connected }, states.ToArray());
            Assert.Equal("clients " + Environment.MachineName, hub.Command("clients", "clients"));

            client.Disconnect();
            Assert.Equal(ConnectionState.Disconnected, states[states.Count - 1]);
        }

        [Fact]
        public void ProvidedRecord_ArrivesWhole_AndItsLinkIsCommitted()
        {
            var client = Connect();
            try
            {
                var record = Provide(client);
                Assert.Equal((short)1, record.TenantNumber);
                Assert.Equal("4711", record.DraderexDictionary["KDNR"]);
                var committed = new TaskCompletionSource<DraderexDocLinkInformation>();
                client.LinkCommitted += (s, l) => committed.TrySetResult(l);
                // The link refers back to the provided record through Ref_RecID, table and
                // structure; its fresh Ref_DocID is what the hub's links list must then show.
                var link = new DraderexDocLinkInformation
                {
                    ProfileID = "{0A4B7D0C-6A0E-4F4C-9C2B-1D4E5F607182}", Ref_RecID = record.Ref_RecID, Ref_DocID = Guid.NewGuid(),
                    TableName = record.TableName, Struktur = record.Struktur, FilePath = "/tmp/Rechnung.pdf", TenantNumber = record.TenantNumber.Value
                };

                // A true result means the hub accepted the link, and LinkCommitted then brings the
                // same link back.
                Assert.True(client.CommitLink(link).Result);

                Assert.True(committed.Task.Wait(Wait));
                Assert.Equal(link.Ref_DocID, committed.Task.Result.Ref_DocID);
                Assert.Contains(link.Ref_DocID.ToString(), hub.Command("links", "links"));
            }
            finally
            {
                client.Disconnect();
            }
        }

        [Fact]
        public void ShowDocument_ArrivesWithTheDocumentId()
        {
            var client = Connect();
            try
            {
                var shown = new TaskCompletionSource<Guid>();
                client.ShowDocument += (s, id) => shown.TrySetResult(id);
                var documentId = Guid.NewGuid();

                // The document id travels as text after the machine name and must parse back to
                // the same Guid.
                hub.Command("show " + Environment.MachineName + " " + documentId, "shown");

                Assert.True(shown.Task.Wait(Wait));
                Assert.Equal(documentId, shown.Task.Result);
            }
            finally
            {
                client.Disconnect();
            }
        }

        [Fact]
        public void CommitLink_ForAnotherRecord_IsRefused_WithErrorCallback()
        {
            var client = Connect();
            try
            {
                var record = Provide(client);
                var refused = new TaskCompletionSource<DraderexDocLinkInformation>();
                client.ErrorCommitLink += (s, l) => refused.TrySetResult(l);
                // This Ref_RecID belongs to no provided record, which is what the hub refuses.
                var link = new DraderexDocLinkInformation { ProfileID = "{1}", Ref_RecID = Guid.NewGuid(), Ref_DocID = Guid.NewGuid() };

                // Refusal shows as a false result, an ErrorCommitLink event carrying the same
                // link, and no entry in the hub's links list.
                Assert.False(client.CommitLink(link).Result);

                Assert.True(refused.Task.Wait(Wait));
                Assert.Equal(link.Ref_DocID, refused.Task.Result.Ref_DocID);
                Assert.DoesNotContain(link.Ref_DocID.ToString(), hub.Command("links", "links"));
            }
            finally
            {
                client.Disconnect();
            }
        }

        [Fact]
        public void Connect_ToUnreachableHub_FailsAndReportsDisconnected()
        {
            var states = new List<ConnectionState>();
            // FreePort returns a port with no listener behind it, so the connection cannot be
            // made.
            var client = new RemoteHubClient("http://localhost:" + RemoteHubFixture.FreePort());
            client.ConnectionStateChanged += (s, state) => states.Add(state);

            // Task.Wait wraps the failure in an AggregateException, which ThrowsAny accepts; the
            // recorded states still end with Disconnected.
            Assert.ThrowsAny<Exception>(() => client.Connect().Wait(Wait));
            Assert.Equal(ConnectionState.Disconnected, states[states.Count - 1]);
        }
    }
}
