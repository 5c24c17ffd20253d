// Stand-in for a device's SignalR connection, the client side of the in-process SignalR stand-in
// (see Hub.cs): it connects to a started server's port with request headers, calls hub methods by
// name, and collects the calls that the server makes on its connection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.Owin.Hosting;

namespace Microsoft.AspNet.SignalR
{
    public class HubClient
    {
        private readonly string _hubName;
        private readonly NameValueCollection _headers;

        public HubClient(int port, string hubName, NameValueCollection headers)
        {
            Port = port;
            _hubName = hubName;
            _headers = headers;
        }

        public int Port { get; }

        public string ConnectionId { get; private set; }

        /// <summary>
        /// The method name and arguments of each call the server made on this connection, in order.
        /// </summary>
        public ConcurrentQueue<KeyValuePair<string, object[]>> ReceivedCalls { get; } = new ConcurrentQueue<KeyValuePair<string, object[]>>();

        /// <summary>
        /// Opens a new connection with a new id.
        /// </summary>
        public void Connect()
        {
            ConnectionId = Guid.NewGuid().ToString();
            Hub hub = CreateHub();
            GlobalHost.ConnectionManager.Connections[ConnectionId] = this;
            hub.OnConnected().Wait();
        }

        public void Invoke(string method, params object[] args)
        {
            Hub hub = CreateHub();
            hub.GetType().GetMethod(method).Invoke(hub, args);
        }

        /// <summary>
        /// Comes back on the same connection id.
        /// </summary>
        public void Reconnect()
        {
            Hub hub = CreateHub();
            GlobalHost.ConnectionManager.Connections[ConnectionId] = this;
            hub.OnReconnected().Wait();
        }

        public void Disconnect()
        {
            Hub hub = CreateHub();
            HubClient removed;
            GlobalHost.ConnectionManager.Connections.TryRemove(ConnectionId, out removed);
            hub.OnDisconnected(true).Wait();
        }

        internal void Receive(string method, object[] args)
        {
            ReceivedCalls.Enqueue(new KeyValuePair<string, object[]>(method, args));
        }

        /// <summary>
        /// Fails, as a refused connection does, when no started server serves hubs at the port.
        /// </summary>
        private Hub CreateHub()
        {
            HostedServer server;
            if (!WebApp.Servers.TryGetValue(Port, out server) || !server.ServesHubs)
            {
                throw new InvalidOperationException("No SignalR server at port " + Port + ".");
            }

            Hub hub = GlobalHost.DependencyResolver.ResolveHub(_hubName);
            hub.Context = new Hubs.HubCallerContext(ConnectionId, _headers);
            return hub;
        }
    }
}
