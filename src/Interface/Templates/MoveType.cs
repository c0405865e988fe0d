/*
 * Names the directional and action inputs a menu move can carry.
 */
namespace BreakLimit.Interface.Templates
{
    public enum MoveType
    {
        Left,
        Right,
        Up,
        Down,
        Set,
        Switch,
        Cancel,
    }
}
