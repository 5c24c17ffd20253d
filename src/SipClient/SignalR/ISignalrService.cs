/*
 * Defines the SignalR side of device messaging. It exposes hub connect, disconnect and reconnect
 * hooks, inbound messages keyed by SIP address, a ReceivedMessage event and outbound SendMessage.
 */
using System;
using Microsoft.AspNet.SignalR.Hubs;

namespace Telranor.SipClient.SignalR
{
    public interface ISignalrService
    {
        void OnDeviceConnected(HubCallerContext context);

        void OnDeviceDisconnected(HubCallerContext context);

        void OnDeviceReconnected(HubCallerContext context);

        event Action<string, string> ReceivedMessage;

        void OnReceivedMessage(string fromSipAddress, string message, HubCallerContext context);

        void SendMessage(string toSipAddress, string message);
    }
}
