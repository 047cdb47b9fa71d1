/*
 * Declares the states enum, whose nine values run from NOT_INIT as zero.
 */
namespace Oculus.Platform.Samples.NetChat
{
    enum states
    {
        NOT_INIT,
        IDLE,
        REQUEST_FIND,
        FINDING_ROOM,
        REQUEST_CREATE,
        REQUEST_JOIN,
        REQUEST_LEAVE,
        IN_EMPTY_ROOM,
        IN_FULL_ROOM
    }
}
