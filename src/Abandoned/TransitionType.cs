/*
 * Directions a way out can lead, looked up by Location.GetTransition.
 */
namespace Abandoned
{
    public enum TransitionType
    {
        Top,
        Bottom,
        Left,
        Right,
        Teleportation
    }
}
