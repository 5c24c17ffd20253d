using Microsoft.AspNet.SignalR;
using Microsoft.Owin.Cors;
using Owin;

namespace Telranor.SipClient.SignalR
{
    public class Startup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            GlobalHost.DependencyResolver.Register(typeof(SipClientHub), () =>
                new SipClientHub(SignalrService.Instance));

            // cors
            appBuilder.UseCors(CorsOptions.AllowAll);

            // map
            appBuilder.MapSignalR();
        }
    }
}
