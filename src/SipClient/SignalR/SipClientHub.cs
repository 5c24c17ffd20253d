/*
 * The hub that clients call into. Each lifecycle callback and each Send call passes the caller's
 * Context to the shared service, which does all the bookkeeping. The service comes in through the
 * constructor from the resolver registered in Startup.
 */
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using NLog;

namespace Telranor.SipClient.SignalR
{
    public class SipClientHub : Hub
    {
        private readonly ISignalrService _signalrService;
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public SipClientHub(ISignalrService signalrService)
        {
            _signalrService = signalrService;
        }

        public void Send(string fromSipAddress, string message)
        {
            _signalrService.OnReceivedMessage(fromSipAddress, message, Context);
        }

        /// <summary>
        /// The service is updated before the base callback runs, and the same order holds for
        /// disconnects and reconnects.
        /// </summary>
        public override Task OnConnected()
        {
            _signalrService.OnDeviceConnected(Context);

            return base.OnConnected();
        }

        public override Task OnDisconnected(bool stopCalled)
        {
            _signalrService.OnDeviceDisconnected(Context);

            return base.OnDisconnected(stopCalled);
        }

        public override Task OnReconnected()
        {
            _signalrService.OnDeviceReconnected(Context);

            return base.OnReconnected();
        }
    }
}
