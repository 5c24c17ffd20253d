/*
 * OWIN setup used when the SignalR server starts: it gives every SipClientHub the singleton
 * service, allows cross-origin requests from any origin, and maps SignalR.
 */
using Microsoft.AspNet.SignalR;
using Microsoft.Owin;
using Microsoft.Owin.Cors;
using Owin;

[assembly: OwinStartup(typeof(Telranor.SipClient.SignalR.Startup))]

namespace Telranor.SipClient.SignalR
{
    public class Startup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            // The hub has no parameterless constructor, so without this factory SignalR could not
            // create it.
            GlobalHost.DependencyResolver.Register(typeof(SipClientHub), () =>
                new SipClientHub(SignalrService.Instance));

            // cors
            appBuilder.UseCors(CorsOptions.AllowAll);

            // map
            appBuilder.MapSignalR();
        }
    }
}
