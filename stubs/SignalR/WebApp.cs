// Stand-in for OWIN self-hosting (Microsoft.Owin.Hosting, Owin, Microsoft.Owin.Cors) as ASP.NET
// SignalR 2 uses it, in process with no HTTP: see Hub.cs. A started server serves hubs at its port
// once its startup class has called MapSignalR.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        internal static readonly ConcurrentDictionary<int, HostedServer> Servers = new ConcurrentDictionary<int, HostedServer>();

        /// <summary>
        /// Runs the Configuration method of the class that an assembly names with OwinStartup.
        /// </summary>
        public static IDisposable Start(string url)
        {
            // The host part is ignored and only the port is kept; Microsoft.Owin self-hosting
            // would bind an HTTP listener to the URL.
            int port = new Uri(url.Replace("://+", "://localhost")).Port;

            Type startupType = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => Attribute.GetCustomAttributes(a, typeof(OwinStartupAttribute)))
                .Cast<OwinStartupAttribute>()
                .Select(a => a.StartupType)
                .FirstOrDefault();
            if (startupType == null)
            {
                throw new EntryPointNotFoundException("No assembly found containing an OwinStartupAttribute.");
            }

            var appBuilder = new AppBuilder();
            startupType.GetMethod("Configuration").Invoke(Activator.CreateInstance(startupType), new object[] { appBuilder });

            // Unlike Microsoft.Owin self-hosting, nothing listens here: the server is only entered
            // in Servers by its port, and a port already taken throws InvalidOperationException.
            var server = new HostedServer(port, appBuilder.Properties.ContainsKey(global::Owin.OwinExtensions.SIGNALR_KEY));
            if (!Servers.TryAdd(port, server))
            {
                throw new InvalidOperationException("Port " + port + " is already in use.");
            }

            return server;
        }
    }

    /// <summary>
    /// Disposing it stops the server and drops its connections.
    /// </summary>
    internal class HostedServer : IDisposable
    {
        public HostedServer(int port, bool servesHubs)
        {
            Port = port;
            ServesHubs = servesHubs;
        }

        public int Port { get; }

        public bool ServesHubs { get; }

        public void Dispose()
        {
            HostedServer removed;
            WebApp.Servers.TryRemove(Port, out removed);

            foreach (var connection in Microsoft.AspNet.SignalR.GlobalHost.ConnectionManager.Connections.Values.Where(c => c.Port == Port))
            {
                Microsoft.AspNet.SignalR.HubClient dropped;
                Microsoft.AspNet.SignalR.GlobalHost.ConnectionManager.Connections.TryRemove(connection.ConnectionId, out dropped);
            }
        }
    }

    internal class AppBuilder : global::Owin.IAppBuilder
    {
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
    }
}

namespace Microsoft.Owin
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class OwinStartupAttribute : Attribute
    {
        public OwinStartupAttribute(Type startupType)
        {
            StartupType = startupType;
        }

        public Type StartupType { get; }
    }
}

namespace Microsoft.Owin.Cors
{
    /// <summary>
    /// Kept only: there are no cross-origin requests without HTTP.
    /// </summary>
    public class CorsOptions
    {
        public static CorsOptions AllowAll { get; } = new CorsOptions();
    }
}

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }

    public static class OwinExtensions
    {
        internal const string SIGNALR_KEY = "signalr.MapSignalR";
        internal const string CORS_KEY = "cors.Options";

        public static IAppBuilder MapSignalR(this IAppBuilder appBuilder)
        {
            appBuilder.Properties[SIGNALR_KEY] = true;
            return appBuilder;
        }

        /// <summary>
        /// Only stores the options; the real UseCors adds CORS middleware to the pipeline.
        /// </summary>
        public static IAppBuilder UseCors(this IAppBuilder appBuilder, Microsoft.Owin.Cors.CorsOptions options)
        {
            appBuilder.Properties[CORS_KEY] = options;
            return appBuilder;
        }
    }
}
