/*
 * Hosts the SignalR server in-process and tracks which SIP user is on which SignalR connection.
 * SipClientHub forwards connects, reconnects, disconnects and incoming messages here. Each one
 * updates _connectedDevices, keyed by the "sipUsername" request header, and raises the matching
 * event. SendMessage looks up the connection for a SIP address and pushes the text to that single
 * client. Start runs the OWIN server on a background task and reports through the Starting, Error
 * and Started events, and Stop disconnects the clients before it disposes the server.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.Owin.Hosting;
using NLog;

namespace Telranor.SipClient.SignalR
{
    public class SignalrService : ISignalrService
    {
        /// <summary>
        /// One shared instance, created on first use from the hub context's client list. The hubs
        /// built through Startup's resolver and the rest of the app therefore use the same
        /// connection map.
        /// </summary>
        private static readonly Lazy<SignalrService> _instance = new Lazy<SignalrService>(() =>
            new SignalrService(GlobalHost.ConnectionManager.GetHubContext<SipClientHub>().Clients));

        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// One entry per SIP username; a newer connection id replaces the older one.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _connectedDevices =
            new ConcurrentDictionary<string, string>();

        private IDisposable _signalR;
        private Task _startServerTask;
        private string _serverUri;

        private readonly IHubConnectionContext<dynamic> _clients;

        public static SignalrService Instance => _instance.Value;


        private SignalrService(IHubConnectionContext<dynamic> clients)
        {
            _clients = clients;
        }

        public void Start(int port)
        {
            // The "+" host binds the listener to every host name on that port.
            _serverUri = $@"http://+:{port}/signalr";

            // Returns at once; the outcome arrives later through StartedSignalrServer or
            // ErrorStartingSignalrServer, raised from a thread-pool thread.
            _startServerTask = Task.Run(() => { StartServer(); });
        }

        public void Stop()
        {
            DisconnectAllClients();

            // The pause lets the disconnect calls go out before the server is disposed.
            Thread.Sleep(TimeSpan.FromSeconds(1));

            // A start still running is waited for, so the server it opens is disposed too.
            _startServerTask?.Wait();
            _signalR?.Dispose();
        }

        public event Action<string> StartingSignalrServer;
        public event Action<Exception> ErrorStartingSignalrServer;
        public event Action StartedSignalrServer;

        private void StartServer()
        {
            try
            {
                StartingSignalrServer?.Invoke(_serverUri);
                // Set before WebApp.Start so the server runs with the 10-second disconnect
                // timeout.
                GlobalHost.Configuration.DisconnectTimeout = TimeSpan.FromSeconds(10);
                // The handle is kept so Stop can dispose it; if start fails it stays null and
                // Stop's dispose is skipped.
                _signalR = WebApp.Start(_serverUri);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error starting SignalR server!");
                ErrorStartingSignalrServer?.Invoke(e);
                // Returning here skips StartedSignalrServer, so listeners receive exactly one of
                // the two outcome events after StartingSignalrServer.
                return;
            }

            StartedSignalrServer?.Invoke();
        }

        public event Action<string, string> DeviceConnected;

        /// <summary>
        /// If the header is missing, the name is null: the device is not stored, but
        /// DeviceConnected still fires with a null name.
        /// </summary>
        public void OnDeviceConnected(HubCallerContext context)
        {
            // get headers
            var sipUsername = context.Headers.Get("sipUsername");

            AddOrUpdateConnectedDevice(sipUsername, context.ConnectionId);

            DeviceConnected?.Invoke(sipUsername, context.ConnectionId);
        }

        public event Action<string, string> DeviceDisconnected;

        public void OnDeviceDisconnected(HubCallerContext context)
        {
            // get headers
            var sipUsername = context.Headers.Get("sipUsername");

            // A disconnect is reported only if this connection id is still the current one.
            // Example: a device reconnects as B before the disconnect for A arrives. The map
            // already holds B, nothing matches A, and the disconnect is only logged.
            if (RemoveConnectionByConnectionId(context.ConnectionId))
            {
                DeviceDisconnected?.Invoke(sipUsername, context.ConnectionId);
            }
            else
            {
                _logger.Info("Ignoring old disconnect: " + sipUsername + " - " + context.ConnectionId);
            }
        }

        public event Action<string, string> DeviceReconnected;

        public void OnDeviceReconnected(HubCallerContext context)
        {
            // get headers
            var sipUsername = context.Headers.Get("sipUsername");

            AddOrUpdateConnectedDevice(sipUsername, context.ConnectionId);

            DeviceReconnected?.Invoke(sipUsername, context.ConnectionId);
        }

        private void AddOrUpdateConnectedDevice(string sipUsername, string connectionId)
        {
            if (sipUsername == null)
            {
                return;
            }

            // The newest connection wins, because the update callback ignores the old id.
            _connectedDevices.AddOrUpdate(sipUsername, connectionId, (key, oldValue) => connectionId);
        }

        private void RemoveConnectionBySipUsername(string sipUsername)
        {
            if (sipUsername == null)
            {
                return;
            }

            _connectedDevices.TryRemove(sipUsername, out _);
        }

        private bool RemoveConnectionByConnectionId(string connectionId)
        {
            var result = false;

            // The map is keyed by username, so the values are scanned instead.
            // ConcurrentDictionary allows entries to be removed while it is enumerated, and the
            // method returns true if any entry was removed.
            foreach (var item in _connectedDevices.Where(item => item.Value.Equals(connectionId)))
            {
                result |= _connectedDevices.TryRemove(item.Key, out connectionId);
            }

            return result;
        }

        private void DisconnectAllClients()
        {
            _clients.All.Disconnect();
        }

        public event Action<string, string> ReceivedMessage;

        public void OnReceivedMessage(string fromSipAddress, string message, HubCallerContext context)
        {
            var sipUsername = context.Headers.Get("sipUsername");

            _logger.Info("Received SignalR message from " + sipUsername + ": " + message);

            // A message also refreshes the mapping, so SendMessage can find a device again after
            // its connection id has changed.
            AddOrUpdateConnectedDevice(sipUsername, context.ConnectionId);

            ReceivedMessage?.Invoke(fromSipAddress, message);
        }

        public event Action<string> ErrorSendingMessage;

        public void SendMessage(string toSipAddress, string message)
        {
            _logger.Info("Sending SignalR message to " + toSipAddress + ": " + message);

            // The address goes through P2pSipAddressToUsername before the lookup, because entries
            // are keyed by the bare username from the header.
            var connectionId = GetConnectionIdFromSipUsername(toSipAddress);

            // A null address or an unknown user raises ErrorSendingMessage instead of throwing,
            // and nothing is sent.
            if (string.IsNullOrEmpty(connectionId))
            {
                ErrorSendingMessage?.Invoke(
                    $"Error sending SignalR message.  The following device is not connected to SignalR server: {toSipAddress}");
                return;
            }

            // Dynamic call that invokes a client-side method named Send on that one connection
            // only.
            _clients.Client(connectionId).Send(message);
        }

        private string GetConnectionIdFromSipUsername(string fromSipAddress)
        {
            if (fromSipAddress == null)
            {
                return null;
            }

            _connectedDevices.TryGetValue(Utilities.Sip.P2pSipAddressToUsername(fromSipAddress), out var connectionId);

            return connectionId;
        }

    }
}
