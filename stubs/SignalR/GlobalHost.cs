// Stand-in for ASP.NET SignalR 2's GlobalHost and the services it holds: see Hub.cs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR
{
    public static class GlobalHost
    {
        public static ConnectionManager ConnectionManager { get; } = new ConnectionManager();

        public static HostConfiguration Configuration { get; } = new HostConfiguration();

        public static DependencyResolver DependencyResolver { get; } = new DependencyResolver();
    }

    public class HostConfiguration
    {
        /// <summary>
        /// Kept only: connections here end when their client says so.
        /// </summary>
        public TimeSpan DisconnectTimeout { get; set; }
    }

    /// <summary>
    /// Makes hubs through the factories registered for their types.
    /// </summary>
    public class DependencyResolver
    {
        private readonly ConcurrentDictionary<Type, Func<object>> _factories = new ConcurrentDictionary<Type, Func<object>>();

        public void Register(Type serviceType, Func<object> activator)
        {
            _factories[serviceType] = activator;
        }

        internal Hub ResolveHub(string hubName)
        {
            Type hubType = _factories.Keys.FirstOrDefault(t => typeof(Hub).IsAssignableFrom(t) &&
                                                               string.Equals(t.Name, hubName, StringComparison.OrdinalIgnoreCase));
            if (hubType == null)
            {
                throw new InvalidOperationException("'" + hubName + "' Hub could not be resolved.");
            }

            return (Hub)_factories[hubType]();
        }
    }

    /// <summary>
    /// Holds the open connections of every running server.
    /// </summary>
    public class ConnectionManager
    {
        internal readonly ConcurrentDictionary<string, HubClient> Connections = new ConcurrentDictionary<string, HubClient>();

        public HubContext GetHubContext<T>() where T : Hub
        {
            return new HubContext(new HubConnectionContext(this));
        }
    }

    public class HubContext
    {
        internal HubContext(IHubConnectionContext<dynamic> clients)
        {
            Clients = clients;
        }

        public IHubConnectionContext<dynamic> Clients { get; }
    }

    internal class HubConnectionContext : IHubConnectionContext<object>
    {
        private readonly ConnectionManager _connectionManager;

        public HubConnectionContext(ConnectionManager connectionManager)
        {
            _connectionManager = connectionManager;
        }

        public dynamic All
        {
            get { return new ClientProxy(() => _connectionManager.Connections.Values); }
        }

        public dynamic Client(string connectionId)
        {
            return new ClientProxy(() => _connectionManager.Connections.Values.Where(c => c.ConnectionId == connectionId));
        }
    }

    /// <summary>
    /// A method called on it is sent, with its arguments, to each connection it stands for at that
    /// moment; none there means the call reaches nobody.
    /// </summary>
    internal class ClientProxy : DynamicObject
    {
        private readonly Func<IEnumerable<HubClient>> _connections;

        public ClientProxy(Func<IEnumerable<HubClient>> connections)
        {
            _connections = connections;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            foreach (HubClient connection in _connections().ToList())
            {
                connection.Receive(binder.Name, args);
            }

            result = Task.FromResult(0);
            return true;
        }
    }
}
