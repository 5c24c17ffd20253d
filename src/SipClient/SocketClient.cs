/*
 * Declares handler signatures for socket client disconnection, received socket messages and log
 * text.
 */
namespace Telranor.SipClient
{
    public delegate void DisconnectedHandler(SocketClient socketClient);

    public delegate void OnDisconnectedSocketClientHandler(SocketClient socketClient);

    public delegate void ReceivedSocketMessageHandler(SocketMessage socketMessage);

    public delegate void OnLogMessageHandler(string message);
}
