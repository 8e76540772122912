/*
 * Callback shapes for network messages; only the default handler returns a bool.
 */
using Network.Messages;

namespace Network
{
    public delegate bool NetMessageDefaultHandler(BaseMessage msg);

    public delegate void NetMessageHandler(BaseMessage msg);
}
