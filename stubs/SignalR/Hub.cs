// Stand-in for ASP.NET SignalR 2 (Microsoft.AspNet.SignalR), which no registry here serves whole:
// Owin and Microsoft.Owin.* are missing, so Microsoft.AspNet.SignalR.Core cannot restore. It runs
// in process with no HTTP: HubClient plays a device that connects to a server that WebApp.Start
// started. Only the members that the project calls, and the client.
using System.Collections.Specialized;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>
    /// A new hub serves each connect, call, reconnect and disconnect of a connection.
    /// </summary>
    public abstract class Hub
    {
        public HubCallerContext Context { get; set; }

        public virtual Task OnConnected()
        {
            return Task.FromResult(0);
        }

        public virtual Task OnDisconnected(bool stopCalled)
        {
            return Task.FromResult(0);
        }

        public virtual Task OnReconnected()
        {
            return Task.FromResult(0);
        }
    }
}

namespace Microsoft.AspNet.SignalR.Hubs
{
    /// <summary>
    /// The connection that called a hub, with the request headers it connected with.
    /// </summary>
    public class HubCallerContext
    {
        public HubCallerContext(string connectionId, NameValueCollection headers)
        {
            ConnectionId = connectionId;
            Headers = headers;
        }

        public string ConnectionId { get; }

        public NameValueCollection Headers { get; }
    }

    /// <summary>
    /// What a method called on All or Client(connectionId) is sent to.
    /// </summary>
    public interface IHubConnectionContext<T>
    {
        T All { get; }

        T Client(string connectionId);
    }
}
