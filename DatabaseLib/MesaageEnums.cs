/*
 * Enums for message direction, sending state and badge read state; only EMessageType starts at
 * zero.
 */
namespace DatabaseLib
{
    public enum EMessageType
    {
        Incomming = 0,
        Outgoing = 1,
        OutgoingWithPhoto = 2
    }
    public enum EMessageState
    {
        ReadyToSend = 1,
        Send = 2,
    }
    public enum EMessageBadgeState
    {
        New = 1,
        Read = 2
    }
}
