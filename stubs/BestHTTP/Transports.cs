// Stand-in for the BestHTTP library: only its SignalR transports namespace, which GlobalDefine imports.
namespace BestHTTP.SignalR.Transports
{
	public enum TransportTypes { WebSocket, ServerSentEvents, LongPoll }
}
