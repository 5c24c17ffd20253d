namespace Telranor.SipClient
{
    public delegate void DisconnectedHandler(SocketClient socketClient);

    public delegate void OnDisconnectedSocketClientHandler(SocketClient socketClient);

    public delegate void ReceivedSocketMessageHandler(SocketMessage socketMessage);

    public delegate void OnLogMessageHandler(string message);

    /// <summary>
    /// Both timeouts are in seconds. Zero or less disables that idle alert.
    /// </summary>
    public interface IPairedDevice
    {
        int IdleTimeout { get; }
        int IdleRepeatTimeout { get; }
        string GetP2pSipAddress();
    }
}
